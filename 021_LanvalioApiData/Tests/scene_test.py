class SceneTypesTests(Test):
    def Run(self):
        types = [SceneTypes.Public, SceneTypes.Personal, SceneTypes.ClubHouse, SceneTypes.Game16, SceneTypes.Game32,
                 SceneTypes.Game60, SceneTypes.PublicNoVideo, SceneTypes.Video, SceneTypes.PersonalVideo,
                 SceneTypes.PersonalNoVideo, SceneTypes.ArcadeSpace]
        self.AssertIfFalse(len(set(types)) == len(types), "SceneTypes", "each scene type is distinct")
        try:
            Validator.ValidateScene("missing.scene", SceneTypes.Public, lambda message, type: None)
            refused = False
        except Exception:
            refused = True
        self.AssertIfFalse(refused, "ValidateMissingScene", "a missing scene raises")

testManager.AddTest(SceneTypesTests("SceneTypesTests"))

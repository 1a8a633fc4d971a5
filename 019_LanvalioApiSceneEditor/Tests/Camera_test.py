class CameraTests(Test):
    def Run(self):
        camera = CameraManager.SceneCamera
        self.AssertIfFalse(camera is not None, "SceneCamera", "the editor camera")

testManager.AddTest(CameraTests("CameraTests"))

class ObjectManagerTests(Test):
    def Run(self):
        for load in [ObjectManager.LoadByFilename, ObjectManager.LoadByUuid]:
            try:
                load(None)
                refused = False
            except Exception:
                refused = True
            self.AssertIfFalse(refused, "LoadNone", "loading None raises")
        for uuid in ObjectManager.SearchByComponents([ComponentTypes.Header]):
            obj = ObjectManager.LoadByUuid(uuid)
            self.AssertIfFalse(str(obj.Uuid) == str(uuid), "LoadByUuid", str(uuid))
            header = obj.Components[ComponentTypes.Header]
            # The header holds the key of the localised name.
            self.AssertIfFalse(obj.GetLocalisationItem(header.Name) != None, "HeaderName", header.Name)

testManager.AddTest(ObjectManagerTests("ObjectManagerTests"))

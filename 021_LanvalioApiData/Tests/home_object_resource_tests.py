class ObjectResourceTests(Test):
    def Run(self):
        for uuid in ObjectManager.SearchByComponents([ComponentTypes.Header]):
            obj = ObjectManager.LoadByUuid(uuid)
            resources = obj.GetResources()
            for resource in resources:
                typed = obj.GetResources(resource.Type)
                self.AssertIfFalse(resource.Path in [r.Path for r in typed], "GetResourcesByType", resource.Path)

testManager.AddTest(ObjectResourceTests("ObjectResourceTests"))

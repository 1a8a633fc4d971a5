class CollectTests(Test):
    def Run(self):
        self.AssertIfFalse(len(Collect.DependenciesForScene("room.txt")) == 0, "NotAScene", "room.txt")
        uuids = list(ObjectManager.SearchByComponents([ComponentTypes.Header]))
        together = [path.lower() for path in Collect.DependenciesForObjects(uuids)]
        for uuid in uuids:
            dependencies = [path.lower() for path in Collect.DependenciesForObject(uuid)]
            for resource in ObjectManager.LoadByUuid(uuid).GetResources():
                self.AssertIfFalse(resource.Path.lower() in dependencies, "DependenciesForObject", resource.Path)
            for path in dependencies:
                self.AssertIfFalse(path in together, "DependenciesForObjects", path)

testManager.AddTest(CollectTests("CollectTests"))

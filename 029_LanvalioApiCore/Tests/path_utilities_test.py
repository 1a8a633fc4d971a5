class PathUtilitiesTests(Test):
    def Run(self):
        self.AssertIfFalse(len(PathUtilities.ProjectPath) > 0, "ProjectPath", "is set")
        self.AssertIfFalse(PathUtilities.LanvalioInstallRoot.endswith("/"), "LanvalioInstallRoot", "ends with /")

testManager.AddTest(PathUtilitiesTests("PathUtilitiesTests"))

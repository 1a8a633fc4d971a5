class SynchronizationTests(Test):
    def Run(self):
        self.AssertIfFalse(SynchronizationObject.Get() is not None, "Get", "the main form")

testManager.AddTest(SynchronizationTests("SynchronizationTests"))

class ConvertersTests(Test):
    def Run(self):
        self.AssertIfFalse(abs(Converters.RadToDeg(3.14159265) - 180) < 0.001, "RadToDeg", "pi radians")
        self.AssertIfFalse(abs(Converters.DegToRad(180) - 3.14159265) < 0.001, "DegToRad", "180 degrees")

testManager.AddTest(ConvertersTests("ConvertersTests"))

class UuidTests(Test):
    def Run(self):
        text = "12345678-9ABCDEF0-12345678-9ABCDEF0"
        self.AssertIfFalse(Uuid.IsValid(text), "IsValid", text)
        self.AssertIfTrue(Uuid.IsValid(text + "0"), "IsValidExtra", "a trailing digit is refused")
        self.AssertIfFalse(str(Uuid.Create(text)) == text, "Create", "the uuid keeps its text")
        try:
            Uuid.Create("chair")
            refused = False
        except Exception:
            refused = True
        self.AssertIfFalse(refused, "CreateInvalid", "an invalid uuid raises")

testManager.AddTest(UuidTests("UuidTests"))

class Vector3Tests(Test):
    def Run(self):
        a = Vector3(1, 2, 3)
        b = Vector3(4, 5, 6)
        self.AssertIfFalse(a + b == Vector3(5, 7, 9), "Add", "(1,2,3) + (4,5,6)")
        self.AssertIfFalse(b - a == Vector3(3, 3, 3), "Subtract", "(4,5,6) - (1,2,3)")
        self.AssertIfFalse(a * 2 == Vector3(2, 4, 6), "Scale", "(1,2,3) * 2")
        self.AssertIfFalse(a * b == Vector3(4, 10, 18), "Multiply", "(1,2,3) * (4,5,6)")
        self.AssertIfFalse(Vector3(4, 10, 18) / b == a, "Divide", "(4,10,18) / (4,5,6)")
        self.AssertIfFalse(-a == Vector3(-1, -2, -3), "Negate", "-(1,2,3)")

testManager.AddTest(Vector3Tests("Vector3Tests"))

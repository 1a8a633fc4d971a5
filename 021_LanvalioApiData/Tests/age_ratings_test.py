class AgeRatingTests(Test):
    def Run(self):
        rating = AgeRatingItem.Create("PEGI_12+")
        self.AssertIfFalse(rating.Rating == "PEGI_12+", "Create", rating.Rating)
        self.AssertIfFalse(AgeRatingItem.Create("").Rating == "None", "CreateEmpty", "no rating system")
        rating.ContentDescriptors["Violence"] = True
        self.AssertIfFalse(rating.ContentDescriptors["Violence"], "ContentDescriptor", "Violence set")
        for bad in ["NOSYSTEM_3+", "PEGI_M"]:
            try:
                AgeRatingItem.Create(bad)
                refused = False
            except Exception:
                refused = True
            self.AssertIfFalse(refused, "CreateInvalid", bad)
        try:
            rating.ParentalControlLevel = 12
            refused = False
        except Exception:
            refused = True
        self.AssertIfFalse(refused, "ParentalControlLevel", "12 is out of range")

testManager.AddTest(AgeRatingTests("AgeRatingTests"))

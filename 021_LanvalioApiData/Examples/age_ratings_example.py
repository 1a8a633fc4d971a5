# AgeRatingItem: make an age rating and set its details.
rating = AgeRatingItem.Create("PEGI_12+")
rating.MinimumAge = 12
rating.ContentDescriptors["Violence"] = True
print("%s from %d" % (rating.Rating, rating.MinimumAge))

def rate(obj, country):
    obj.Components[ComponentTypes.Header].AgeRatings[country] = AgeRatingItem.Create("PEGI_12+")

# RegionalEmotes: emotes offered only in one region.
def add_regional_emotes(repertoire, action):
    emotes = repertoire.CreateRegionalEmotes("FrenchEmotes")
    emotes.Region = "fr-FR"
    group = emotes.SitIdle.CreateEmoteGroup("Salut")
    group.CreateActionEmote("Bise").SetAction(action)
    for regional in repertoire.GetRegionalEmotes():
        print("%s: %s" % (regional.Name, regional.Region))

# GlobalEmotes, EmoteContext and EmoteGroup: list actions and behaviours as emotes in the standing idle menu.
def add_global_emotes(repertoire, action, behaviour):
    emotes = repertoire.GetGlobalEmotes()
    if emotes is None:
        emotes = repertoire.CreateGlobalEmotes("GlobalEmotes")
    group = emotes.StandIdle.CreateEmoteGroup("Greetings")
    group.CreateActionEmote("Wave").SetAction(action)
    group.CreateBehaviourEmote("Dance").SetBehaviour(behaviour)
    for emote in group.GetActionEmotes():
        print("%s plays %s" % (emote.Name, emote.GetAction().Name))
    for emote in group.GetBehaviourEmotes():
        print("%s plays %s" % (emote.Name, emote.GetBehaviour().Name))

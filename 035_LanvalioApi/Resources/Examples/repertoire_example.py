# Repertoire: list and create actions, behaviours and registers, then validate, save and export.
def edit_repertoire(repertoire):
    for action in repertoire.GetActions():
        print("Action %s" % action.Name)
    for name in repertoire.Behaviours.Keys:
        print("Behaviour %s" % name)
    repertoire.CreateAction("Wave")
    repertoire.CreateBehaviour("Idle")
    repertoire.CreateBooleanRegister("IsWaving")
    repertoire.CreateNumberRegister("Speed")
    errors = repertoire.Validate()
    for key in errors.Keys:
        for message in errors[key]:
            print("%s: %s" % (key, message))
    if repertoire.Save():
        repertoire.Export()

if RepertoireEditor.CurrentRepertoire is not None:
    edit_repertoire(RepertoireEditor.CurrentRepertoire)

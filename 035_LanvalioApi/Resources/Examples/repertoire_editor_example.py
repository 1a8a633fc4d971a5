# RepertoireEditor: open the repertoire of an object for one of its target rigs, react to saves, and close it.
def on_saved(repertoire):
    print("Saved %s" % repertoire.RepertoireFilepath)

def open_repertoire(homeObject):
    rigs = RepertoireEditor.GetRepertoireTargetRigs(homeObject)
    if len(rigs) == 0:
        return None
    print("Opening rig %s" % rigs[0].Name)
    return RepertoireEditor.Open(homeObject, rigs[0])

RepertoireEditor.OnSaved += on_saved
for repertoire in RepertoireEditor.GetOpenRepertoires():
    print(repertoire.RepertoireFilepath)
if RepertoireEditor.CurrentRepertoire is not None:
    RepertoireEditor.Close(RepertoireEditor.CurrentRepertoire)

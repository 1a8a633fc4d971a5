# Prints a line whenever the selection of the design view changes.
def on_selection_changed(sender, args):
    print("selection changed")
SelectionManager.SelectionChanged += on_selection_changed

# Exports the open scene, with validation, if one is open.
if SceneEditor.CurrentScene is not None:
    SceneEditor.Export(True)

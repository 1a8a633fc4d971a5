import clr
clr.AddReference("SceneEditor")
from System import EventArgs, Uri
from System.IO import Path
from SceneEditor import LevelEditorApplication, SceneConfigEditor

class SelectionTests(Test):
    def Run(self):
        seen = []
        def handler(sender, args):
            seen.append((sender, args))
        SelectionManager.SelectionChanged += handler
        # A scene opened in the editor changes the design view's selection.
        editor = LevelEditorApplication.Plugins.GetPlugin[SceneConfigEditor]()
        editor.CreateNew(Uri(Path.Combine(Path.GetTempPath(), "selection_test.scproj")))
        SelectionManager.SelectionChanged -= handler
        self.AssertIfFalse(seen == [(None, EventArgs.Empty)], "SelectionChanged", "raised once, with no sender and empty arguments")

testManager.AddTest(SelectionTests("SelectionTests"))

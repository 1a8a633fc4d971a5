class SelectionTests(Test):
    def Run(self):
        def handler(sender, args):
            pass
        SelectionManager.SelectionChanged += handler
        SelectionManager.SelectionChanged -= handler
        self.AssertIfFalse(True, "SelectionChanged", "subscribe and unsubscribe")

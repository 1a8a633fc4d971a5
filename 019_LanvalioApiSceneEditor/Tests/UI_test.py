class UITests(Test):
    def Run(self):
        menu = MenuManager.GetMenu("UI Test Menu")
        item = MenuManager.CreateMenuItem("UI Test Item")
        menu.AddMenuItem(item)
        self.AssertIfFalse(MenuManager.GetMenu("UI Test Menu") is not None, "GetMenu", "menu made by GetMenu")

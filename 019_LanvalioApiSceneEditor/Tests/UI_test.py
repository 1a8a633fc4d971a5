class UITests(Test):
    def Run(self):
        menu = MenuManager.CreateMenu("UI Test Menu")
        item = MenuManager.CreateMenuItem("UI Test Item")
        menu.AddMenuItem(item)
        self.AssertIfFalse(MenuManager.GetMenu("UI Test Menu") is menu, "GetMenu", "the menu made by CreateMenu")

testManager.AddTest(UITests("UITests"))

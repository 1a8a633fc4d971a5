# Adds a "Tools" menu with one item that prints a line.
def on_execute(sender, args):
    print("hello")
item = MenuManager.CreateMenuItem("Say Hello")
item.Execute += on_execute
MenuManager.GetMenu("Tools").AddMenuItem(item)

# MenuManager, Menu and MenuItem: add a menu item that runs a script function.
def on_hello(sender, args):
    print("Hello from the repertoire editor")

menu = MenuManager.GetMenu("Scripts")
if menu is None:
    menu = MenuManager.CreateMenu("Scripts")
item = MenuManager.CreateMenuItem("Say hello")
item.Description = "Prints a greeting"
item.Execute += on_hello
menu.AddMenuItem(item)

# FurnitureComponent: read and set the furniture type of an object.
def set_furniture(obj, furniture):
    if obj.Components.ContainsKey(ComponentTypes.Furniture):
        component = obj.Components[ComponentTypes.Furniture]
        print("Was: %s" % component.Furniture)
        component.Furniture = furniture
        obj.Save()

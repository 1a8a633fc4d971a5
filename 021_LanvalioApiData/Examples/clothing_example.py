# ClothingComponent: read an object's clothing type and rigs.
def show_clothing(obj):
    if obj.Components.ContainsKey(ComponentTypes.Clothing):
        component = obj.Components[ComponentTypes.Clothing]
        print("%s %s %s" % (component.ClothingType, component.Clothing, component.Rigs))

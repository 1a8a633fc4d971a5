# ObjectResource: list, add and remove an object's resources.
def show_resources(obj):
    for resource in obj.GetResources():
        print("%s (%s): %s" % (resource.Name, resource.Type, resource.Path))

def replace_texture(obj, name, path):
    for resource in obj.GetResources("texture"):
        obj.RemoveResource(resource)
    obj.AddResource(name, "texture", path)
    obj.Save()

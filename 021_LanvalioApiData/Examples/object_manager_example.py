# ObjectManager and HomeObject: load an object, edit its header, save, validate and package it.
def on_message(message, type):
    print("%s: %s" % (type, message))

def edit_object(objectFilename):
    obj = ObjectManager.LoadByFilename(objectFilename)
    header = obj.Components[ComponentTypes.Header]
    header.Name = "New name"
    header.Description = "New description"
    obj.Save()
    if obj.Validate(on_message):
        obj.Package(on_message, on_message)
    return obj

for uuid in ObjectManager.SearchByComponents([ComponentTypes.Furniture]):
    print(ObjectManager.LoadByUuid(uuid).Name)

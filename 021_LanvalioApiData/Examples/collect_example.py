# Collect: the files an object or a scene needs.
for uuid in ObjectManager.SearchByComponents([ComponentTypes.Header]):
    for path in Collect.DependenciesForObject(uuid):
        print(path)

def scene_files(scenePath):
    return Collect.DependenciesForScene(scenePath)

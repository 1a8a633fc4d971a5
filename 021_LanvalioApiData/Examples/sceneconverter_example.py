# SceneConverter: turn a scene file into a scene project and back.
def convert(scenePath):
    print(SceneConverter.GetSceneVersion(scenePath))
    project = SceneConverter.SceneToProject(scenePath, True)
    return SceneConverter.ProjectToScene(project, True)

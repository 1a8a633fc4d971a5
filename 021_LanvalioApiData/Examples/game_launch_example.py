# GameLaunchComponent: read and set the ids of the game an object launches.
def set_game(obj, communicationId, titleId):
    if obj.Components.ContainsKey(ComponentTypes.GameLaunch):
        component = obj.Components[ComponentTypes.GameLaunch]
        component.CommunicationId = communicationId
        component.TitleId = titleId
        obj.Save()

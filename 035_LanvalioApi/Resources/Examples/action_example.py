# Action: a one-off animation with its initial state, duration, layer and priority.
def create_action(repertoire):
    action = repertoire.CreateAction("Wave")
    action.Layer = "UpperBody"
    action.Blocking = False
    action.Priority = 2
    action.SetDuration(1.5)
    state = action.CreateState("WaveState")
    action.SetInitialState(state)
    print("%s lasts %s and starts with %s" % (action.Name, action.GetDuration(), action.GetInitialState().Name))
    return action

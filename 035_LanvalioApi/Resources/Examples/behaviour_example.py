# Behaviour: a repeating set of states with a condition and outputs.
def create_behaviour(repertoire):
    behaviour = repertoire.CreateBehaviour("Idle")
    stand = behaviour.CreateState("Stand")
    behaviour.CreateState("LookAround")
    behaviour.SetInitialState(stand)
    behaviour.CreateLocomotionState("Walk")
    behaviour.CreateCondition("IdleCondition")
    behaviour.CreateOutput("IdleOutput")
    for state in behaviour.GetStates():
        print("State %s" % state.Name)
    return behaviour

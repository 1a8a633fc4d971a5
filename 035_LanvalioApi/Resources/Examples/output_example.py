# Outputs and OutputType: set and clear registers and trigger events when a state starts or ends.
def add_outputs(repertoire, state):
    register = repertoire.CreateBooleanRegister("IsWaving")
    output = state.CreateOutput("WaveOutput")
    output.CreateSetRegister(OutputType.OnEntry).SetValue(register, True)
    output.CreateClearRegister(OutputType.OnExit).SetRegister(register)
    for event in repertoire.Events.Values:
        if event.Values is not None:
            output.CreateTriggerEvent(OutputType.OnEntry).SetEvent(event, event.Values[0])
    for item in output.GetOutputs(OutputType.OnEntry):
        print(item.Name)

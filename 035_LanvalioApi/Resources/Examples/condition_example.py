# Conditions: combine comparisons with And and Or to decide when a state plays.
def add_conditions(repertoire, behaviour, state, previous):
    register = repertoire.CreateIntegerRegister("Counter")
    condition = state.CreateCondition("PlayCondition")
    both = condition.CreateAnd()
    both.CreateCompareRegister().SetComparison(ComparisonType.Greater_Than, register, 2)
    both.CreateCompareStateAge().SetComparison(ComparisonType.Less_Than, 5.0)
    either = both.CreateOr()
    either.CreateComparePreviousState().SetComparison(ComparisonType.Equal, previous)
    either.CreateComparePreviousBehaviour().SetComparison(ComparisonType.Not_Equal, behaviour)
    either.CreateRandomValue().SetComparison(ComparisonType.Equal, 1, (0, 3))
    for module in both.GetInputs():
        print(module.Name)
    return condition

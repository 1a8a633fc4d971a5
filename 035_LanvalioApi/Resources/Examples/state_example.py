# State: give a state an animation, a duration, ease curves and an output.
def setup_state(state, resource):
    animation = state.CreateSkeletalAnimation("Animation")
    animation.SetResource(resource)
    state.SetDuration((1.0, 2.5))
    state.SetEaseIn(EaseCurve(EaseCurveType.linear, 0.2))
    state.SetEaseOut(EaseCurve(EaseCurveType.s_curve, 0.3))
    state.CreateOutput("StateOutput")
    print("%s lasts %s" % (state.Name, state.GetDuration()))
    for name in state.SkeletalAnimations.Keys:
        print("Animation %s" % name)

# EaseCurve and EaseCurveType: build a blend curve and change it.
def make_ease_curve():
    curve = EaseCurve(EaseCurveType.linear, 0.5)
    curve.SetDuration((0.25, 0.75))
    curve.SetCurveType(EaseCurveType.s_curve)
    print("%s over %s" % (curve.GetCurveType(), curve.GetDuration()))
    return curve

def ease_state(state):
    state.SetEaseIn(make_ease_curve())
    state.SetEaseOut(EaseCurve(EaseCurveType.linear, 1))

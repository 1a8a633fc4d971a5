# Transition: read the animations a transition blends between.
def print_transitions(repertoire):
    for transition in repertoire.GetTransitions():
        print("%s: %s -> %s" % (transition.Name, transition.GetFromAnimation(), transition.GetToAnimation()))
        animation = transition.GetSkeletalAnimation()
        if animation is not None:
            print("  using %s" % animation.GetResource())

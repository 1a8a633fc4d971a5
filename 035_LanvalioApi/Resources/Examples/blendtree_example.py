# BlendTree and BlendNode: blend two animations by the value of a number register.
def create_blend_tree(repertoire, walk, run):
    tree = repertoire.CreateBlendTree("WalkRun")
    root = tree.CreateBlendNode("Root")
    root.SetRegister(repertoire.CreateNumberRegister("Speed"))
    root.CreateSkeletalAnimation("Walk", 0).SetResource(walk)
    root.CreateSkeletalAnimation("Run", 1).SetResource(run)
    for index in root.GetSkeletalAnimations().Keys:
        print("%d: %s" % (index, root.GetSkeletalAnimation(index).Name))
    return tree

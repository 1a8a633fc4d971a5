/*
 * Converts between a runtime animation description and an animation module in the circuit editor.
 * Import creates a blend-tree, blend or skeletal module and hands back, through out parameters,
 * both the module and the pin a caller should connect to. Export checks the module against each of
 * the three module types and copies the matching fields back.
 */
using Belravel.Atf;
using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Animation;
using Runtime = Home.Editors.RepertoireEditor.Runtime;

namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    public static class AnimationAdapter
    {
        public static void Import(Home.Object.IObjectDef objectDef, Runtime.Animation animation,
            out ModuleType animationModule, out ElementType.Pin inputPin)
        {
            // Both outputs start null, so an animation type the switch does not handle leaves the
            // caller with no module and no pin.
            animationModule = null;
            inputPin = null;
            
            // The blend-tree flag is checked before Type and overrides it, and no OverrideDuration
            // is copied for a blend tree.
            if (animation.IsBlendTree)
            {
                var blendTreeAnimation = new Belravel.Atf.Dom.DomNode(Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Animation.BlendTreeAnimationModule.Metadata.s_type).As<Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Animation.BlendTreeAnimationModule>();
                // The resource string serves as the module name and, through the namer, as its Id.
                blendTreeAnimation.Id = UniqueNameHelper.Namer.Name(animation.Resource);
                blendTreeAnimation.Name = animation.Resource;
                blendTreeAnimation.BlendTreeResource = animation.Resource;

                animationModule = blendTreeAnimation;
                inputPin = Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Animation.BlendTreeAnimationModule.InputPin;
                return;
            }

            switch (animation.Type)
            {
                case Runtime.Animation.AnimationType.Blend:
                    {
                        var blendAnimation = new DomNode(BlendAnimationModule.Metadata.s_type).As<BlendAnimationModule>();
                        blendAnimation.Id = UniqueNameHelper.Namer.Name(animation.Resource);
                        blendAnimation.Name = animation.Resource;
                        // Blend and skeletal modules copy the same fields (name, OverrideDuration
                        // and Resource) and differ only in node type and input pin.
                        blendAnimation.OverrideDuration = animation.OverrideDuration;
                        blendAnimation.Resource = animation.Resource;

                        animationModule = blendAnimation;
                        inputPin = BlendAnimationModule.InputPin;
                    }
                    break;
                case Runtime.Animation.AnimationType.Skeletal:
                    {
                        var skeletalAnimation = new DomNode(SkeletalAnimationModule.Metadata.s_type).As<SkeletalAnimationModule>();
                        skeletalAnimation.Id = UniqueNameHelper.Namer.Name(animation.Resource);
                        skeletalAnimation.Name = animation.Resource;
                        skeletalAnimation.OverrideDuration = animation.OverrideDuration;
                        skeletalAnimation.Resource = animation.Resource;

                        animationModule = skeletalAnimation;
                        inputPin = SkeletalAnimationModule.InputPin;
                    }
                    break;
            }
        }

        /// <summary>
        /// The checks do not exclude one another: each match overwrites the fields set before it,
        /// so a later match wins. A module that matches none of them returns a new Animation with
        /// its default fields.
        /// </summary>
        private static Runtime.Animation AdaptAnimation(Module animationModule)
        {
            var animation = new Runtime.Animation();
            var blendAnimationModule = animationModule.As<BlendAnimationModule>();
            if (blendAnimationModule != null)
            {
                animation.Type = Runtime.Animation.AnimationType.Blend;
                animation.OverrideDuration = blendAnimationModule.OverrideDuration;
                animation.Resource = blendAnimationModule.Resource;
            }
            var skeletalAnimationModule = animationModule.As<SkeletalAnimationModule>();
            if (skeletalAnimationModule != null)
            {
                animation.Type = Runtime.Animation.AnimationType.Skeletal;
                animation.OverrideDuration = skeletalAnimationModule.OverrideDuration;
                animation.Resource = skeletalAnimationModule.Resource;
            }
            var blendTreeAnimationModule = animationModule.As<Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Animation.BlendTreeAnimationModule>();
            if (blendTreeAnimationModule != null)
            {
                // A blend tree is exported as Type Skeletal with IsBlendTree set. Because Import
                // tests IsBlendTree first, it comes back as a blend-tree module rather than a
                // skeletal one.
                animation.Type = Runtime.Animation.AnimationType.Skeletal;
                animation.Resource = blendTreeAnimationModule.BlendTreeResource;
                animation.IsBlendTree = true;
            }
            return animation;
        }

        public static Runtime.Animation Export(Module animationModule)
        {
            return AdaptAnimation(animationModule);
        }
    }
}

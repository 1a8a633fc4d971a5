/*
 * Defines the Transition module, which names a source and a target animation in two string
 * attributes and exposes one Animation output pin. RegisterType creates those attributes on the
 * node type after the base call and caches their AttributeInfo in the static Metadata. The
 * FromAnimation and ToAnimation properties read those cached infos. Both attributes and Name are
 * listed in the property grid, the animation ones with an animation editor. The module cannot be
 * copied or deleted and has no validation.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;
using Home.Editors.RepertoireEditor.Editors.TypeEditors;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Repertoire;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    public class TransitionModule : ModuleType
    {
        /// <summary>
        /// Shared by all instances; the attribute infos stay null until RegisterType runs, and both
        /// properties need them.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type = null;
            public static AttributeInfo s_fromAnimationAttribute = null;
            public static AttributeInfo s_toAnimationAttribute = null;
            public static ElementType.Pin s_animationPin = null;
        }

        #region Ctors

        public TransitionModule()
            : base("transitionType",
                   "Transition",
                   "Transition")
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reads the raw attribute on this node and casts it to string; the setter writes through
        /// the same cached info.
        /// </summary>
        public string FromAnimation
        {
            get
            {
                return (string)DomNode.GetAttribute(Metadata.s_fromAnimationAttribute);
            }
            set
            {
                DomNode.SetAttribute(Metadata.s_fromAnimationAttribute, value);
            }
        }

        public string ToAnimation
        {
            get
            {
                return (string)DomNode.GetAttribute(Metadata.s_toAnimationAttribute);
            }
            set
            {
                DomNode.SetAttribute(Metadata.s_toAnimationAttribute, value);
            }
        }

        public static ElementType.Pin AnimationPin
        {
            get { return Metadata.s_animationPin; }
            set { Metadata.s_animationPin = value; }
        }
        #endregion

        #region Methods

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // Uses the overload with two extra flags, both passed as false.
            Metadata.s_animationPin = RegisterOutputPin("Animation", new AnimationPin(), 0, false, false);
            RegisterImage(Resources.TransitionImage);
            AllowCopy = false;
            AllowDelete = false;
            
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            // Defined on the type returned by the base call, then looked up by the same names to
            // cache their AttributeInfo.
            Metadata.s_type.Define(CreateAttribute<string>("FromAnimation", "FromAnimation"));
            Metadata.s_type.Define(CreateAttribute<string>("ToAnimation", "ToAnimation"));
            Metadata.s_fromAnimationAttribute = Metadata.s_type.GetAttributeInfo("FromAnimation");
            Metadata.s_toAnimationAttribute = Metadata.s_type.GetAttributeInfo("ToAnimation");

            var descriptors = new List<PropertyDescriptor>();
            descriptors.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module", false,
                                                              null, null));
            // Both animation attributes use AnimationTypeEditor and pass no converter.
            descriptors.Add(CreateAttributePropertyDescriptor("FromAnimation", Metadata.s_fromAnimationAttribute, "Details", "The Animation to transition from", false,
                                                              new AnimationTypeEditor(), null));
            descriptors.Add(CreateAttributePropertyDescriptor("ToAnimation", Metadata.s_toAnimationAttribute, "Details", "The Animation to transition to", false,
                                                              new AnimationTypeEditor(), null));

            var descriptorCollection = new PropertyDescriptorCollection(descriptors.ToArray());
            Metadata.s_type.SetTag(descriptorCollection);
            return Metadata.s_type;
        }

        #endregion
    }
}

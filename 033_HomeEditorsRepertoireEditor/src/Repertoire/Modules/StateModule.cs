/*
 * Defines the State module, which has an Animation output pin and an Output pin and carries three
 * children: Duration, EaseIn and EaseOut. RegisterType fills the static Metadata that the child
 * properties read, so it must run before any of them is used. Each child is edited in the property
 * grid through its own editor and converter. The module cannot be copied or deleted, and
 * validation only warns when Duration is missing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;
using Home.Editors.RepertoireEditor.Editors.TypeConvertors;
using Home.Editors.RepertoireEditor.Editors.TypeEditors;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Repertoire;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;

namespace Home.Editors.RepertoireEditor.Repertoire.Modules
{
    public class StateModule : ModuleType, IValidatable
    {
        /// <summary>
        /// Shared by every instance and null until RegisterType has run.
        /// </summary>
        public static class Metadata
        {
            public static DomNodeType s_type = null;
            public static ChildInfo s_durationChild = null;
            public static ChildInfo s_easeIn = null;
            public static ChildInfo s_easeOut = null;
            public static ElementType.Pin s_animationPin = null;
            public static ElementType.Pin s_outputPin = null;
        }

        #region Ctors

        public StateModule()
            : base("stateType", 
                   "State",
                   "State")
        {
        }

        #endregion

        #region Properties

        public static ElementType.Pin OutputPin
        {
            get { return Metadata.s_outputPin; }
            set { Metadata.s_outputPin = value; }
        }

        public static ElementType.Pin AnimationPin
        {
            get { return Metadata.s_animationPin; }
            set { Metadata.s_animationPin = value; }
        }

        /// <summary>
        /// Returns null when no Duration child is set, which is the case Validate reports.
        /// </summary>
        public DomNode Duration
        {
            get { return DomNode.GetChild(Metadata.s_durationChild); }
            set { DomNode.SetChild(Metadata.s_durationChild, value); }
        }

        public DomNode EaseIn
        {
            get { return DomNode.GetChild(Metadata.s_easeIn); }
            set { DomNode.SetChild(Metadata.s_easeIn, value); }
        }

        public DomNode EaseOut
        {
            get { return DomNode.GetChild(Metadata.s_easeOut); }
            set { DomNode.SetChild(Metadata.s_easeOut, value); }
        }

        #endregion

        #region Methods
   
        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // Pin indexes 0 and 1 place the Animation pin before the Output pin.
            Metadata.s_animationPin = RegisterOutputPin("Animation", new AnimationPin(), 0);
            Metadata.s_outputPin = RegisterOutputPin("Output", new OutputTypePin(), 1);
            RegisterImage(Resources.StateImage);
            AllowCopy = false;
            AllowDelete = false;

            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            // Children are defined on the type returned by the base call and then read back by
            // name into Metadata.
            Metadata.s_type.Define(new ChildInfo("Duration", Schema.repertoireValueType.Type, false));
            Metadata.s_type.Define(new ChildInfo("EaseIn", Schema.easeInOutType.Type, false));
            Metadata.s_type.Define(new ChildInfo("EaseOut", Schema.easeInOutType.Type, false));
            Metadata.s_durationChild = Metadata.s_type.GetChildInfo("Duration");
            Metadata.s_easeIn = Metadata.s_type.GetChildInfo("EaseIn");
            Metadata.s_easeOut = Metadata.s_type.GetChildInfo("EaseOut");

            var descriptors = new List<PropertyDescriptor>();
            descriptors.Add(CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module", false,
                                                              null, null));
            // EaseIn and EaseOut share one converter type; only the string given to each editor
            // tells them apart.
            descriptors.Add(CreateChildPropertyDescriptor("EaseIn", Metadata.s_easeIn, "Details", "Blend into state", false,
                                                          new EaseInOutTypeEditor("ease_in"), new EaseInOutTypeConverter()));
            descriptors.Add(CreateChildPropertyDescriptor("EaseOut", Metadata.s_easeOut, "Details", "Blend out of state", false,
                                                    new EaseInOutTypeEditor("ease_out"), new EaseInOutTypeConverter()));
            // Duration uses the value converter built with true, while CompareRegisterModule
            // builds it with no argument.
            descriptors.Add(CreateChildPropertyDescriptor("Duration", Metadata.s_durationChild, "Details", "The duration that this state should play for", false,
                                                          new DurationTypeEditor(), new RepertoireValueTypeConverter(true)));

            var descriptorCollection = new PropertyDescriptorCollection(descriptors.ToArray());
            Metadata.s_type.SetTag(descriptorCollection);
            
            return Metadata.s_type;
        }

        /// <summary>
        /// Returns null, not an empty result, when Duration is set, so callers must accept null. A
        /// missing Duration yields one Warning tagged with the parent SubCircuit.
        /// </summary>
        public PluginResult Validate()
        {
            PluginResult result = null;

            if (Duration == null)
            {
                result = new PluginResult();
                var msg = new PluginMessage("Duration attribute not set", PluginResult.PluginLevel.Warning);
                msg.SetTag<SubCircuit>(DomNode.Parent.As<SubCircuit>());
                result.Warning(msg);
            }

            return result;
        }

        #endregion
    }
}

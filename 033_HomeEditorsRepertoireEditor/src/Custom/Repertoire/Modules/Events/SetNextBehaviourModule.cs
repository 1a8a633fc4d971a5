/*
 * Defines an output-category graph module whose single DOM child names the behaviour to switch to
 * next, and keeps the module's label in step with that child. When the node is attached it listens
 * for child insertions, so a string value placed in the behaviour slot relabels the module as
 * "Next Behaviour: <value>". RegisterType must run first, because it fills the static Metadata
 * fields that the property, the event handler and the validator all read. Validation then checks
 * that the chosen name matches a node of the behaviour module type in the same document.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Home.Editors.RepertoireEditor.Editors.TypeConvertors;
using Home.Editors.RepertoireEditor.Editors.TypeEditors;
using Home.Editors.RepertoireEditor.Repertoire;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.PropertyEditing;
using Belravel.Atf.Dom;
using PropertyDescriptor = Belravel.Atf.Dom.PropertyDescriptor;

namespace Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Events
{
    //Sets the next behaviour    
    public class SetNextBehaviourModule : ModuleType, IValidatable
    {
        public SetNextBehaviourModule()
            : base("setNextBehaviourType", "SetNextBehaviour", "SetNextBehaviour", PaletteCategory.Output)
        {
        }

        protected override void OnNodeSet()
        {
            // Subscribing when the node is attached means each later insertion into this node
            // passes through ChildInserting.
            DomNode.ChildInserting += ChildInserting;
            base.OnNodeSet();
        }

        private void ChildInserting(object sender, ChildEventArgs e)
        {
            // Only insertions into the behaviour slot that carry a StringValueType trigger a
            // relabel; other children and other value kinds leave Name unchanged.
            if (e.ChildInfo == Metadata.s_behaviourChild && e.Child.Is<StringValueType>())
            {
                StringValueType val = e.Child.As<StringValueType>();
                if (val != null) Rename(val);
            }
        }

        private void Rename(StringValueType val)
        {
            // For a value of "Patrol" the module label becomes "Next Behaviour: Patrol".
            if (val != null) Name = string.Format("Next Behaviour: {0}", val.Value);
        }

        private void ForceRename()
        {
            // Recomputes the label from the child already stored rather than from an insertion
            // event; does nothing when the slot is empty or holds another value kind.
            if (Behaviour != null && Behaviour.Is<StringValueType>())
            {
                Rename(Behaviour.As<StringValueType>());
            }
        }
        
        public DomNode Behaviour
        {
            // Returns null when no behaviour child has been set, which Validate reports as fatal.
            get { return DomNode.GetChild(Metadata.s_behaviourChild); }
            set { DomNode.SetChild(Metadata.s_behaviourChild, value); }
        }

        public ElementType.Pin InPin
        {
            // Backed by a static field, so writing this on one instance changes the pin for every
            // instance of the type.
            get { return Metadata.s_inPin; }
            set { Metadata.s_inPin = value; }
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader,
            IPaletteService paletteService,
            IPaletteClient client,
            ExtensionInfo extensionType,
            bool internalBuild)
        {

            Metadata.s_inPin = RegisterInputPin(string.Empty, new OutputPin(), 0, false, true);
            // Manual renaming is switched off; the label is instead set by Rename from the
            // behaviour child.
            AllowRename = false;

            RegisterImage(Resources.OutputImage);
            
            Metadata.s_type = base.RegisterType(loader, paletteService, client, extensionType, internalBuild);
            // The child is a single, non-list value of the repertoire attribute type, added after
            // the base type exists because Define is called on that type.
            Metadata.s_type.Define(new ChildInfo("Behaviour", Schema.repertoireAttributeType.Type, false));

            // This lookup must follow Define; ChildInserting, the Behaviour property and Validate
            // all compare against or read through this ChildInfo.
            Metadata.s_behaviourChild = Metadata.s_type.GetChildInfo("Behaviour");
            
            List<PropertyDescriptor> propertyDescriptors = new List<PropertyDescriptor>();
            propertyDescriptors.Add(this.CreateAttributePropertyDescriptor("Name", Schema.moduleType.labelAttribute, "Details", "The name of the module", true));
            // The type editor receives BehaviourModule.Metadata.s_type as it stands at this call,
            // so BehaviourModule must already be registered for the picker to get that type.
            propertyDescriptors.Add(CreateChildPropertyDescriptor("Behaviour", Metadata.s_behaviourChild, "Details",
                "The Behaviour to be used",
               typeEditor: new ModuleTypeEditor(BehaviourModule.Metadata.s_type), converter:new RepertoireValueTypeConverter()));

            PropertyDescriptorCollection tempDescriptors = new PropertyDescriptorCollection(propertyDescriptors.ToArray());
            // The descriptor collection is stored as a tag on the node type, so every node of this
            // type shares it.
            Metadata.s_type.SetTag<PropertyDescriptorCollection>(tempDescriptors);

            return Metadata.s_type;
        }
        #region IValidatalbe
        PluginResult IValidatable.Validate()
        {
            PluginResult result = new PluginResult();

            if (Behaviour == null)
            {
                PluginMessage message = new PluginMessage("Behaviour attribute must not be null",
                    PluginResult.PluginLevel.Fatal);
                // Tags carry the module and its parent SubCircuit so the message can be traced
                // back to this node.
                message.SetTag<Module>(this);
                message.SetTag(GetParentAs<SubCircuit>());
                result.Fatals.Add(message);
            }
            else
            {
                // The converter turns the behaviour child into the string form that is matched
                // against document node names below.
                RepertoireValueTypeConverter rvtc = new RepertoireValueTypeConverter();
                string behName = rvtc.ConvertToString(Behaviour);

                DomNode rootNode = DomNode.GetRoot();
                Document document = rootNode.As<Document>();
                // Example: with behaviour nodes named "Idle" and "Patrol", a behaviour "Patrol" is
                // found at index 1 and passes, while "Run" gives -1 and adds a fatal message.
                string[] bhModNodeNames = document.NodeNamesOfType(BehaviourModule.Metadata.s_type);
                if (!(Array.IndexOf(bhModNodeNames, behName) >= 0))
                {
                    PluginMessage message = new PluginMessage("Behaviour attribute must be a valid selection", 
                          PluginResult.PluginLevel.Fatal);
                    message.SetTag<Module>(this);
                    message.SetTag(GetParentAs<SubCircuit>());
                    result.Fatals.Add(message);
                }
            }
            return result;
        }
        #endregion
        public static class Metadata
        {
            /// <summary>
            /// Filled by RegisterType and shared by all instances; null until that runs.
            /// </summary>
            public static DomNodeType s_type;
            public static ChildInfo s_behaviourChild;

            public static ElementType.Pin s_inPin;
        }
    }
}

/*
 * Registers the editor's node types when the application starts, so they appear in the "Circuits"
 * palette and can be dropped into a document. Initialize first adds a "Comment" palette entry for
 * the annotation type and makes its text editable as a property. It then registers every pin type
 * against the diagram theme, and every module and sub-circuit type through the schema loader and
 * palette service. In those calls this object is passed as the palette client. When an item is
 * dropped, Convert turns the palette item into a new DomNode of that item's node type.
 */
using System;
using System.Text;

using System.ComponentModel.Composition;

using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;

using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Belravel.Atf.Controls.Adaptable;
using Belravel.Atf.Controls.PropertyEditing;
using Belravel.Atf.Controls.Adaptable.Graphs;
using System.Windows.Forms;
using System.ComponentModel;

using Home.Editors.RepertoireEditor.Repertoire.Pins;
using Home.Editors.RepertoireEditor.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Events;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Registers;
using Home.Editors.RepertoireEditor.Repertoire.SubCircuits;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Events;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.BlendTrees;
using Home.Editors.RepertoireEditor.Custom.Repertoire.SubCircuits.BlendTrees;
using Home.Editors.RepertoireEditor.Repertoire.Modules.Animation;
using Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.Animation;

namespace Home.Editors.RepertoireEditor
{
    /// <summary>
    /// MEF exports this as an IInitializable, and the Shared policy means the container creates one
    /// instance, so Initialize runs once for that instance.
    /// </summary>
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ModulePlugin : IPaletteClient, IInitializable
    {
        /// <summary>
        /// MEF supplies the three services; they are kept in fields because Initialize and the
        /// Register helpers use them only later.
        /// </summary>
        [ImportingConstructor]
        public ModulePlugin(IPaletteService paletteService, SchemaLoader schemaLoader, DiagramTheme diagramTheme)
        {
            m_paletteService = paletteService;
            m_schemaLoader = schemaLoader;
            m_diagramTheme = diagramTheme;

        }

        /// <summary>
        /// Creates a throwaway instance of the pin type only so that it can register itself with
        /// the shared diagram theme; the new() constraint requires a parameterless constructor.
        /// </summary>
        private void RegisterCustomPin<T>() where T : CustomPin, new() 
        {
            T pin = new T();
            pin.Register(m_diagramTheme);
        }

        /// <summary>
        /// Reads the current configuration profile on each call, so the admin flag passed to
        /// RegisterType reflects the profile at the moment of registration. The method returns the
        /// DomNodeType that RegisterType produces.
        /// </summary>
        private DomNodeType RegisterCustomModule<T>() where T : ModuleType, new()
        {
            T module = new T();
            var bIsAdmin = Home.Core.Config.Instance.Profile == Home.Core.Config.ProfileType.Admin;
            return module.RegisterType(m_schemaLoader, m_paletteService, this, new ExtensionInfo<T>(), bIsAdmin);
        }

        /// <summary>
        /// Follows the same path as RegisterCustomModule, except that T must be a
        /// SubCircuitModuleType.
        /// </summary>
        private DomNodeType RegisterCustomSubCircuit<T>() where T : SubCircuitModuleType, new()
        {
            var subCircuit = new T();
            var bIsAdmin = Home.Core.Config.Instance.Profile == Home.Core.Config.ProfileType.Admin;
            return subCircuit.RegisterType(m_schemaLoader, m_paletteService, this, new ExtensionInfo<T>(), bIsAdmin);
        }

        #region IInitializable Members

        /// <summary>
        /// Handles the comment palette item itself, then hands all pin, module and sub-circuit
        /// registration to the generic helpers. Every pin type is registered before any module
        /// type, and module and sub-circuit registrations are interleaved in the order written
        /// here.
        /// </summary>
        void IInitializable.Initialize()
        {
            NodeTypePaletteItem paletteItem = new NodeTypePaletteItem(Schema.annotationType.Type, Localizer.Localize("Comment"),
                                                                                                  Localizer.Localize("Comment on state machine"),
                                                                                                  Resources.WarningImage);
            
            // The item is filed under PaletteCategory with this object as its client, so GetInfo
            // and Convert below serve it.
            m_paletteService.AddItem(paletteItem, PaletteCategory, this);
            // Stores a descriptor collection as a tag on the annotation node type. Its single
            // entry exposes textAttribute under the localized name "Text", with no category and
            // with the read-only flag set to false.
            Schema.annotationType.Type.SetTag(new PropertyDescriptorCollection(new System.ComponentModel.PropertyDescriptor[]
                {   
					new AttributePropertyDescriptor(Localizer.Localize("Text"), Schema.annotationType.textAttribute, null, Localizer.Localize("Comment text"), false),
                }));

            // Pin types go through the diagram theme only; unlike the module types, they add
            // nothing to the schema or palette here.
            RegisterCustomPin<TransitionPin>();
            RegisterCustomPin<ActionPin>();
            RegisterCustomPin<BehaviourPin>();
            RegisterCustomPin<OutputPin>();
            RegisterCustomPin<OutputTypePin>();
            RegisterCustomPin<LogicPin>();
            RegisterCustomPin<AnimationPin>();
            RegisterCustomPin<StatePin>();
            RegisterCustomPin<EventPin>();
            RegisterCustomPin<BlendPin>();
            RegisterCustomPin<ValuePin>();
            RegisterCustomPin<EmotePin>();
            RegisterCustomPin<EmoteRegionPin>();
            RegisterCustomPin<EmoteGroupPin>();
            RegisterCustomPin<LocomotionPin>();
            RegisterCustomPin<EmoteListPin>();
            RegisterCustomPin<EmoteGroupListPin>();

            // Module types are registered through the schema loader and palette service, each with
            // the admin flag computed in RegisterCustomModule.
            RegisterCustomModule<RepertoireModule>();
            RegisterCustomModule<ActionModule>();
            RegisterCustomModule<BehaviourModule>();
            RegisterCustomModule<StateModule>();
            RegisterCustomModule<LocomotionModule>();
            RegisterCustomModule<TransitionModule>();
            RegisterCustomModule<LocomotionListModule>();

            // Sub-circuit types use the separate helper because of its SubCircuitModuleType
            // constraint.
            RegisterCustomSubCircuit<LocomotionStateSubCircuit>();

            RegisterCustomModule<SkeletalAnimationModule>();
            RegisterCustomModule<BlendAnimationModule>();
            
            RegisterCustomModule<ResultModule>();
            RegisterCustomModule<OutputModule>();

            RegisterCustomModule<SpawnActionModule>();
            RegisterCustomModule<SetNextBehaviourModule>();

            RegisterCustomModule<CompareRegisterModule>();
            RegisterCustomModule<ClearRegisterModule>();
            RegisterCustomModule<CompareValueModule>();
            RegisterCustomModule<RandomModule>();

            RegisterCustomModule<CompareCurrentBehaviourModule>();
            RegisterCustomModule<CompareCurrentNetworkAgeModule>();
            RegisterCustomModule<ComparePreviousBehaviourModule>();
            RegisterCustomModule<ComparePreviousStateModule>();
            RegisterCustomModule<CompareStateAgeModule>();
            RegisterCustomModule<CompareNetworkAgeModule>();
            RegisterCustomModule<AndModule>();
            RegisterCustomModule<OrModule>();
            RegisterCustomModule<SetRegisterModule>();
            RegisterCustomModule<TriggerEventModule>();
            RegisterCustomModule<ActionEmoteModule>();
            RegisterCustomModule<BehaviourEmoteModule>();
            RegisterCustomModule<MoodEmoteModule>();
            RegisterCustomModule<EmoteGroupModule>();
            RegisterCustomModule<EmoteContextModule>();
            RegisterCustomModule<EmoteListModule>();

            RegisterCustomSubCircuit<EmoteGroupSubCircuit>();
            RegisterCustomSubCircuit<EmoteContextSubCircuit>();
            RegisterCustomSubCircuit<EmoteListSubCircuit>();

            RegisterCustomModule<EmoteContextListModule>();

            RegisterCustomSubCircuit<GlobalEmotesSubCircuit>();
            RegisterCustomSubCircuit<RegionalEmotesSubCircuit>();
            RegisterCustomSubCircuit<ActionSubCircuit>();

            RegisterCustomModule<ActionListModule>();

            RegisterCustomSubCircuit<ActionListSubCircuit>();
            RegisterCustomSubCircuit<BehaviourSubCircuit>();

            RegisterCustomModule<BehaviourListModule>();

            RegisterCustomSubCircuit<BehaviourListSubCircuit>();
            RegisterCustomSubCircuit<TransitionSubCircuit>();

            RegisterCustomModule<TransitionListModule>();

            RegisterCustomSubCircuit<TransitionListSubCircuit>();
            
            RegisterCustomModule<BlendTreeListModule>();
            RegisterCustomModule<BlendTreeModule>();
            RegisterCustomSubCircuit<BlendTreesListSubCircuit>();
            RegisterCustomSubCircuit<BlendTreeSubCircuit>();
            RegisterCustomModule<BlendNodeModule>();
            RegisterCustomSubCircuit<BlendAnimationSubCircuit>();
            RegisterCustomModule<BlendTreeAnimationModule>();

            RegisterCustomSubCircuit<OutputSubCircuit>();
            RegisterCustomSubCircuit<ConditionSubCircuit>();
            RegisterCustomSubCircuit<StateSubCircuit>();
        }

        #endregion

        #region IPaletteClient Members

        /// <summary>
        /// The cast throws if the item is not a NodeTypePaletteItem, so the null check only guards
        /// against a null item. IndexOfKey gives -1 when the image name is not a key in the
        /// palette's image list.
        /// </summary>
        void IPaletteClient.GetInfo(object item, ItemInfo info)
        {
            NodeTypePaletteItem paletteItem = (NodeTypePaletteItem)item;
            if (paletteItem != null)
            {
                info.Label = paletteItem.Name;
                info.Description = paletteItem.Description;
                info.ImageIndex = info.ImageList.Images.IndexOfKey(paletteItem.ImageName);
            }
        }

        /// <summary>
        /// Builds a fresh DomNode of the dropped item's type. If that type declares an id
        /// attribute, the node starts with the item's name as its id, for example the localized
        /// "Comment" label for the annotation item.
        /// </summary>
        object IPaletteClient.Convert(object item)
        {
            NodeTypePaletteItem paletteItem = (NodeTypePaletteItem)item;
            DomNode result = new DomNode(paletteItem.NodeType);
            if (paletteItem.NodeType.IdAttribute != null)
            {
                result.SetAttribute(paletteItem.NodeType.IdAttribute, paletteItem.Name);
            }
            return result;
        }

        #endregion

        /// <summary>
        /// These fields are set once in the constructor and then only read.
        /// </summary>
        private IPaletteService m_paletteService;
        private SchemaLoader m_schemaLoader;
        private DiagramTheme m_diagramTheme;

        /// <summary>
        /// The localized category name is computed when the instance is created and used as the
        /// palette category for the comment item.
        /// </summary>
        public readonly string PaletteCategory = Localizer.Localize("Circuits");
    }
}

/*
 * Base for module types whose nodes are custom sub-circuit instances. A derived type calls
 * RegisterRoot and the inherited pin and image registration methods, then this RegisterType.
 * RegisterType builds a DomNodeType derived from customSubCircuitInstanceType and tags it with
 * properties, copy, delete and rename actions, a default sub-circuit from the overridable
 * DefineSubcircuit, and a palette ElementType. It then registers the type with the loader and may
 * add it to the palette. GetSubCircuit and SetSubCircuit go through the CustomSubCircuitInstance
 * adapter, and Validate reports inner modules whose last validation result holds errors or fatals.
 */
using System.ComponentModel;
using System.Drawing;
using Home.Editors.RepertoireEditor.Custom;
using Home.Editors.RepertoireEditor.Helpers;
using Home.Editors.RepertoireEditor.Validation;
using Home.Plugin;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor
{
    public class SubCircuitModuleType : ModuleType, IValidatable
    {
        public SubCircuitModuleType(string name, string displayName, string description, PaletteCategory category)
            : base(name, displayName, description, category)
        {
            Initialize();
        }

        public SubCircuitModuleType(string name, string displayName, string description)
            : base(name, displayName, description)
        {
            Initialize();
        }

        //We'll need to track what type we used to seed the subcircuit
        DomNodeType m_rootType;
        /// <summary>
        /// Set together with m_rootType by RegisterRoot; m_rootType stays null until then, and the
        /// base DefineSubcircuit adds a root only when it is set.
        /// </summary>
        string m_rootName;

        private void Initialize()
        {
            m_rootType = null;
        }

        /// <summary>
        /// Must be called before RegisterType, since RegisterType calls DefineSubcircuit, which
        /// reads the stored root type.
        /// </summary>
        public void RegisterRoot(DomNodeType rootType, string rootName)
        {
            m_rootType = rootType;
            m_rootName = rootName;
        }

        public void SetSubCircuit(SubCircuit subCircuit)
        {
            // Works only on nodes that adapt to CustomSubCircuitInstance, and sets the sub-circuit
            // that instance refers to.
            var subCircuitRef = this.As<CustomSubCircuitInstance>();
            subCircuitRef.SubCircuit = subCircuit;
        }

        public SubCircuit GetSubCircuit()
        {
            // Calls CopySubCircuit on the adapter first, then returns its SubCircuit; every call
            // repeats this step.
            var subCircuitRef = this.As<CustomSubCircuitInstance>();
            subCircuitRef.CopySubCircuit();
            return subCircuitRef.SubCircuit;
        }

        /// <summary>
        /// The default is a uniquely named sub-circuit, with one root module at (200, 100) when a
        /// root type was registered. For a display name of BlendAnimation, the name is made unique
        /// from BlendAnimation_subCircuit.
        /// </summary>
        public virtual SubCircuit DefineSubcircuit()
        {
            SubCircuit subCircuit = new DomNode(Schema.subCircuitType.Type).As<SubCircuit>();
            subCircuit.Name = UniqueNameHelper.Namer.Name(m_displayName + "_subCircuit");

            if (m_rootType != null)
            {
                Module root = (new DomNode(m_rootType)).As<Module>();
                root.Position = new Point(200, 100);
                root.Synchronize();

                subCircuit.Root = root;
                subCircuit.Modules.Add(root);
            }

            return subCircuit;
        }

        public override DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // The new type derives from customSubCircuitInstanceType and starts with no
            // attributes, children or extensions of its own.
            DomNodeType type = new DomNodeType(m_name.ToString(), Schema.customSubCircuitInstanceType.Type, EmptyArray<AttributeInfo>.Instance, EmptyArray<ChildInfo>.Instance, EmptyArray<ExtensionInfo>.Instance);

            // The sub-circuit reference attribute is defined first, then each attribute collected
            // in m_attributes.
            type.Define(Schema.customSubCircuitInstanceType.subCircuitAttribute);

            foreach (AttributeInfo attribute in m_attributes)
            {
                type.Define(attribute);
            }

            type.Define(extensionType);

            var propertyCollection = new PropertyDescriptorCollection(m_propertyDescriptors.ToArray());
            type.SetTag<PropertyDescriptorCollection>(propertyCollection);
            type.SetTag<ModuleActionsTag>(new ModuleActionsTag(m_allowCopy, m_allowDelete, m_allowRename));

            // A virtual call, so a derived override's preset graph is built here; every type and
            // pin that override reads must already be registered.
            SubCircuit subcircuitBlend = DefineSubcircuit();
            type.SetTag(subcircuitBlend);

            loader.AddNodeType(m_name.ToString(), type);

            //Create an element type for use with our palette
            bool isDef = (m_inputs.Count == 1) && (m_outputs.Count == 1);
            // isDef is true only for exactly one input and one output, and it is passed to the
            // ElementType along with 32- and 16-pixel images of m_imageName.
            type.SetTag(new ElementType(m_displayName, isDef, new Size(), Belravel.Atf.ResourceUtil.GetImage32(m_imageName), Belravel.Atf.ResourceUtil.GetImage16(m_imageName), m_inputs.ToArray(), m_outputs.ToArray()));

            bool registerWithPalette = false;

            // The type goes to the palette only when m_registerWithPalette is set and it is either
            // not internal-only or this is an internal build.
            if (m_registerWithPalette)
            {
                if (m_internalOnly == false)
                {
                    registerWithPalette = true;
                }
                else if (internalBuild == true)
                {
                    registerWithPalette = true;
                }
            }

            if (registerWithPalette == true)
            {
                paletteService.AddItem(new NodeTypePaletteItem(type, m_displayName, m_description, m_imageName), m_category.ToString(), client);
            }

            //We're done here!
            return type;
        }


        /// <summary>
        /// Returns null when there is no sub-circuit or no failing module; otherwise it adds one
        /// error per failing module, each tagged with the sub-circuit. It reads each module's
        /// LastResult instead of validating the modules again, so with two failing modules out of
        /// five, the result holds two identical errors.
        /// </summary>
        public PluginResult Validate()
        {
            PluginResult result = null;                    
            SubCircuit subCircuit = GetSubCircuit();
            if (subCircuit == null) 
            {
                return result;
            }

            foreach (Module module in subCircuit.Modules)
            {
                if (module == null)
                {
                    continue;
                }

                // Modules without a previous result are skipped, as are those whose result holds
                // neither errors nor fatals.
                if (module.As<IValidatable>().LastResult == null)
                {
                    continue;
                }

                var innerResult = module.As<IValidatable>().LastResult;
                if (innerResult.Errors.Count == 0 && innerResult.Fatals.Count == 0)
                {
                    continue;
                }

                //Otherwise, create a new error with our error check
                if (result == null)
                {
                    result = new PluginResult();
                }

                PluginMessage m = new PluginMessage("This sub-circuit contains modules with errors", PluginResult.PluginLevel.Error);
                m.SetTag(subCircuit);
                result.Error(m);
            }

            return result;
        }
    }

}

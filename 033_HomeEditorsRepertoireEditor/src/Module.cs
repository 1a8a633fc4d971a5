/*
 * Holds two layers of the module model. Module adapts a module DOM node, mapping its label, name
 * and x/y attributes to properties, and Synchronize keeps a cached bounds rectangle and graph name
 * in step with them. ModuleType, a subclass used as a builder, collects pins, attributes, an image
 * and action flags from derived classes. Its RegisterType turns these into a DomNodeType tagged
 * with property descriptors, actions and an element type, registers that type with the schema
 * loader and, when allowed, adds it to the palette.
 */
using System;

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.Adaptable;
using Belravel.Atf.Controls.Adaptable.Graphs;
using Belravel.Atf.Dom;
using Home.Plugin;
using Home.Editors.RepertoireEditor.Validation;
using Home.Editors.RepertoireEditor.Custom;
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Core.CommandLine;

namespace Home.Editors.RepertoireEditor {
	public class Module : DomNodeAdapter, ICircuitElement, IGraphNode, IValidatable
	{
		/// <summary>
		/// Synchronize runs first so the bounds location is loaded from the X/Y attributes; an
		/// empty label then defaults to the element type's name.
		/// </summary>
		protected override void OnNodeSet()
		{
			Synchronize();

			if (string.IsNullOrEmpty(Name))
				Name = Type.Name;
			
			base.OnNodeSet();
		}

        /// <summary>
        /// Id is stored in the schema's name attribute, while Name below uses the label attribute.
        /// </summary>
        public string Id
        {
            get
            {
                return GetAttribute<string>(Schema.moduleType.nameAttribute);
            }
            set
            {
                SetAttribute(Schema.moduleType.nameAttribute, value);
            }
        }

        public string Name
        {
            get
            {
                return GetAttribute<string>(Schema.moduleType.labelAttribute);
            }
            set
            {
                SetAttribute(Schema.moduleType.labelAttribute, value);
            }
        }

        public Point Position
        {
            get
            {
                return new Point(GetAttribute<int>(Schema.moduleType.xAttribute), GetAttribute<int>(Schema.moduleType.yAttribute));
            }
            set
            {
                SetAttribute(Schema.moduleType.xAttribute, value.X);
                SetAttribute(Schema.moduleType.yAttribute, value.Y);
            }
        }

        public bool Hidden
        {
            get { return m_hidden; }
            set { m_hidden = value; }
        }
        string m_name;
        /// <summary>
        /// The graph sees the cached name, which is refreshed only when Synchronize runs, not the
        /// live label.
        /// </summary>
        string IGraphNode.Name => m_name;
        Rectangle m_bounds;
        Rectangle IGraphNode.Bounds => m_bounds;
        public Rectangle Bounds
        {
            get { return m_bounds; }
            set
            {
                // Setting the bounds marks them as newer than the attributes, so the next
                // Synchronize writes their location back to X/Y.
                m_bounds = value;
                m_invalid = true;
            }
        }

        ElementType m_elementType;
        bool m_hidden;

        /// <summary>
        /// The element type is read from the DOM node type's ElementType tag and cached once found.
        /// It stays null while the node type lacks that tag.
        /// </summary>
        public virtual ICircuitElementType Type
        {
            get
            {
                if (m_elementType == null)
                    m_elementType = DomNode.Type.GetTag<ElementType>();
                return m_elementType;
            }
        }

        bool m_invalid;

        /// <summary>
        /// Either pushes the location of a moved rectangle to the attributes or pulls the
        /// attributes into the rectangle. Unlike in Annotation, the rectangle's size is kept, and
        /// the cached graph name is refreshed on both paths.
        /// </summary>
        public  void Synchronize()
        {
            if (m_invalid)
            {
                m_invalid = false;
                Position = Bounds.Location;

            }
            else
            {
                m_bounds.Location = Position;
            }
            m_name = Name;
        }
        #region Error Validating
        public PluginResult Validate()
        {
            return null;
        }

        PluginResult m_lastResult;
        public PluginResult LastResult
        {
            get { return m_lastResult; }
            // Every assignment raises ValidationStateChanged with null event arguments, even when
            // the value is unchanged.
            set
            {
                m_lastResult = value;
                if (ValidationStateChanged != null)
                    ValidationStateChanged(this, null);
            }
        }

        public event EventHandler ValidationStateChanged;
        #endregion
    }
    /// <summary>
    /// Derived classes call the Register helpers to describe a module kind, and RegisterType then
    /// builds the DOM type from the collected lists.
    /// </summary>
    public class ModuleType : Module
    {

        /// <summary>
        /// Uses the Undefined category and keeps the type out of the palette when the base
        /// RegisterType runs.
        /// </summary>
        public ModuleType(string name, string displayName, string description)
        {
            Initialize(name, displayName, description, PaletteCategory.Undefined, false);
        }

        /// <summary>
        /// Registers with the palette; the second argument becomes the display name and the third
        /// becomes the description.
        /// </summary>
        public ModuleType(string elementTypeString, string defaultName, string labelName, PaletteCategory paletteCategory)
        {
            Initialize(elementTypeString, defaultName, labelName, paletteCategory, true);
        }
        public bool InternalOnly { get => m_internalOnly; set => m_internalOnly = value; }
        protected RepertoireConfig m_config;
        protected XmlQualifiedName m_name;
        protected string m_displayName;
        public string DisplayName { get { return m_displayName; } }
        protected string m_description;
        protected string m_imageName;
        protected List<ElementType.Pin> m_inputs;
        protected List<ElementType.Pin> m_outputs;
        protected List<AttributeInfo> m_attributes;
        protected List<Belravel.Atf.Dom.PropertyDescriptor> m_propertyDescriptors;

        protected PaletteCategory m_category;
        protected bool m_registerWithPalette, m_internalOnly;

        protected bool m_allowCopy;
        protected bool m_allowDelete;
        protected bool m_allowRename;

        public bool AllowCopy
        {
            get { return m_allowCopy; }
            set { m_allowCopy = value; }
        }

        public bool AllowDelete
        {
            get { return m_allowDelete; }
            set { m_allowDelete = value; }
        }

        public bool AllowRename
        {
            get { return m_allowRename; }
            set { m_allowRename = value; }
        }

        void Initialize(string name, string displayName, string description, PaletteCategory category, bool registerWithPalette)
        {
            // The local name is qualified with a fixed namespace. Its ToString result, namespace
            // then colon then name, is the string RegisterType uses as the type name.
            m_name = new XmlQualifiedName(name, "http://belravel/atf/diagrams/1_0");
            m_displayName = displayName;
            m_description = description;
            m_imageName = string.Empty;
            m_inputs = new List<ElementType.Pin>();
            m_outputs = new List<ElementType.Pin>();
            m_category = category;
            m_registerWithPalette = registerWithPalette;
            m_attributes = new List<AttributeInfo>();
            m_propertyDescriptors = new List<Belravel.Atf.Dom.PropertyDescriptor>();

            // Every action is permitted until a derived class changes these flags, which
            // RegisterType later copies into a ModuleActionsTag.
            m_allowCopy = true;
            m_allowDelete = true;
            m_allowRename = true;
        }

        //----Register custom pins

        protected ElementType.Pin RegisterInputPin(string name, CustomPin pin, int index, bool allowMultipleInput, bool allowMultipleOutput)
        {
            // The CustomPin's name is passed as the pin's type name and the index is passed
            // through unchanged; pins are kept in the order they are registered.
            ElementType.Pin result = new ElementType.Pin(name, pin.Name, index, allowMultipleInput, allowMultipleOutput);
            m_inputs.Add(result);
            return result;
        }

        protected ElementType.Pin RegisterOutputPin(string name, CustomPin pin, int index)
        {
            // This overload leaves the multiple-connection flags to the defaults of the Pin
            // constructor.
            ElementType.Pin result = new ElementType.Pin(name, pin.Name, index);
            m_outputs.Add(result);
            return result;
        }
        protected ElementType.Pin RegisterOutputPin(string name, CustomPin pin, int index, bool allowMultipleInput, bool allowMultipleOutput)
        {
            ElementType.Pin result = new ElementType.Pin(name, pin.Name, index, allowMultipleInput, allowMultipleOutput);
            m_outputs.Add(result);
            return result;
        }


        protected void RegisterImage(string imageName)
        {
            m_imageName = imageName;
        }

        //==============Attributes======
        protected AttributeInfo CreateAttribute<T>(string name, string attributeTypeName)
        {
            // Wraps T in a new AttributeType named attributeTypeName. The result takes effect only
            // after RegisterAttribute adds it to the list that RegisterType defines on the node
            // type.
            return new AttributeInfo(name, new AttributeType(attributeTypeName, typeof(T)));
        }

        protected void RegisterAttribute(AttributeInfo attributeInfo)
        {
            m_attributes.Add(attributeInfo);
        }

        public Belravel.Atf.Dom.PropertyDescriptor CreateAttributePropertyDescriptor(string name, AttributeInfo attribute, string category, string description, bool readOnly = false, object typeEditor = null, TypeConverter converter = null)
        {
            // Returns the descriptor without storing it; RegisterType publishes only the
            // m_propertyDescriptors list.
            return new AttributePropertyDescriptor(name, attribute, category, description, readOnly, typeEditor, converter);
        }
        /// <summary>
        /// Creates a child property descriptor to create property.
        /// Example : var prop = CreateChildPropertyDescriptor("GrayScale", Schema.moduleType.filterChild, "Settings", "GrayScale setting", false, null);
        /// Note: Especially enums need special treatment of having the SortableTypeConverter added.
        /// </summary>
        public Belravel.Atf.Dom.PropertyDescriptor CreateChildPropertyDescriptor(string name, ChildInfo child, string category, string description, bool readOnly = false, object typeEditor = null, TypeConverter converter = null)
        {
            return new ChildPropertyDescriptor(name, child, category, description, readOnly, typeEditor, converter);
        }


        /// <summary>
        /// Connects a pin on this module to another module's pin, returning a Connection domNode</summary>
        /// <param name="fromPin">This module's output pin</param>
        /// <param name="toModule">The pin's target module</param>
        /// <param name="toPin">The target module's input pin</param>
        /// <returns>Connection domNode</returns>
        public Connection Connect(ElementType.Pin fromPin, ModuleType toModule, ElementType.Pin toPin)
        {
            // The connection is a new, detached node and joins a circuit only when the caller adds
            // it to one, for instance through Circuit.Connections.
            var result = (new DomNode(Schema.connectionType.Type)).As<Connection>();
            result.OutputModule = this;
            result.OutputPin = fromPin;
            result.InputPin = toPin;
            result.InputModule = toModule;
            return result;
        }
        /// <summary>
        /// Registers the type of this module with the Dom loader.
        /// </summary>
        /// <param name="loader">Type loader</param>
        /// <returns>Registered DomNodeType</returns>
        /// <remarks>
        /// Note: Determines whether item is added or not. Also used for top module of sub circuit which is still added to palette.
        /// </remarks>
        public virtual DomNodeType RegisterType(XmlSchemaTypeLoader loader, IPaletteService paletteService, IPaletteClient client, ExtensionInfo extensionType, bool internalBuild)
        {
            // The new type derives from the base module type and has no members of its own, so the
            // custom attributes and the extension are defined on it one by one.
            DomNodeType result = new DomNodeType(m_name.ToString(), Schema.moduleType.Type, EmptyArray<AttributeInfo>.Instance, EmptyArray<ChildInfo>.Instance, EmptyArray<ExtensionInfo>.Instance);

            //Whether this module has custom attributes, e.g. moduleCharacterType has characters attribute.
            foreach (AttributeInfo attribute in m_attributes)
                result.Define(attribute);

            result.Define(extensionType);

            result.SetTag(new PropertyDescriptorCollection(m_propertyDescriptors.ToArray()));

            // This tag is what CircuitCopyHelper checks before copying a module of this type.
            result.SetTag(new ModuleActionsTag(m_allowCopy, m_allowDelete, m_allowRename));
            loader.AddNodeType(m_name.ToString(), result);
            //ICircuitElementType,ModuleType
            bool isTypeSingleInputSingleOutput = (m_inputs.Count == 1) && (m_outputs.Count == 1);
            result.SetTag(new ElementType(m_displayName, isTypeSingleInputSingleOutput, new Size(), ResourceUtil.GetImage32(m_imageName), ResourceUtil.GetImage16(m_imageName), m_inputs.ToArray(), m_outputs.ToArray()));

            // Without palette registration there is no palette entry. With registration, a type
            // that is not internal-only always gets an entry, and an internal-only type gets one
            // only when internalBuild is true.
            bool addMenu = false;
            if (m_registerWithPalette)
            {
                if (!m_internalOnly)
                    addMenu = true;
                else if(internalBuild)
                        addMenu = true;

            }
            if(addMenu)
                paletteService.AddItem(new NodeTypePaletteItem(result, m_displayName, m_description, m_imageName), m_category.ToString(), client);
            return result;
        }
    }
}

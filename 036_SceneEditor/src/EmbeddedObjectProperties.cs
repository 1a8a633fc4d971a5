/*
 * Supplies the property grid entries for a scene object's custom parameters.
 * GetPropertyDescriptors resolves the object's definition through the EmbeddedObject interface and
 * makes one descriptor for each parameter child whose name still has a definition. The child's
 * type attribute picks an editor creator from a static table shared by all instances. Enum, bool
 * and numeric parameters get dedicated editors, and any other type, such as string, gets a null
 * editor reference.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Home.Object;
using Home.Object.Controls;
using IPropertyEditor = Pridaren.Controls.PropertyEditing.IPropertyEditor;
using BoolEditor = Pridaren.Controls.PropertyEditing.BoolEditor;
using NumericEditor = Pridaren.Controls.PropertyEditing.NumericEditor;

namespace SceneEditor
{
    /// <summary>
    /// Stateless: the class keeps no per-object fields, only the shared creator table.
    /// </summary>
    [DomObjectInterface(Stateless = true)]
    public class EmbeddedObjectProperties : DomTypeDescriptorInterface
    {

        /// <summary>
        /// Keyed by the parameter type tag that EmbeddedObject.AddParameter writes; it is filled by
        /// the first constructor call that finds it empty.
        /// </summary>
        private static Dictionary<String, CreatePropertyEditorForParameter> m_propertyEditorCreatorFuncs = new Dictionary<String, CreatePropertyEditorForParameter>();

        //The following delegate defines types of methods that match a certain signature. In our case any static method taking ObjectBag and returning object
        private delegate object CreatePropertyEditorForParameter(ObjectBag parameterDefinition);

        //** Constructors ****************************************************************************************************************
        public EmbeddedObjectProperties()
        {
            //Each new instance of this class will check to see if the static dictionary containing the creation functions has been populated yet
            if (m_propertyEditorCreatorFuncs.Count == 0)
            {
                //Create delegates for each creation function
                CreatePropertyEditorForParameter enumFunc = CreateEnumEditor;
                CreatePropertyEditorForParameter boolFunc = CreateBoolEditor;
                CreatePropertyEditorForParameter numericFunc = CreateNumericEditor;

                //Save each function in a dictionary indexed by the string parameter type it is able to create
                m_propertyEditorCreatorFuncs.Add("enum", enumFunc);
                m_propertyEditorCreatorFuncs.Add("bool", boolFunc);
                m_propertyEditorCreatorFuncs.Add("numeric", numericFunc);
            }
        }

        /// <summary>
        /// Returns an empty list when the object has no EmbeddedObject interface, when its uuid is
        /// empty or invalid, or when the definition or its embedded_object component is missing.
        /// Parameter children whose names no longer appear in the definition are left out rather
        /// than shown.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> GetPropertyDescriptors()
        {
            List<PropertyDescriptor> result = new List<PropertyDescriptor>();

            EmbeddedObject embeddedObject = this.InternalObject.CreateInterface<EmbeddedObject>();
            if (embeddedObject == null ||
                string.IsNullOrEmpty(embeddedObject.ObjectUuid) ||
                !Uuid.IsValid(embeddedObject.ObjectUuid))
            {
                return result;
            }

            Home.Object.Uuid uuid = new Home.Object.Uuid(embeddedObject.ObjectUuid);
            Home.Object.IObjectDef embdObject = Home.Object.ObjectManager.Instance.GetObject(uuid);
            if (embdObject != null)
            {
                Home.Object.ObjectComponent embeddedComponent = embdObject.GetComponent("embedded_object");
                if (embeddedComponent != null)
                {
                    //Create PropertyDescriptors for each parameter the object defines
                    foreach (Pridaren.Dom.DomObject parameter in embeddedObject.Parameters)
                    {
                        if (ParameterDefinitionExists(parameter, embeddedObject))
                        {
                            result.Add(CreatePropertyDescriptor(parameter, embeddedObject));
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Attaches to sceneObjectType and to any type derived from it.
        /// </summary>
        protected override bool CanAttach(Pridaren.Dom.DomObject domObject)
        {
            return EmbeddedObject.Type.IsAssignableFrom(domObject.Type);
        }

        private bool ParameterDefinitionExists(DomObject parameterObject, EmbeddedObject embeddedObject)
        {
            string attName = parameterObject.GetAttribute("param_name").ToString();

            Home.Object.ObjectBag parameterDefinition = embeddedObject.GetParameterDefinition(attName);
            if (parameterDefinition == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The descriptor is named after param_name, bound to the parameter's element and grouped
        /// under "Parameters", and it carries the type tag and the editor.
        /// </summary>
        private ListValuePropertyDescriptor CreatePropertyDescriptor(DomObject parameterObject, EmbeddedObject embeddedObject)
        {
            ListValuePropertyDescriptor pd = null;
            string attName = parameterObject.GetAttribute("param_name").ToString();
            string attType = parameterObject.GetAttribute("type").ToString();
            object editorReference = CreatePropertyEditor(parameterObject, embeddedObject);

            pd = new ListValuePropertyDescriptor(attName, parameterObject.MetaElement, "Parameters", "Custom Parameters", false, attType, editorReference);

            return pd;
        }

        /// <summary>
        /// Looks up the creator for the type tag; an unknown tag, "string" included, yields null.
        /// The definition is fetched again by name and passed on.
        /// </summary>
        private object CreatePropertyEditor(DomObject parameterObject, EmbeddedObject embeddedObject)
        {
            string attName = parameterObject.GetAttribute("param_name").ToString();
            string attType = parameterObject.GetAttribute("type").ToString();

            ObjectBag parameterDefinition = embeddedObject.GetParameterDefinition(attName);

            //Get an editor creation function, if we have one, and call it
            CreatePropertyEditorForParameter f;
            m_propertyEditorCreatorFuncs.TryGetValue(attType, out f);
            if (f != null)
            {
                return f(parameterDefinition);
            }

            return null;
        }

        /// <summary>
        /// Requires a non-empty values entry and throws otherwise. Values are split on commas
        /// without trimming, so "low, high" gives "low" and " high".
        /// </summary>
        private object CreateEnumEditor(ObjectBag parameterDefinition)
        {
            object textObj = null;
            string parameterName = string.Empty;
            if (parameterDefinition.TryGetValue("name", out textObj))
            {
                parameterName = textObj.ToString();
            }

            object enumValues = null;
            if (!parameterDefinition.TryGetValue("values", out enumValues) || enumValues == null || enumValues.ToString() == string.Empty)
            {
                throw new Exception("Enum parameter '" + parameterName + "' found which contains no values property");
            }

            string commaSeparatedValues = enumValues.ToString();
            string[] desiredValues = commaSeparatedValues.Split(',');

            var editor = new SceneEditor.Controls.ReadOnlyEnumEditor(desiredValues);

            return editor;
        }

        /// <summary>
        /// The definition is not consulted.
        /// </summary>
        private object CreateBoolEditor(ObjectBag parameterDefinition)
        {
            BoolEditor editor = new BoolEditor();
            return editor;
        }

        /// <summary>
        /// A bounded editor needs both min_value and max_value to be non-empty: 0 and 10 give
        /// BoundedFloatEditor(0, 10), while only one of them gives an unbounded NumericEditor.
        /// float.Parse follows the current culture and throws on text it cannot read.
        /// </summary>
        private object CreateNumericEditor(ObjectBag parameterDefinition)
        {
            object textObj = null;
            string parameterName = string.Empty;
            if (parameterDefinition.TryGetValue("name", out textObj))
            {
                parameterName = textObj.ToString();
            }

            IPropertyEditor editor = null;
            object maxVal = null;
            object minVal = null;

            if (parameterDefinition.TryGetValue("min_value", out minVal) &&
                minVal != null && 
                minVal.ToString() != string.Empty && 
                parameterDefinition.TryGetValue("max_value", out maxVal) &&
                maxVal != null &&
                maxVal.ToString() != string.Empty)
            {
                float minimum = float.Parse(minVal.ToString());
                float maximum = float.Parse(maxVal.ToString());
                editor = new BoundedFloatEditor(minimum, maximum);
            }
            else
            {
                editor = new NumericEditor();
            }

            return editor;
        }
    }
}

/*
 * Describes one dictionary entry to the property grid, taking its category, display name,
 * description, read-only state, editor and converter from the object's annotations. Most lookups
 * use a clean key, the entry key's text before its first " : ". Read-only state also honours
 * template locks on the selected objects. GetEditor tries annotation editors, then vector and
 * float-array tuple editors, then the base editor, and wraps the result when the annotation
 * carries a warning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

using Home.Localisation;
using Home.Core;
using Home.Editors;
using Home.Object;
using Home.Object.Dom;
using Home.Object.Dom.Types;
using Home.Object.PropertyEditing;
using Pridaren.Controls.PropertyEditing;
using Pridaren.Editors;
using Pridaren.Editors.PropertyEditing;

namespace Home.ObjectEditor.PropertyEditing
{
    class ObjectPropertyDescriptor : DictionaryPropertyDescriptor
    {
        public ObjectPropertyDescriptor(IDictionary d, object key, ObjectAnnotations annotations, String propertyParent)
            : base(d, key)
        {
            m_annotations = annotations;
            m_propertyParent = propertyParent;

            // Category and Description are read once here, so the attribute array keeps their
            // values from construction time; m_annotations must already be set.
            CategoryAttribute categoryAttribute = new CategoryAttribute(Category);
            DescriptionAttribute descriptionAttribute = new DescriptionAttribute(Description);

            Attribute[] attributes = new Attribute[2];
            attributes[0] = categoryAttribute;
            attributes[1] = descriptionAttribute;
            AttributeArray = attributes;

        }

        public override String Category
        {
            get
            {
                // Category and display name use the full key, not the clean key used by the other
                // lookups.
                return m_annotations.GetCategory(Key.ToString());
            }
        }

        public override String DisplayName
        {
            get
            {
                return m_annotations.GetDisplayName(Key.ToString());
            }
        }

        public int? MaxLength(string name)
        {
            return m_annotations.MaxLength(name);
        }

        public override bool IsReadOnly
        {
            get
            {
                // The key is cut at the first " : ", e.g. "speed : float" gives "speed";
                // RemoveEmptyEntries drops a leading empty piece, so " : speed" also gives
                // "speed".
                string cleanKey = Key.ToString().Split(new string[] { " : " }, StringSplitOptions.RemoveEmptyEntries)[0];
                // A template lock wins over the annotation's own read-only flag.
                if (IsLocked(cleanKey))
                {
                    return true;
                }

                return m_annotations.IsReadOnly(cleanKey);
            }
        }

        public override object GetEditor(Type editorBaseType)
        {
            string cleanKey = Key.ToString().Split(new string[] { " : " }, StringSplitOptions.RemoveEmptyEntries)[0];

            object editor = null;
            // Annotation editors come first; when annotations are null, only the float-array and
            // base editors can apply.
            if (m_annotations != null)
            {
                editor = GetEditorFromAnnotations(cleanKey);
            }
            // Vector-typed entries get a three-component tuple editor, and plain float arrays get
            // a general numeric tuple editor.
            if (editor == null && m_annotations != null && m_annotations.GetComplexType(cleanKey) == ComponentDataTypeVector.Type)
            {
                editor = new VectorTupleEditor(3);
            }
            else if (editor == null && PropertyType == typeof(Single[]))
            {
                editor = new NumericTupleEditor();
            }

            if (editor == null)
            {
                editor = base.GetEditor(editorBaseType);
            }

            // Only UITypeEditor results are wrapped; other editor objects are returned as they
            // are.
            if (m_annotations != null && m_annotations.HasWarningMessage(cleanKey) && editor is UITypeEditor)
            {
                //here we can add a message to let the user know they're changing something...
                var message = m_annotations.GetWarningMessage(cleanKey);

                return new ConfirmEditor(message, editor as UITypeEditor);
            }

            return editor;
        }

        public override TypeConverter Converter
        {
            get
            {
                string cleanKey = Key.ToString().Split(new string[] { " : " }, StringSplitOptions.RemoveEmptyEntries)[0];

                // Order matters: resource and localised entries get the read-only converter even
                // if a custom converter or float drop-down is also annotated.
                if (m_annotations.IsResource(cleanKey) || m_annotations.IsLocalised(cleanKey))
                {
                    return new ReadOnlyConverter();
                }
                else if (m_annotations.HasCustomConverter(cleanKey))
                {
                    return m_annotations.GetCustomConverter(cleanKey);
                }
                else if (m_annotations.IsFloatDropDown(cleanKey))
                {
                    return new Home.Editors.FloatConverter(); 
                }
                else if (m_annotations.GetComplexType(cleanKey) == ComponentDataTypeVector.Type)
                {
                    // Vector values are shown trimmed to three components.
                    return new VectorFloatConverter(3);
                }

                return base.Converter;
            }
        }

        public override string Description
        {
            
            get
            {
                // The annotation gives a phrase key for this parent and full key, which is
                // translated through application localisation; a null or empty phrase yields an
                // empty string.
                string phrase = m_annotations.GetDescription(m_propertyParent, Key.ToString());

                if (!String.IsNullOrEmpty(phrase))
                    return ApplicationLocalisation.Instance.GetPhrase(phrase);
                else 
                    return "";
            }
        }

        #region Private Methods
        /// <summary>
        /// Returns the editor for the first matching annotation in this order, or null when none
        /// match so GetEditor can fall back.
        /// </summary>
        private object GetEditorFromAnnotations(string cleanKey)
        {
            // A plain UITypeEditor has no drop-down or dialog, so the value cannot be edited
            // through the grid.
            if (IsReadOnly)
            {
                return new UITypeEditor();
            }
            else if (m_annotations.HasCustomUiTypeEditor(cleanKey))
            {
                return m_annotations.GetCustomUiTypeEditor(cleanKey);
            }
            else if (PropertyType == typeof(ObjectList) || PropertyType == typeof(ObjectBag))
            {
                // Make sure the dictionary editor is not used
                return new UITypeEditor();
            }
            else if (m_annotations.IsLocalised(cleanKey))
            {
                List<ObjectLocalisedItem> items = ObjectEditorApplication.Editor.LastSelectedObject.LocalisedItems;
                // Slot 0 is an empty string so the reference can be cleared; e.g. two localised
                // items give the list ["", ref1, ref2].
                String[] list = new String[items.Count + 1];

                list[0] = "";

                int index = 1;
                foreach (ObjectLocalisedItem item in items)
                {
                    list[index] = item.Reference;
                    ++index;
                }

                return new EnumUITypeEditor(list);
            }
            else if (m_annotations.IsEnumeration(cleanKey))
            {
                if (m_annotations.IsFloatDropDown(cleanKey))
                {
                    return new FloatUITypeEditor(m_annotations.Enumerations[cleanKey]);
                }
                return new EnumUITypeEditor(m_annotations.Enumerations[cleanKey]);
            }
            else if (m_annotations.IsListType(cleanKey))
            {
                return new ListTypeEditor(m_annotations.GetDelimiter(cleanKey));
            }
            else if (m_annotations.IsFilename(cleanKey))
            {
                return new BuildPathEditor(true, true);
            }
            else if (m_annotations.IsObject(cleanKey))
            {
                ObjectBrowserUITypeEditor glueEditor = new ObjectBrowserUITypeEditor();
                // Allowed component types are comma-separated; empty pieces are dropped, so "a,,b"
                // gives ["a", "b"].
                string glueTypes = m_annotations.GetObjectComponents(cleanKey);
                string[] objectTypes = glueTypes.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                glueEditor.Initialize(objectTypes);
                return glueEditor;
            }
            else if (m_annotations.IsResource(cleanKey))
            {
                // Resources are listed by name, with the same leading empty entry as localised
                // items.
                List<ObjectResource> resources = ObjectEditorApplication.Editor.LastSelectedObject.Resources;
                String[] list = new String[resources.Count + 1];

                list[0] = "";

                int index = 1;
                foreach (ObjectResource resource in resources)
                {
                    list[index] = resource.Name;
                    ++index;
                }

                return new EnumUITypeEditor(list);
            }
            return null;
        }

        /// <summary>
        /// An ObjectBag's own read-only flag decides alone. Otherwise the entry is locked if any
        /// selected object's header names a template that locks this property under the parent.
        /// </summary>
        bool IsLocked(string property)
        {
            if (m_dictionary is ObjectBag)
            {
                ObjectBag bag = m_dictionary as ObjectBag;
                return bag.IsReadOnly;
            }

            foreach (IObjectDef obj in ObjectEditorApplication.Editor.SelectedObjects)
            {
                ObjectComponent header = obj.GetComponent("header");

                if (header != null)
                {
                    object o = header.GetData("template");
                    // Objects with no header, no template value or an empty template name add no
                    // lock.
                    if (o != null && o.ToString() != string.Empty)
                    {
                        Home.Object.Templates.Template t = Home.Object.Templates.TemplateManager.GetTemplate(o.ToString());

                        string propertyParent = m_propertyParent;
                        Home.Object.Templates.LockedItem.ItemType parentType = Home.Object.Templates.LockedItem.ItemType.Null;
                        // Only the "metadata" parent maps to the metadata tag item type; every
                        // other parent is checked with the Null item type.
                        if (propertyParent == "metadata")
                        {
                            parentType = Home.Object.Templates.LockedItem.ItemType.MetaDataTag;
                        }

                        if (t != null && t.IsPropertyLocked(parentType, propertyParent, property))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Source of all category, name, editor, converter and read-only data; it must be non-null
        /// for the constructor and the converter.
        /// </summary>
        private ObjectAnnotations m_annotations;
        private string m_propertyParent;
    }
}

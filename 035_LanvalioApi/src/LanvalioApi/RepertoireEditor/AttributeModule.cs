/*
 * Keeps a script-facing dictionary of name/value attributes in step with typed attribute nodes in
 * the repertoire DOM. Derived classes supply the four abstract accessors that find, add and remove
 * those DOM attributes. Script edits flow to the DOM through the dictionary's change events and
 * those accessors. DOM edits flow back through child events on the root module's node. The
 * m_modifying flag is shared by both directions: the DOM pre-change handlers set it and the
 * post-change handlers clear it, so dictionary updates made from the DOM side are not sent back to
 * the DOM. Values are limited to string, bool, int and float attributes.
 */
using System;
using System.Collections.Generic;

using Belravel.Atf;
using Belravel.Atf.Dom;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.IO.DocumentProvider;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Scripting.Attributes;

using LanvalioApi.Core.Collections;

namespace LanvalioApi.RepertoireEditor
{
    /// <summary>
    /// This module has name/value data attached.
    /// </summary>
    public abstract class AttributeModule : BaseModule
    {
        /// <summary>
        /// Only child events whose ChildInfo carries this name are treated as attribute changes;
        /// other insertions and removals on the root module's node are ignored.
        /// </summary>
        private static string s_attributeChildInfoName = "Attribute";

        /// <summary>
        /// Cached view handed out by Attributes; it is refilled from the DOM only when its count
        /// differs from the DOM's attribute count.
        /// </summary>
        private LanvalioDictionary<String, Object> m_tempAttributes;
        /// <summary>
        /// True while a change is coming from the DOM side; the dictionary handlers then skip
        /// writing back, which keeps one change from bouncing between the two stores.
        /// </summary>
        private bool m_modifying;

        /// <summary>
        /// Subclasses implement these to reach the attribute nodes they own; the removal and change
        /// handlers treat a null result from GetRepertoireAttribute as an unknown key and do
        /// nothing.
        /// </summary>
        protected abstract IList<RepertoireAttributeType> GetRepertoireAttributes();
        protected abstract RepertoireAttributeType GetRepertoireAttribute(String key);
        protected abstract void AddRepertoireAttribute(RepertoireAttributeType attribute);
        protected abstract void RemoveRepertoireAttribute(RepertoireAttributeType attribute);

        protected AttributeModule(SubCircuitModuleType module, Module rootModule)
        : base(module)
        {

            // Handlers are hooked on the root module's node, not on the wrapped module, so
            // attribute children inserted or removed there drive the dictionary.
            rootModule.DomNode.ChildInserting += new EventHandler<ChildEventArgs>(ModuleChildAdding);
            rootModule.DomNode.ChildInserted += new EventHandler<ChildEventArgs>(ModuleChildAdded);
            rootModule.DomNode.ChildRemoved += new EventHandler<ChildEventArgs>(ModuleChildRemoved);
            rootModule.DomNode.ChildRemoving += new EventHandler<ChildEventArgs>(ModuleChildRemoving);

            m_tempAttributes = new LanvalioDictionary<string, object>();
            // The dictionary events are the path from script edits to the DOM; each handler does
            // nothing while m_modifying is set.
            m_tempAttributes.ValueChanged += new LanvalioDictionary<string, object>.ValueChangedDel(tempAttributesValueChanged);
            m_tempAttributes.ItemAdded += new LanvalioDictionary<string, object>.ValueChangedDel(tempAttributesItemAdded);
            m_tempAttributes.ItemRemoved += new LanvalioDictionary<string, object>.ItemRemovedDel(tempAttributesItemRemoved);

        }

        #region events

        /// <summary>
        /// Marks the start of a DOM-side removal, so the dictionary Remove done in
        /// ModuleChildRemoved is not turned back into a DOM removal.
        /// </summary>
        private void ModuleChildRemoving(object sender, ChildEventArgs e)
        {
            if (e.ChildInfo.Name != AttributeModule.s_attributeChildInfoName)
            {
                return;
            }

            m_modifying = true;
        }

        /// <summary>
        /// Same role for insertions: the flag stays set until ModuleChildAdded has copied the new
        /// value into the dictionary.
        /// </summary>
        private void ModuleChildAdding(object sender, ChildEventArgs e)
        {
            if (e.ChildInfo.Name != AttributeModule.s_attributeChildInfoName)
            {
                return;
            }

            m_modifying = true;
        }

        private void ModuleChildRemoved(object sender, ChildEventArgs e)
        {

            if (e.ChildInfo.Name != AttributeModule.s_attributeChildInfoName)
            {
                return;
            }

            // The removed child's key is dropped from the dictionary only if it is present. The
            // flag is cleared afterwards even when the child is not an attribute.
            if (e.Child.Is<RepertoireAttributeType>())
            {

                RepertoireAttributeType attribute = e.Child.As<RepertoireAttributeType>();
                if (m_tempAttributes.ContainsKey(attribute.Name))
                {
                    m_tempAttributes.Remove(attribute.Name);
                }

            }

            m_modifying = false;

        }

        private void ModuleChildAdded(object sender, ChildEventArgs e)
        {

            if (e.ChildInfo.Name != AttributeModule.s_attributeChildInfoName)
            {
                return;
            }

            // Writing through the indexer adds or overwrites the entry under the attribute's name.
            // For example, an Int attribute named depth holding 4 gives the entry depth → 4 as a
            // boxed int.
            RepertoireAttributeType attribute = e.Child.As<RepertoireAttributeType>();
            m_tempAttributes[attribute.Name] = GetValue(attribute).Value;

            m_modifying = false;
        }

        /// <summary>
        /// A script removed a key, so the matching DOM attribute is removed; a key with no DOM
        /// attribute is ignored.
        /// </summary>
        private void tempAttributesItemRemoved(string key, LanvalioDictionary<string, object> dictionary)
        {
            if (m_modifying == false)
            {

                RepertoireAttributeType attribute = GetRepertoireAttribute(key);
                if (attribute != null)
                {
                    RemoveRepertoireAttribute(attribute);
                }

            }

        }

        /// <summary>
        /// A script added a key, so a new typed attribute node is built from the value's runtime
        /// type and handed to the subclass. If that insertion raises the root module's child
        /// events, ModuleChildAdding sets m_modifying and the echo back into the dictionary is
        /// suppressed.
        /// </summary>
        private void tempAttributesItemAdded(string key, object newValue, LanvalioDictionary<string, object> dictionary)
        {
            if (m_modifying == false)
            {
                AddRepertoireAttribute(GetValue(key, newValue));
            }

        }

        /// <summary>
        /// A script changed an existing key, so the value is written into the existing DOM
        /// attribute in place and the attribute keeps its type.
        /// </summary>
        private void tempAttributesValueChanged(string key, object newValue, LanvalioDictionary<string, object> dictionary)
        {
            if (m_modifying == false)
            {

                RepertoireAttributeType attribute = GetRepertoireAttribute(key);
                if (attribute != null)
                {
                    SetValue(attribute, newValue);
                }

            }
        }

        #endregion

        #region methods

        /// <summary>
        /// The value's runtime type must match the attribute type exactly, with no conversion. For
        /// example, assigning int 3 or a double to a Float attribute fails the float test and
        /// reaches the exception.
        /// </summary>
        private void SetValue(RepertoireAttributeType attribute, object value)
        {

            if (attribute.Is<StringRepertoireAttributeType>() && value is string)
            {

                StringRepertoireAttributeType strAttribute = attribute.As<StringRepertoireAttributeType>();
                strAttribute.Value = (string)value;

            }
            else if (attribute.Is<BooleanRepertoireAttributeType>() && value is bool)
            {

                BooleanRepertoireAttributeType boolAttribute = attribute.As<BooleanRepertoireAttributeType>();
                boolAttribute.Value = (bool)value;

            }
            else if (attribute.Is<IntRepertoireAttributeType>() && value is int)
            {

                IntRepertoireAttributeType intAttribute = attribute.As<IntRepertoireAttributeType>();
                intAttribute.Value = (int)value;

            }
            else if (attribute.Is<FloatRepertoireAttributeType>() && value is float)
            {

                FloatRepertoireAttributeType floatAttribute = attribute.As<FloatRepertoireAttributeType>();
                floatAttribute.Value = (float)value;

            }
            else
            {

                throw new Exception("Attribute type mismatch");

            }

        }

        private KeyValuePair<String, Object> GetValue(RepertoireAttributeType attribute)
        {

            // Each type test below is independent, so a later match overwrites an earlier one.
            // When no type matches, the default pair is returned, with a null key and a null
            // value.
            KeyValuePair<String, Object> returnVal = new KeyValuePair<String, Object>();

            if (attribute.Is<StringRepertoireAttributeType>())
            {

                StringRepertoireAttributeType strAttribute = attribute.As<StringRepertoireAttributeType>();
                returnVal = new KeyValuePair<string, object>(attribute.Name, strAttribute.Value);

            }

            if (attribute.Is<BooleanRepertoireAttributeType>())
            {

                BooleanRepertoireAttributeType boolAttribute = attribute.As<BooleanRepertoireAttributeType>();
                returnVal = new KeyValuePair<string, object>(attribute.Name, boolAttribute.Value);

            }

            if (attribute.Is<IntRepertoireAttributeType>())
            {

                IntRepertoireAttributeType intAttribute = attribute.As<IntRepertoireAttributeType>();
                returnVal = new KeyValuePair<string, object>(attribute.Name, intAttribute.Value);

            }

            if (attribute.Is<FloatRepertoireAttributeType>())
            {

                FloatRepertoireAttributeType floatAttribute = attribute.As<FloatRepertoireAttributeType>();
                returnVal = new KeyValuePair<string, object>(attribute.Name, floatAttribute.Value);

            }

            return returnVal;

        }

        /// <summary>
        /// Builds a detached attribute node whose schema type is chosen by the value's runtime
        /// type; the caller adds it to the DOM.
        /// </summary>
        private RepertoireAttributeType GetValue(String name, Object value)
        {

            if (value is string)
            {

                StringRepertoireAttributeType attribute = new DomNode(Home.Editors.RepertoireEditor.Schema.stringRepertoireAttributeType.Type).As<StringRepertoireAttributeType>();

                attribute.Name = name;
                attribute.Value = (string)value;

                return attribute;

            }

            else if (value is bool)
            {

                BooleanRepertoireAttributeType attribute = new DomNode(Home.Editors.RepertoireEditor.Schema.booleanRepertoireAttributeType.Type).As<BooleanRepertoireAttributeType>();

                attribute.Name = name;
                attribute.Value = (bool)value;

                return attribute;

            }

            else if (value is int)
            {

                IntRepertoireAttributeType attribute = new DomNode(Home.Editors.RepertoireEditor.Schema.intRepertoireAttributeType.Type).As<IntRepertoireAttributeType>();

                attribute.Name = name;
                attribute.Value = (int)value;

                return attribute;
            }

            else if (value is float || value is double || value is float)
            {

                // Reached for float or double values; the assignment below narrows a double with
                // Convert.ToSingle, so for example 2.5d is stored as 2.5f.
                FloatRepertoireAttributeType attribute = new DomNode(Home.Editors.RepertoireEditor.Schema.floatRepertoireAttributeType.Type).As<FloatRepertoireAttributeType>();

                attribute.Name = name;
                attribute.Value = Convert.ToSingle(value);

                return attribute;

            }
            else
            {
                // Any other type, such as long or decimal, ends here. A null value matches none of
                // the tests above and also arrives here, where calling GetType on it throws.
                throw new Exception(string.Format("Unsupported type {0}, supported types include string, boolean, int and float", value.GetType()));
            }
        }

        #endregion


        #region Public interface

        /// <summary>
        /// A dictionary of name/value attributes
        /// </summary>
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioPropertyDoc("LanvalioDictionary<string, object>", "A dictionary of name/value attributes")]
        [LanvalioVersion("1.65")]
        public LanvalioDictionary<String, Object> Attributes
        {

            get
            {

                // Throws unless the module is still under an open document, before any DOM read.
                IsOperationValid();

                IList<RepertoireAttributeType> attributes = GetRepertoireAttributes();
                // The dictionary is rebuilt only when its size differs from the DOM's. For
                // example, with 3 DOM attributes and 2 cached entries, it is cleared and refilled
                // with 3. With equal counts, the cached entries are returned unchanged.
                if (m_tempAttributes.Count != attributes.Count)
                {

                    // Set while refilling, so Clear and Add don't delete and re-create the DOM
                    // attributes through the dictionary handlers.
                    m_modifying = true;

                    m_tempAttributes.Clear();

                    foreach (RepertoireAttributeType attribute in attributes)
                    {
                        KeyValuePair<String, Object> value = GetValue(attribute);
                        m_tempAttributes.Add(value.Key, value.Value);
                    }
                    m_modifying = false;
                }

                return m_tempAttributes;

            }

        }

        #endregion
    }
}

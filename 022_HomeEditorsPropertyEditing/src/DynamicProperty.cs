/*
 * Stores one property's value and display metadata inside the descriptor rather than on a
 * component, so GetValue and SetValue ignore their component argument. DynamicClass creates these
 * and calls the Set methods to change category, description, display name, editor and read-only
 * state. SetValue replaces the value and raises ValueChanged so the owner can react, for example
 * by refreshing its display.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;



namespace Home.Editors.PropertyEditing
{
    // The property descriptor for dynamically added properties:
    public class DynamicProperty : PropertyDescriptor
    {
        /// <summary>
        /// Metadata defaults to empty strings, so properties without a category all fall into one
        /// unnamed group.
        /// </summary>
        private String _category = "";
        private String _description = "";
        private String _displayName = "";
        private object _value;
        private bool _readOnly;
        /// <summary>
        /// Visible by default; SetVisible(false) keeps the property in DynamicClass's collection
        /// but drops it from GetProperties and both counts.
        /// </summary>
        private bool _visible = true;
        private UITypeEditor _editor = null;

        public delegate void ValueChangedHandler(PropertyDescriptor propertyDescriptor);
        public event ValueChangedHandler ValueChanged;

        // Constructor:
        public DynamicProperty(String name, object value) : base(name, new Attribute[] { })
        {
            // The display name starts equal to the lookup name and stays so until SetDisplayName
            // changes it.
            _displayName = name;
            _value = value;
        }

        public override bool IsBrowsable
        {
            get { return _visible; }
        }

        public void SetCategory(String category)
        {
            _category = category;
        }

        public void SetDescription(String description)
        {
            _description = description;
        }

        public void SetEditor(UITypeEditor editor)
        {
            _editor = editor;
        }

        public void SetDisplayName(String displayName)
        {
            _displayName = displayName;
        }

        public void SetReadOnly(bool readOnly)
        {
            _readOnly = readOnly;
        }

        // Must override this abstract method:
        public override bool CanResetValue(object component)
        {
            return (false);
        }

        // Ditto:
        public override Type ComponentType
        {
            get { return (null); }
        }

        // Must override this to return the dynamically added property's value:
        public override object GetValue(object component)
        {
            // The component is ignored; the value lives in this descriptor.
            return (_value);
        }

        // Ditto:
        public override bool IsReadOnly
        {
            get { return _readOnly; }
        }

        // Ditto:
        public override Type PropertyType
        {
            // Taken from the current value's runtime type, so it changes if SetValue stores a
            // value of another type. A null value makes this getter throw.
            get { return _value.GetType(); }
        }

        // Ditto:
        public override void ResetValue(object component)
        {
        }

        // Must override this to allow assigning a new value to the dynamically added property:
        public override void SetValue(object component, object value)
        {
            // The value is stored as given, in the property's own type.
            _value = value;
            // Fire the event to get the site invalidated
            ValueChanged(this);
        }

        // Ditto:
        public override bool ShouldSerializeValue(object component)
        {
            // Returning false means the value is never reported as differing from its default.
            return (false);
        }

        public override String Category
        {
            get { return _category; }
        }

        public override String Description
        {
            get { return _description; }
        }

        public override String DisplayName
        {
            get { return _displayName; }
        }

        public override object GetEditor(Type editorBaseType)
        {
            // An editor set through SetEditor wins. Otherwise the base lookup finds an editor from
            // the property type's own attributes.
            if (_editor != null)
                return _editor;
            return base.GetEditor(editorBaseType);
        }

        public void SetVisible(bool p)
        {
            _visible = p;
        }
    }
}

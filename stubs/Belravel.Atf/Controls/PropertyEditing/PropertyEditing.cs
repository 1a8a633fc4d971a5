// Stand-in for the outside Belravel.Atf framework: Controls.PropertyEditing (enum and float array converters,
// the enum and numeric tuple UI type editors, BoundPropertyDescriptor, PropertyUtils and its error event).
// Written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Belravel.Atf.Controls.PropertyEditing
{
    /// <summary>Converts between strings and a fixed list of names (or an enum type's names).</summary>
    public class EnumTypeConverter : TypeConverter
    {
        private readonly string[] m_names;

        public EnumTypeConverter()
        {
        }

        public EnumTypeConverter(string[] names)
        {
            m_names = names;
        }

        private string[] GetNames(ITypeDescriptorContext context)
        {
            if (m_names != null)
            {
                return m_names;
            }
            if (context != null && context.PropertyDescriptor != null && context.PropertyDescriptor.PropertyType.IsEnum)
            {
                return Enum.GetNames(context.PropertyDescriptor.PropertyType);
            }
            EnumUITypeEditor editor = context != null && context.PropertyDescriptor != null ? context.PropertyDescriptor.GetEditor(typeof(UITypeEditor)) as EnumUITypeEditor : null;
            return editor != null ? editor.Names : new string[0];
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(GetNames(context));
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
            {
                if (context != null && context.PropertyDescriptor != null && context.PropertyDescriptor.PropertyType.IsEnum)
                {
                    return Enum.Parse(context.PropertyDescriptor.PropertyType, text, true);
                }
                return text;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return value == null ? string.Empty : value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>Picks one of a list of names from a drop-down list.</summary>
    public class EnumUITypeEditor : UITypeEditor
    {
        private string[] m_names;

        public EnumUITypeEditor()
            : this(new string[0])
        {
        }

        public EnumUITypeEditor(string[] names)
        {
            m_names = names;
        }

        public string[] Names
        {
            get { return m_names; }
        }

        public void DefineEnum(string[] names)
        {
            m_names = names;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider == null ? null : provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (service == null)
            {
                return value;
            }
            ListBox list = new ListBox();
            list.Items.AddRange(m_names);
            list.SelectedItem = value == null ? null : value.ToString();
            list.Click += (s, e) => service.CloseDropDown();
            service.DropDownControl(list);
            return list.SelectedItem != null ? list.SelectedItem : value;
        }
    }

    /// <summary>Converts float arrays to and from text with numbers between commas or spaces.</summary>
    public class FloatArrayConverter : TypeConverter
    {
        /// <summary>Factor the text shows the numbers multiplied by (e.g. radians shown as degrees).</summary>
        public double ScaleFactor { get; set; } = 1.0;

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            culture = culture ?? CultureInfo.CurrentCulture;
            char separator = culture.TextInfo.ListSeparator[0];
            string[] parts = text.Split(new[] { separator, ' ', ';' }, StringSplitOptions.RemoveEmptyEntries);
            return parts.Select(p => (float)(double.Parse(p.Trim(), NumberStyles.Float, culture) / (ScaleFactor != 0 ? ScaleFactor : 1))).ToArray();
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            float[] array = value as float[];
            if (destinationType == typeof(string) && array != null)
            {
                culture = culture ?? CultureInfo.CurrentCulture;
                return string.Join(culture.TextInfo.ListSeparator + " ", array.Select(f => ScaleFactor == 1.0 ? f.ToString("R", culture) : ((float)(f * ScaleFactor)).ToString(culture)));
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>Edits a numeric array in a drop-down with one box per component.</summary>
    public class NumericTupleEditor : UITypeEditor
    {
        private Type m_numericType = typeof(float);
        private string[] m_names = { "x", "y", "z" };

        /// <summary>Factor the boxes show the numbers multiplied by.</summary>
        public double ScaleFactor { get; set; } = 1.0;

        public NumericTupleEditor()
        {
        }

        public NumericTupleEditor(Type numericType, string[] names)
        {
            m_numericType = numericType;
            m_names = names;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService service = provider == null ? null : provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
            if (service == null)
            {
                return value;
            }
            NumericTupleControl control = new NumericTupleControl(m_numericType, m_names);
            control.ScaleFactor = ScaleFactor;
            control.Value = value;
            service.DropDownControl(control);
            return control.Value;
        }
    }

    public class PropertyErrorEventArgs : CancelEventArgs
    {
        public PropertyErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }

    public static class PropertyUtils
    {
        /// <summary>Raised when setting a property fails; a handler that sets Cancel has dealt with it.</summary>
        public static event EventHandler<PropertyErrorEventArgs> PropertyError;

        /// <summary>Sets a property value, reporting a failure through PropertyError (rethrown if no handler cancels).</summary>
        public static void SetProperty(object owner, System.ComponentModel.PropertyDescriptor descriptor, object value)
        {
            try
            {
                descriptor.SetValue(owner, value);
            }
            catch (Exception ex)
            {
                PropertyErrorEventArgs e = new PropertyErrorEventArgs(ex);
                PropertyError?.Invoke(null, e);
                if (!e.Cancel)
                {
                    throw;
                }
            }
        }
    }

    /// <summary>A property of a given object, found by name, with its own display name, category and description.</summary>
    public class BoundPropertyDescriptor : System.ComponentModel.PropertyDescriptor
    {
        private readonly object m_owner;
        private readonly PropertyInfo m_property;
        private readonly object m_editor;
        private readonly TypeConverter m_converter;
        private readonly string m_displayName;

        public BoundPropertyDescriptor(object owner, string propertyName, string displayName)
            : this(owner, propertyName, displayName, null, null, null, null)
        {
        }

        public BoundPropertyDescriptor(object owner, string propertyName, string displayName, string category, string description)
            : this(owner, propertyName, displayName, category, description, null, null)
        {
        }

        public BoundPropertyDescriptor(object owner, string propertyName, string displayName, string category, string description, object editor)
            : this(owner, propertyName, displayName, category, description, editor, null)
        {
        }

        public BoundPropertyDescriptor(object owner, string propertyName, string displayName, string category, string description, object editor, TypeConverter converter)
            : base(propertyName, MakeAttributes(category, description))
        {
            m_owner = owner;
            Type type = owner as Type ?? owner.GetType();
            m_property = type.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            if (m_property == null)
            {
                throw new ArgumentException("No property " + propertyName + " on " + type.Name);
            }
            m_displayName = displayName;
            m_editor = editor;
            m_converter = converter;
        }

        private static Attribute[] MakeAttributes(string category, string description)
        {
            List<Attribute> attributes = new List<Attribute>();
            if (category != null)
            {
                attributes.Add(new CategoryAttribute(category));
            }
            if (description != null)
            {
                attributes.Add(new DescriptionAttribute(description));
            }
            return attributes.ToArray();
        }

        private object Target
        {
            get { return m_owner is Type ? null : m_owner; }
        }

        public override string DisplayName
        {
            get { return m_displayName ?? Name; }
        }

        public override Type ComponentType
        {
            get { return m_property.DeclaringType; }
        }

        public override bool IsReadOnly
        {
            get { return !m_property.CanWrite; }
        }

        public override Type PropertyType
        {
            get { return m_property.PropertyType; }
        }

        public override TypeConverter Converter
        {
            get { return m_converter ?? base.Converter; }
        }

        public override object GetEditor(Type editorBaseType)
        {
            return m_editor != null && editorBaseType.IsInstanceOfType(m_editor) ? m_editor : base.GetEditor(editorBaseType);
        }

        /// <summary>The component is ignored: the value is always the bound object's.</summary>
        public override object GetValue(object component)
        {
            return m_property.GetValue(Target, null);
        }

        public override void SetValue(object component, object value)
        {
            m_property.SetValue(Target, value, null);
            OnValueChanged(component, EventArgs.Empty);
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }
    }
}

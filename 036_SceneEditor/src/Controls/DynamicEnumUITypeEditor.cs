/*
 * Enum editor whose choices are fetched from the edited DOM object each time the editor opens.
 * Initialize stores the first parameter as an attribute name. EditValue asks the object's
 * IDynamicallyEnumerable for that attribute's values and redefines the enum before the base editor
 * runs.
 */
using System;
using System.ComponentModel;

using Pridaren.Editors;
using Pridaren.Editors.PropertyEditing;
using Pridaren.Dom;

using Belravel.Atf;

namespace SceneEditor.Controls
{
    public class DynamicEnumUITypeEditor : EnumUITypeEditor, IAnnotatedParams
    {
        private string m_attribute;

        #region IAnnotatedParams Members

        public void Initialize(string[] parameters)
        {
            if (parameters.Length > 0)
            {
                m_attribute = parameters[0];
            }
        }

        #endregion

        #region Implementation of UITypeEditor

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The edited instance must be a DomObject, or this cast throws.
            DomObject domObject = (DomObject)context.Instance;
            string[] enumValues = null;
            if (domObject.CanCreateInterface<IDynamicallyEnumerable>())
            {
                IDynamicallyEnumerable dynamicEnum = domObject.CreateInterface<IDynamicallyEnumerable>();
                enumValues = dynamicEnum.GetAttributeEnum(m_attribute);
            }
            // An object without IDynamicallyEnumerable leads to DefineEnum being called with null.
            DefineEnum(enumValues);
            return base.EditValue(context, provider, value);
        }

        #endregion
    }
}

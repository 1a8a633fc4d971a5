using System;
using System.ComponentModel;

namespace Home.Editors.PropertyGridUtils
{
    /// <summary>
    /// This class localises a PropertyDescriptor.
    /// </summary>
    class LocalisingPropertyDesc : PropertyDescriptor
    {
        /// <summary>
        /// The wrapped descriptor. Every member except the three display strings reads or writes
        /// through it, so this wrapper holds no value of its own.
        /// </summary>
        private PropertyDescriptor _basePropDesc;
        /// <summary>
        /// Supplies the category, description and display name text. It is asked on every read, so
        /// nothing is cached here.
        /// </summary>
        private IPropertyDescriptionLocaliser _localiser;

        /// <summary>
        /// Take a PropertyDescriptor that has been generated from the src class. This wraps
        /// the original class, and localises all properties passed to it.
        /// </summary>
        /// <param name="srcProp">The base descriptor the will be localised.</param>
        public LocalisingPropertyDesc( PropertyDescriptor srcProp, IPropertyDescriptionLocaliser localiser )
            : base(srcProp)
        {
            _basePropDesc = srcProp;
            _localiser = localiser;
        }

        #region Localised Properties
        /// <summary>
        /// The localised category.
        /// </summary>
        public override String Category
        {
            get
            {
                // The base category text is used as a lookup token. For example, "TST_STR1"
                // becomes "Animal" when the localiser knows it. The result is passed on unchanged,
                // including null for an unknown token.
                return _localiser.Localise( _basePropDesc.Category );
            }
        }

        /// <summary>
        /// The localised description.
        /// </summary>
        public override String Description
        {
            get
            {
                // As with Category, the attribute text is a token, not display text.
                return _localiser.Localise( _basePropDesc.Description );
            }
        }

        /// <summary>
        /// The localised display name.
        /// </summary>
        public override String DisplayName
        {
            get
            {
                // Without a DisplayName attribute the base returns the property name, so the
                // property name itself becomes the token.
                return _localiser.Localise( _basePropDesc.DisplayName );
            }
        }
        #endregion Localised Properties

        /// <summary>
        /// Always delegated to the base property descriptor, as no string
        /// types are overridden.
        /// </summary>
        public override bool CanResetValue( object component )
        {
            return _basePropDesc.CanResetValue( component );
        }

        /// <summary>
        /// Always delegated to the base property descriptor, as no string
        /// types are overridden.
        /// </summary>
        public override Type ComponentType
        {
            get
            {
                return _basePropDesc.ComponentType;
            }
        }

        /// <summary>
        /// Always delegated to the base property descriptor, as no string
        /// types are overridden.
        /// </summary>
        public override object GetValue( object component )
        {
            return _basePropDesc.GetValue( component );
        }

        /// <summary>
        /// Always delegated to the base property descriptor, as no string
        /// types are overridden.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return _basePropDesc.IsReadOnly;
            }
        }

        /// <summary>
        /// Always delegated to the base property descriptor, as no string
        /// types are overridden.
        /// </summary>
        public override Type PropertyType
        {
            get
            {
                return _basePropDesc.PropertyType;
            }
        }

        /// <summary>
        /// Always delegated to the base property descriptor, as no string
        /// types are overridden.
        /// </summary>
        public override void ResetValue( object component )
        {
            _basePropDesc.ResetValue( component );
        }

        /// <summary>
        /// Always delegated to the base property descriptor, as no string
        /// types are overridden.
        /// </summary>
        public override void SetValue( object component, object value )
        {
            _basePropDesc.SetValue( component, value );
        }

        /// <summary>
        /// Always delegated to the base property descriptor, as no string
        /// types are overridden.
        /// </summary>
        public override bool ShouldSerializeValue( object component )
        {
            return _basePropDesc.ShouldSerializeValue( component );
        }

    }
}

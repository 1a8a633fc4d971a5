/*
 * Exposes one entry of an IDictionary as a property named after the key's ToString. Reads and
 * writes go straight to the dictionary and ignore the component argument.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace Home.Editors
{
	/// <summary>
	/// One dictionary entry as a property of DictionaryPropertyGridAdapter (moved here from Home.ObjectEditor).
	/// </summary>
	public partial class DictionaryPropertyDescriptor : PropertyDescriptor 
	{
		public object Key
		{
			get { return _key; }
		}

		public override object GetEditor(Type editorBaseType)
		{
			return base.GetEditor(editorBaseType);
		}

		public override Type PropertyType
		{
			get
			{
				// The type comes from the value currently stored, so it can change when the value
				// is replaced, and a null value makes GetType throw.
				return m_dictionary[_key].GetType();
			}
		}

		public override void SetValue(object component, object value)
		{
			m_dictionary[_key]=value;
		}

		public override object GetValue(object component)
		{
			return m_dictionary[_key];
		}
        public override bool IsReadOnly
        {
            get { return _readOnly; }
        }


		public override Type ComponentType
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Reset is never offered, which is why ResetValue does nothing.
		/// </summary>
		public override bool CanResetValue(object component)
		{
			return false;
		}

		public override void ResetValue(object component)
		{
		}

		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}
		protected IDictionary m_dictionary;
        private object _key;
        private bool _readOnly;

		/// <summary>
		/// This two-argument form leaves the property writable.
		/// </summary>
		public DictionaryPropertyDescriptor(IDictionary d, object key) : base(key.ToString(), null)
		{
			this.m_dictionary = d;
			this._key = key;
			this._readOnly = false;
		}

        public DictionaryPropertyDescriptor(IDictionary d, object key, bool readOnly)
            : base(key.ToString(), null)
        {
            this.m_dictionary = d;
            this._key = key;
            this._readOnly = readOnly;

        }
	}
}

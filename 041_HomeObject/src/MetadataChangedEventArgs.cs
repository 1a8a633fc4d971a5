/*
 * Carries the details of one metadata change to event handlers: the entry name plus a value, a
 * value with a language, a value with one attribute name and value pair, or, for a removal,
 * nothing but the name. Each constructor fills only its own fields and leaves the rest null.
 */
using System;

namespace Home.Object
{
	public class MetadataChangedEventArgs : EventArgs
	{
		private string m_name;
		private string m_value;
		private string m_lang;
		private string m_attributeName;
		private string m_attributeValue;
		private bool m_bRemoved;
		
		/// <summary>
		/// Only this name-only constructor sets Removed to true; every other constructor leaves it
		/// false.
		/// </summary>
		public MetadataChangedEventArgs(string name)
		{
			m_name = name;
			m_bRemoved = true;
		}
			
		public MetadataChangedEventArgs(string name, string value)
		{
			m_name = name;
			m_value = value;
			m_lang = null;
		}

		public MetadataChangedEventArgs(string name, string value, string lang)
		{
			m_name = name;
			m_value = value;
			m_lang = lang;
		}

		public MetadataChangedEventArgs(string name, string value, string attributeName, string attributeValue)
		{
			m_name = name;
			m_value = value;
			m_attributeName = attributeName;
			m_attributeValue = attributeValue;
		}

		public string Name
		{
			get { return m_name; }
		}
		
		public string Value
		{
			get { return m_value; }
		}
		
		public string Lang
		{
			get { return m_lang; }
		}

		public string AttributeName
		{
			get { return m_attributeName; }
		}
		
		public string AttributeValue
		{
			get { return m_attributeValue; }
		}
		
		public bool Removed
		{
			get { return m_bRemoved; }
		}
	}
}

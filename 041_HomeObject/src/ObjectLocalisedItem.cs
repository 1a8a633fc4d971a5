/*
 * Holds one localisable phrase as a dictionary keyed by language code, with the reserved key "REF"
 * storing its reference string, and reports each change through Changed to a bound ObjectDef.
 * Construction seeds an empty phrase for every supported language, and Bind attaches the handler.
 * Lookups fall back from the requested language to the default language and then to the reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Home.Object
{
	public class LocalisedItemEventArgs : EventArgs
	{
		public LocalisedItemEventArgs(string lang, string oldPhrase, string phrase)
		{
			m_lang = lang;
			m_oldPhrase = oldPhrase;
			m_phrase = phrase;
		}

		public string Lang
		{
			get { return m_lang; }
		}
		
		public string OldPhrase
		{
			get { return m_oldPhrase; }
		}
		
		public string Phrase
		{
			get { return m_phrase; }
		}
		
		private string m_lang;
		private string m_oldPhrase;
		private string m_phrase;
	}
	
	public class ObjectLocalisedItem : IParentable, IObjectClonable, IObjectData
	{
		public delegate void LocalisedItemChangedHandler(object sender, LocalisedItemEventArgs e);
		
		internal ObjectLocalisedItem(string refString, IObjectDef parent)
		{
			m_data = new Dictionary<string, string>();
			
			m_data["REF"] = refString;
			m_parent = parent;
			
			foreach(string lang in SupportedLanguages)
			{
				m_data[lang] = "";
			}
		}
		
		internal void Bind(ObjectDef o)
		{
			Changed += o.LocalisedItemChanged;
		}
		
		/// <summary>
		/// Adding a language not yet present reports an old phrase of "". "REF" is refused, so the
		/// reference changes only through SetReference.
		/// </summary>
		public void SetLocalisedPhrase(string lang, string phrase)
		{
			if (lang == "REF")
			{
				throw new InvalidOperationException("Use SetReference() to set the reference");
			}
			else if (m_data.ContainsKey(lang))
			{
				string old = m_data[lang];
				m_data[lang] = phrase;
				OnChanged(lang, old, phrase);
			}
			else
			{
				m_data.Add(lang, phrase);
				OnChanged(lang, "", phrase);
			}			
		}
		
		/// <summary>
		/// Falls back in this order: the requested language, then m_defaultLang, then the
		/// reference. Because every supported language starts as "", a known language returns ""
		/// rather than falling back.
		/// </summary>
		public string GetLocalisedPhrase(string lang)
		{
			if (m_data.ContainsKey(lang))
			{
				return m_data[lang];
			}
			else if (m_data.ContainsKey(m_defaultLang))
			{
				return m_data[m_defaultLang]; 
			} 

			return m_data["REF"];
		}
		
		/// <summary>
		/// A blank new reference is rejected and returns false. When the old reference is not
		/// blank, the recursive call re-sends it, so listeners see the old value restored. The
		/// event fires before m_data is updated.
		/// </summary>
		public bool SetReference(string oldReference, string newReference)
		{
			if (newReference.Trim() == "")
			{
				if (!string.IsNullOrWhiteSpace(oldReference))
				{
					SetReference(oldReference, oldReference);
				}
				return false;
			}
			OnChanged("REF", oldReference, newReference);
			m_data["REF"] = newReference;
			return true;
		}
		
		public bool HasLanguage(string lang)
		{
			return m_data.ContainsKey(lang);
		}
		
		public string Reference
		{
			get { return m_data["REF"]; }
		}
		
		public Dictionary<string, string> Phrases
		{
			get { return m_data; }
		}
		
		public static string[] SupportedLanguages
		{
			get { return ObjectManager.SupportedLanguages; }
		}
		public event LocalisedItemChangedHandler Changed;
			
		public void OnChanged(string lang, string oldPhrase, string phrase)
		{
			if (Changed != null) Changed(this, new LocalisedItemEventArgs(lang, oldPhrase, phrase));
		}
		
		[Browsable(false)]
		public IParentable Parent
		{
			get { return (IParentable)m_parent; }
		}
		
		#region IObjectData Members

		public object ParentObject
		{
			get{ return m_parent; }
			// The value is cast to ObjectDef, so any other non-null type throws
			// InvalidCastException.
			set{ m_parent = (ObjectDef)value; }
		}
		#endregion
		
		#region IObjectClonable Members

		/// <summary>
		/// The dictionary is copied, so the clone's phrases change independently. Event handlers
		/// are not carried over, so the clone needs its own Bind.
		/// </summary>
		public IParentable Clone(IObjectDef parent)
		{
			ObjectLocalisedItem li = new ObjectLocalisedItem(m_data["REF"], parent);
			li.m_data = new Dictionary<string, string>(m_data);
			return li;
		}
		#endregion

		private IObjectDef m_parent;

        private string m_defaultLang = "en-GB";
		private Dictionary<string, string> m_data;
	}
}

/*
 * Base for plugin option sets stored in packageroptions.xml, a path relative to the working
 * directory, as SETTING elements under a SETTINGS root, each keyed by a config attribute matched
 * to an owner name ignoring case. Subclasses supply reading, writing, defaults, comparison,
 * combining and copying. Load walks the owners in list order and layers each one over the
 * previous, and Save writes the current state into every owner's element.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace Home.Editors
{
	public abstract class PackagePluginOptions
	{
		#region Protected Members
		protected PackagePluginOptions(string owner)
		{
			m_owners.Clear();
			m_owners.Add(owner);
		}

		/// <summary>
		/// Keeps the caller's list itself, so later changes to that list show through Owners.
		/// </summary>
		protected PackagePluginOptions(List<string> owners)
		{
			m_owners = owners;
		}
		#endregion

		#region Public Properties
		public List<string> Owners
		{
			get
			{
				return m_owners;
			}
		}
		#endregion

		#region Public Functions
		public abstract PackagePluginOptions Copy();
		/// <summary>
		/// For owners A then B: A's settings load and a copy is taken, then B's settings load over
		/// them, and if the result compares unequal to the copy, CombinePluginOptions is called
		/// with that copy.
		/// </summary>
		public void Load()
		{
			PackagePluginOptions ownerRef = null;
			foreach (string owner in this.Owners)
			{
				this.Load(owner);

				// Check to see if this this more specific and append
				if (ownerRef != null)
				{
					if (ComparePluginOptions(ownerRef) == false)
					{
						CombinePluginOptions(ownerRef);
					}
				}
				ownerRef = this.Copy();
			}
		}

		public void Save()
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			
			if (File.Exists(m_packagerOptionsFileName))
			{
				document.Load(m_packagerOptionsFileName);
			}
			else
			{
				XmlElement rootElement = document.CreateElement("SETTINGS");
				document.AppendChild(rootElement);
			}

			// Load any configuration options
			XmlNodeList settingsNode = document.DocumentElement.GetElementsByTagName("SETTING");
			
			foreach (string owner in this.Owners)
			{
				XmlNode saveNode = null;
				foreach (XmlNode node in settingsNode)
				{
					if (node.Attributes["config"] != null && node.Attributes["config"].Value.ToLower() == owner.ToLower())
					{
						saveNode = node;
						break;
					}
				}

				if (saveNode == null)
				{
					saveNode = document.CreateElement("SETTING");
					document.DocumentElement.AppendChild(saveNode);
					Home.Core.XmlUtils.UpdateOrCreateAttribute(document, saveNode, "config", owner);
				}
				// The same current state is written under every owner's element, and an element
				// with its config attribute is created when no match exists.
				this.SavePackagerOptions(document, saveNode);
			}

			try
			{
				document.Save(m_packagerOptionsFileName);
			}
			catch (Exception e)
			{
				throw new Exception(String.Format("Could not save {0}: {1}", m_packagerOptionsFileName, e.Message));
			}
		}
		#endregion

		#region Private Members

		protected abstract void LoadPackagerOptions(XmlNode node);
		protected abstract void SavePackagerOptions(XmlDocument doc, XmlNode nodeToUpdate);

		private void Load(string itemPath)
		{
			XmlDocument document = new XmlDocument();
			// A missing file leaves the current state untouched; SetToDefaultOptions runs only
			// when the file exists but holds no SETTING for this owner.
			if (File.Exists(m_packagerOptionsFileName) == false)
			{
				return;
			}

			using (XmlReader reader = XmlReader.Create(m_packagerOptionsFileName))
			{
				document.Load(reader);
			}

			// Load any configuration options
			XmlNodeList settingsNode = document.DocumentElement.GetElementsByTagName("SETTING");
			bool foundSetting = false;
			foreach (XmlNode node in settingsNode)
			{
				if (node.Attributes["config"] != null && node.Attributes["config"].Value.ToLower() == itemPath.ToLower())
				{
					this.LoadPackagerOptions(node);
					foundSetting = true;
					break;
				}
			}
			if (foundSetting == false)
			{
				SetToDefaultOptions();
			}
		}
		
		protected abstract void SetToDefaultOptions();

		protected abstract bool ComparePluginOptions(PackagePluginOptions pluginOptions);
		protected abstract void CombinePluginOptions(PackagePluginOptions pluginOptions);

		private List<string> m_owners = new List<string>();
		static private string m_packagerOptionsFileName = "packageroptions.xml";
		#endregion
	}
}

using System;
using System.IO;
using System.Xml;

using Home.Core;

namespace HDKGUIDGenerator
{
	public class UIDManager
	{
		public string BuildPath
		{
			set
			{
                m_uidPath = Path.Combine(value, "ClientUID.xml");
			}
		}

		public string UIDPath
		{
			get{return m_uidPath;}
		}

		private string m_uidPath;
		private string m_existingUid;

		public bool ThereIsExistingUID(){return File.Exists(UIDPath);}

		public string ExistingUID
		{
			get
			{
				// A missing file reads as an empty string and an unreadable one as null; null is
				// not cached, so the next read retries.
				if(ThereIsExistingUID())
				{
					if(m_existingUid==null)
					{
						// Now parse the XML file for the right value.
						XmlDocument doc = new XmlDocument();
						try
						{
							doc.Load(UIDPath);
						}
						catch(SystemException)
						{
							return null;
						}
					
						XmlNode node = doc.SelectSingleNode("ClientUID");
						m_existingUid = doc.InnerText;
					}

					return m_existingUid;
				}
				return "";
			}
			set
			{
				// Verify that value is a valid guid
				Guid guid = new Guid(value);
				if(m_existingUid!=guid.ToString())
				{
					XmlDocument doc = new XmlDocument();
					XmlNode node = doc.CreateElement("ClientUID");
					node.InnerText = guid.ToString().ToUpper();

					// Now save the document and update the UID so we don't have to regen it
					doc.AppendChild(node);
					doc.Save(UIDPath);

					// Cached in lowercase, while the file holds uppercase.
					m_existingUid = guid.ToString();
				}
			}
		}

		public bool GenerateNewGuid()
		{
			try
			{
				// Any failure while writing the file is reported as false rather than thrown.
				ExistingUID = Guid.NewGuid().ToString().ToUpper();
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}

// Stand-in for the ActiveRecord XML configuration source (Castle.ActiveRecord.Framework.Config).
// Reads
//   <activerecord>
//     <config [type="Full.Type.Name"]>
//       <add key="dialect" value="..." />
//     </config>
//   </activerecord>
// A <config> with no type is the section of ActiveRecordBase, the default one. Each <add> becomes a
// child whose Name is the key and whose Value is the value. Written from this project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Castle.Core.Configuration;

namespace Castle.ActiveRecord.Framework.Config
{
	public class XmlConfigurationSource : IConfigurationSource
	{
		private readonly Dictionary<Type, IConfiguration> m_sections = new Dictionary<Type, IConfiguration>();
		private readonly Dictionary<string, IConfiguration> m_namedSections = new Dictionary<string, IConfiguration>();

		public XmlConfigurationSource(Stream stream)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(stream);

			foreach (XmlElement configNode in doc.DocumentElement.SelectNodes("config"))
			{
				MutableConfiguration section = new MutableConfiguration("config");
				foreach (XmlElement addNode in configNode.SelectNodes("add"))
				{
					section.Children.Add(new MutableConfiguration(addNode.GetAttribute("key"), addNode.GetAttribute("value")));
				}

				string typeName = configNode.GetAttribute("type");
				if (string.IsNullOrEmpty(typeName))
				{
					m_sections[typeof(ActiveRecordBase)] = section;
				}
				else
				{
					m_namedSections[typeName] = section;
				}
			}
		}

		public IConfiguration GetConfiguration(Type type)
		{
			IConfiguration section;
			if (m_sections.TryGetValue(type, out section))
			{
				return section;
			}
			if (m_namedSections.TryGetValue(type.FullName, out section))
			{
				return section;
			}
			return null;
		}

		/// <summary>
		/// Replaces the type's section with the given settings.
		/// </summary>
		public void Add(Type type, IDictionary<string, string> properties)
		{
			MutableConfiguration section = new MutableConfiguration("config");
			foreach (KeyValuePair<string, string> property in properties)
			{
				section.Children.Add(new MutableConfiguration(property.Key, property.Value));
			}
			m_sections[type] = section;
		}
	}
}

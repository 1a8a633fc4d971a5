/*
 * Runs every configured plugin against one input path, gathers one PluginResult per plugin into a
 * PluginResultsSet, and can write the whole set to an XML log. A static table of categories is
 * filled once by the static constructor and shared by all instances. PluginMessage and
 * PluginResult turn category enums into category objects through GetCategory. Before
 * ProcessPlugins does any work, an input path and a configuration must be set, through the
 * constructor or the properties. When logging is enabled, LogFile must be set as well.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Home.Plugin
{
	public class PluginFramework
	{
		#region Enums

		/// <summary>
		/// Every category needs a defined CategoryType. For custom plugins there are
		/// a few default categories which are not expected to be changed. You may extend
		/// this enum to specify more.
		/// Callers in 051 spell kScene as Scene: an alias with the same value, so it
		/// maps to the same registered "Scene" category.
		/// </summary>
		public enum CategoryType
		{
			kNoCategory,
			kInternal,
			kTextures,
			kGeometry,
			kAudio,
			kObject,
			kScene,
			kPackager,
			Scene = kScene
		}

		#endregion

		#region Properties

		public string InputPath
		{
			get { return m_inputPath; }
			set { m_inputPath = value; }
		}

		public string LogFile
		{
			get { return m_logFile; }
			set { m_logFile = value; }
		}

		public bool EnableLogging
		{
			get { return m_enableLogging; }
			set { m_enableLogging = value; }
		}

		public PluginConfiguration Configuration
		{
			get { return m_config; }
			set { m_config = value; }
		}

		#endregion

		#region Fields

		private string m_inputPath;
		private string m_logFile;
		private bool m_enableLogging;
		private PluginConfiguration m_config;

		/// <summary>
		/// Shared by all instances. An enum value with no registered entry, such as
		/// (CategoryType)99, makes GetCategory throw KeyNotFoundException.
		/// </summary>
		private static Dictionary<CategoryType, PluginCategory> m_categories;

		#endregion

		/// <summary>
		/// A static constructor runs before any static member or instance is first used, so the
		/// category table is never null when it is read.
		/// </summary>
		static PluginFramework()
		{
			RegisterDefaultCategories();
		}

		public PluginFramework()
        {
            
        }

		public PluginFramework(string inputPath, PluginConfiguration config)
		{
			m_inputPath = inputPath;
			m_config = config;
		}

		/// <summary>
		/// Process this framework's input with the configured plugins.
		/// </summary>
		/// <returns>A PluginResultsSet object that contains all the information regarding the plugin process.</returns>
		public PluginResultsSet ProcessPlugins()
		{
			PluginResultsSet results = new PluginResultsSet();
			// With no configuration or an empty input path, no plugin runs and an empty set is
			// returned, which is still logged if logging is on.
			if (m_config != null && !string.IsNullOrEmpty(m_inputPath))
			{
				foreach (PluginConfigItem configItem in m_config.PluginItems)
				{
					try
					{
						// Every plugin gets the same input path but its own resource root and
						// component list from its config item.
						PluginResult result = configItem.Plugin.Run(m_inputPath, configItem.ResourceRoot, configItem.Components);

						// Warnings are relabelled kError and moved into Errors. For example, 2
						// errors and 3 warnings become 5 errors and 0 warnings, while fatals and
						// messages stay as they are.
						if (configItem.WarningsAreErrors)
						{
							foreach (PluginMessage warning in result.Warnings)
							{
								warning.Level = PluginResult.PluginLevel.kError;
							}
							result.Errors.AddRange(result.Warnings);
							result.Warnings.Clear();
						}

						results.Add(result);
					}
					catch (Exception e)
					{
						// A throwing plugin does not stop the loop. Whatever it produced is lost,
						// and it is replaced by a result holding one fatal message in the "None"
						// category that carries the exception text and stack trace.
						PluginResult result = new PluginResult();
						result.Fatal(string.Format("Plugin {0} threw an exception {1}: {2}", configItem.Plugin.Name, e.Message, e.StackTrace));
						results.Add(result);
					}
				}
			}
			// Logging runs once, after all plugins, so a single file covers the whole run.
			if (m_enableLogging)
			{
				LogResults(results);
			}
			return results;
		}

		/// <summary>
		/// Registers one category per distinct enum value. Scene shares its value with kScene, so
		/// registering it separately would make Dictionary.Add throw ArgumentException.
		/// </summary>
		private static void RegisterDefaultCategories()
		{
			m_categories = new Dictionary<CategoryType, PluginCategory>();

			RegisterCategory(new PluginCategory(CategoryType.kNoCategory, "None"));
			RegisterCategory(new PluginCategory(CategoryType.kInternal, "Internal"));
			RegisterCategory(new PluginCategory(CategoryType.kTextures, "Textures"));
			RegisterCategory(new PluginCategory(CategoryType.kGeometry, "Geometry"));
			RegisterCategory(new PluginCategory(CategoryType.kAudio, "Audio"));
			RegisterCategory(new PluginCategory(CategoryType.kObject, "Object"));
			RegisterCategory(new PluginCategory(CategoryType.kScene, "Scene"));
			RegisterCategory(new PluginCategory(CategoryType.kPackager, "Packager"));
		}

		private static void RegisterCategory(PluginCategory cat)
		{
			m_categories.Add(cat.Type, cat);
		}

		/// <summary>
		/// Throws KeyNotFoundException for any value without a registered entry.
		/// </summary>
		public static PluginCategory GetCategory(CategoryType type)
		{
			return m_categories[type];
		}

		private void LogResults(PluginResultsSet resultSet)
		{
			// The check comes before any XML is built, so a missing log file name leaves no
			// partial output.
			if (string.IsNullOrEmpty(m_logFile))
			{
				throw new FileNotFoundException("You have to specify a log file if you want to log validation results");
			}

			XmlDocument doc = new XmlDocument();
			XmlNode docNode = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
			doc.AppendChild(docNode);

			// An XML document may have only one root element, so every entry is appended under
			// this one.
			XmlElement resultsEmt = doc.CreateElement("validations");
			doc.AppendChild(resultsEmt);

			// Within each result, entries are written by falling severity: fatals, errors,
			// warnings, then messages. Each entry carries its category name as an attribute and
			// its text as content, for example <error category="Textures">text</error>.
			foreach (PluginResult result in resultSet.Results)
			{
				foreach (PluginMessage msg in result.Fatals)
				{
					XmlElement fatalEmt = doc.CreateElement("fatal");
					XmlAttribute categoryAttr = doc.CreateAttribute("category");
					categoryAttr.Value = msg.Category.Name;
					fatalEmt.Attributes.Append(categoryAttr);
					fatalEmt.InnerText = msg.Message;
					resultsEmt.AppendChild(fatalEmt);
				}

				foreach (PluginMessage msg in result.Errors)
				{
					XmlElement errorEmt = doc.CreateElement("error");
					XmlAttribute categoryAttr = doc.CreateAttribute("category");
					categoryAttr.Value = msg.Category.Name;
					errorEmt.Attributes.Append(categoryAttr);
					errorEmt.InnerText = msg.Message;
					resultsEmt.AppendChild(errorEmt);
				}

				foreach (PluginMessage msg in result.Warnings)
				{
					XmlElement warningEmt = doc.CreateElement("warning");
					XmlAttribute categoryAttr = doc.CreateAttribute("category");
					categoryAttr.Value = msg.Category.Name;
					warningEmt.Attributes.Append(categoryAttr);
					warningEmt.InnerText = msg.Message;
					resultsEmt.AppendChild(warningEmt);
				}

				foreach (PluginMessage msg in result.Messages)
				{
					XmlElement messageEmt = doc.CreateElement("message");
					XmlAttribute categoryAttr = doc.CreateAttribute("category");
					categoryAttr.Value = msg.Category.Name;
					messageEmt.Attributes.Append(categoryAttr);
					messageEmt.InnerText = msg.Message;
					resultsEmt.AppendChild(messageEmt);
				}
			}

			// Creates the file or overwrites an existing one at that path.
			doc.Save(m_logFile);
		}
	}
}

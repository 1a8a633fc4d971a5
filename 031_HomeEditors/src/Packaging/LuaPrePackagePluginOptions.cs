/*
 * Holds two Lua packaging flags for one or several owners and plugs them into the
 * PackagePluginOptions base. Both constructors start with both flags on. LoadPackagerOptions and
 * SavePackagerOptions move the flags to and from XML attributes as the strings "true" and "false".
 * Copy, ComparePluginOptions and CombinePluginOptions let the base duplicate, compare and merge
 * option sets. When owners are merged, a flag stays on only if every owner has it on.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace Home.Editors
{
	/// <summary>
	/// The Lua pre-package options of one or more objects or scenes: whether scripts are compiled
	/// and whether debug information is stripped, kept per owner in the packager options file.
	/// </summary>
	public class LuaPrePackagePluginOptions : PackagePluginOptions
	{
		#region Constructors
		public LuaPrePackagePluginOptions(string owner)
			: base(owner)
		{
			// Both flags start on; LoadPackagerOptions overwrites them from XML when it is called.
			SetToDefaultOptions();
		}

		public LuaPrePackagePluginOptions(List<string> owners)
			: base(owners)
		{
			SetToDefaultOptions();
		}
		#endregion

		#region Public Properties
		[Description("Compile the Lua scripts when packaging")]
		public bool CompileLuaScripts
		{
			get { return m_compileLuaScripts; }
			set { m_compileLuaScripts = value; }
		}

		[Description("Strip debug information from the compiled Lua scripts")]
		public bool StripDebugInfo
		{
			get { return m_stripDebugInfo; }
			set { m_stripDebugInfo = value; }
		}
		#endregion

		#region PackagePluginOptions
		public override PackagePluginOptions Copy()
		{
			// The copy is given a new list holding the same owners, not this object's Owners
			// collection. The flags are then set directly, replacing the defaults its constructor
			// set.
			LuaPrePackagePluginOptions copy = new LuaPrePackagePluginOptions(new List<string>(Owners));
			copy.m_compileLuaScripts = m_compileLuaScripts;
			copy.m_stripDebugInfo = m_stripDebugInfo;
			return copy;
		}

		protected override void LoadPackagerOptions(XmlNode node)
		{
			XmlElement element = node as XmlElement;
			// Only the exact text "true" turns a flag on. A missing attribute reads as an empty
			// string and turns the flag off, even though the default is on. Other spellings such
			// as "True" or "1" also turn it off.
			m_compileLuaScripts = element.GetAttribute(kCompile) == "true";
			m_stripDebugInfo = element.GetAttribute(kStrip) == "true";
		}

		protected override void SavePackagerOptions(XmlDocument doc, XmlNode nodeToUpdate)
		{
			// The values are written in lowercase, so LoadPackagerOptions reads them back
			// unchanged.
			Home.Core.XmlUtils.UpdateOrCreateAttribute(doc, nodeToUpdate, kCompile, m_compileLuaScripts ? "true" : "false");
			Home.Core.XmlUtils.UpdateOrCreateAttribute(doc, nodeToUpdate, kStrip, m_stripDebugInfo ? "true" : "false");
		}

		protected override void SetToDefaultOptions()
		{
			m_compileLuaScripts = true;
			m_stripDebugInfo = true;
		}

		protected override bool ComparePluginOptions(PackagePluginOptions pluginOptions)
		{
			LuaPrePackagePluginOptions other = pluginOptions as LuaPrePackagePluginOptions;
			// An object of another options type gives null here, and the comparison is false.
			return other != null && other.m_compileLuaScripts == m_compileLuaScripts && other.m_stripDebugInfo == m_stripDebugInfo;
		}

		/// <summary>
		/// Owners that disagree: an option stays on only when every owner has it on.
		/// </summary>
		protected override void CombinePluginOptions(PackagePluginOptions pluginOptions)
		{
			LuaPrePackagePluginOptions other = pluginOptions as LuaPrePackagePluginOptions;
			// Example: owner A has compile on and strip off, owner B has both on; the combined
			// result is compile on, strip off.
			m_compileLuaScripts = m_compileLuaScripts && other.m_compileLuaScripts;
			m_stripDebugInfo = m_stripDebugInfo && other.m_stripDebugInfo;
		}
		#endregion

		private const string kCompile = "compileLua";
		private const string kStrip = "stripDebugInfo";
		private bool m_compileLuaScripts;
		private bool m_stripDebugInfo;
	}
}

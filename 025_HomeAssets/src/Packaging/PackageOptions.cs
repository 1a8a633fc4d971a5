/*
 * Holds the settings for one packaging run as plain properties with no validation or side effects.
 * The constructor sets the defaults: no temp or zip output directory, not validated, archive and
 * temp directory both deleted, no intermediate files, not verbose, and an empty contents map.
 */
using System.Collections.Generic;

namespace Home.Assets.Packaging
{
	public class PackageOptions
	{
		public PackageOptions( PackageFormat format )
		{
			TempDirectory = null;
			Format = format;
			ZipOutputDirectory = null;
			Validated = false;
			DeleteArchive = true;
			DeleteTempDirectory = true;
			m_contents = new Dictionary<string, string>();
			IncludeIntermediateFiles = false;
			Verbose = false;
		}
		public string TempDirectory
		{
			get
			{
				return m_tempDirectory;
			}
			set
			{
				m_tempDirectory = value;
			}
		}

		public string ZipOutputDirectory
		{
			get
			{
				return m_zipOutputDirectory;
			}
			set
			{
				m_zipOutputDirectory = value;
			}
		}

		public PackageFormat Format
		{
			get
			{
				return m_format;
			}
			set
			{
				m_format = value;
			}
		}

		/// <summary>
		/// Only the getter is exposed, so callers fill the same dictionary instance the constructor
		/// created rather than replacing it.
		/// </summary>
		public Dictionary<string, string> Contents
		{
			get
			{
				return m_contents;
			}
		}

		public bool IncludeIntermediateFiles
		{
			get
			{
				return m_includeIntermediateFiles;
			}
			set
			{
				m_includeIntermediateFiles = value;
			}
		}

		public bool Verbose
		{
			get
			{
				return m_verbose;
			}
			set
			{
				m_verbose = value;
			}
		}

		public bool Validated
		{
			get
			{
				return m_validated;
			}
			set
			{
				m_validated = value;
			}
		}

		public bool DeleteArchive
		{
			get
			{
				return m_deleteArchive;
			}
			set
			{
				m_deleteArchive = value;
			}
		}

		public bool DeleteTempDirectory
		{
			get
			{
				return m_deleteTempDirectory;
			}
			set
			{
				m_deleteTempDirectory = value;
			}
		}

		/// <summary>
		/// Not set in the constructor, so it starts false, as StripDebugInfo does;
		/// ExcludedScriptsFromRecompile likewise starts null.
		/// </summary>
		public bool CompileLuaScripts
		{
			get
			{
				return m_compileLuaScripts;
			}
			set
			{
				m_compileLuaScripts = value;
			}
		}

		public bool StripDebugInfo {
			get {
				return m_stripDebugInfo;
			}
			set {
				m_stripDebugInfo = value;
			}
		}

		public string[] ExcludedScriptsFromRecompile
		{
			get
			{
				return m_excludedScriptsFromRecompile;
			}
			set
			{
				m_excludedScriptsFromRecompile = value;
			}
		}

		/// <summary>
		/// Gets or sets whether to packag lua source code in the BAR file for
		/// use with debugging
		/// </summary>
		public bool AddLuaSourceToBar {
			get {
				return m_addLuaSourceToBar;
			}
			set {
				m_addLuaSourceToBar = value;
			}
		}

		/// <summary>
		/// The explicit values kScene = 0 and kObject = 1 keep the numbers fixed if members are
		/// reordered.
		/// </summary>
		public enum PackageFormat
		{
			kScene=0,
			kObject=1
		}

		private string m_tempDirectory;
		private string m_zipOutputDirectory;
		private PackageFormat m_format;
		private bool m_includeIntermediateFiles;
		private bool m_verbose;
		private bool m_validated;
		private bool m_deleteArchive;
		private bool m_deleteTempDirectory;
		private bool m_compileLuaScripts;
		private string[] m_excludedScriptsFromRecompile;
		private bool m_stripDebugInfo;
		/// <summary>
		/// This is the only default given by an initializer: Lua source goes into the BAR unless a
		/// caller clears it.
		/// </summary>
		private bool m_addLuaSourceToBar = true;

		private Dictionary<string, string> m_contents;
	}
}

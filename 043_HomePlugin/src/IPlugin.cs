using System.Collections.Generic;

namespace Home.Plugin
{
	public interface IPlugin
	{
		/// <summary>
		/// Called once per configured item with the framework's input path and that item's resource
		/// root and components; must return a result object, since the framework reads its lists
		/// straight away.
		/// </summary>
		PluginResult Run(string inputPath, string resourceRoot, List<object> components);

		/// <summary>
		/// This is the plugin's name. It will displayed in the Home.Plugin manager
		/// </summary>
		string Name { get; }

		/// <summary>
		/// This description will shown in the Home.Plugin manager
		/// </summary>
		string Description { get; }

	    List<object> ComponentKeys { get; }

	    List<PluginComponent> Components { get; }
	}
}

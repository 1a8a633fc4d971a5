/*
 * Delegate signature for a notice that a message was selected.
 */
namespace Home.Plugin.Controls
{
	public delegate void PluginMessageSelectedHandler(PluginMessage message);
}

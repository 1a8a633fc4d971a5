/*
 * Delegate signature for a notice that a message filter was toggled.
 */
namespace Home.Plugin.Controls
{
	public delegate void PluginMessageFilterChangedHandler(bool enabled);
}

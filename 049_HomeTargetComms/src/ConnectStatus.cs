/*
 * Connection states for a target; PS3Target casts the API's status value straight to this enum, so
 * the member order matters.
 */
namespace Home.TargetComms
{
	public enum ConnectStatus
	{
		Connected,
		Connecting,
		NotConnected,
		InUse,
		Unavailable
	}
}

/*
 * Event handler shape carrying the Target, the EventType, a Result code and raw bytes.
 */
namespace Tmapi
{
    public delegate void HandleEventCallbackDelegate(Target target, EventType eventType, Result snr, byte[] data);
}

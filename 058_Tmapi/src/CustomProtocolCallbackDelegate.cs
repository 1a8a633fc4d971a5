/*
 * Handler shape taking a Target and its custom protocol data as a byte array.
 */
namespace Tmapi
{
    public delegate void CustomProtocolCallbackDelegate(Target target, byte[] data);
}

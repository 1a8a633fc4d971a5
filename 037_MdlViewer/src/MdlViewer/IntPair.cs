/*
 * A plain value type holding two unsigned integers in public fields.
 */
namespace MdlViewer
{
    public struct IntPair
    {
        public uint i0;
        public uint i1;
    }
}

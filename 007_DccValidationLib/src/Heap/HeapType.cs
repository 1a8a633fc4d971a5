namespace DccValidationLib.Heap
{
    /// <summary>
    /// Memory heaps that content is budgeted against; each is validated separately.
    /// </summary>
    /// <remarks>
    /// 036 spells the heaps Main, Host and VRam: aliases of MAIN, HOST and VRAM.
    /// </remarks>
    public enum HeapType
    {
        MAIN = 0,
        HOST = 1,
        VRAM = 2,

        Main = MAIN,
        Host = HOST,
        VRam = VRAM,
    }
}

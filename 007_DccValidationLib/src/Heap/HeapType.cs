namespace DccValidationLib.Heap
{
    /// <summary>
    /// Memory heaps that content is budgeted against; each is validated separately.
    /// </summary>
    public enum HeapType
    {
        MAIN = 0,
        HOST = 1,
        VRAM = 2,
    }
}

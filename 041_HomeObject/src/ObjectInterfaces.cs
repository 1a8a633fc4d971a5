using System;
using Home.Object.Templates;

namespace Home.Object
{
    /// <summary>
    /// Interface for parentable items - ie anything that has a parent accessor
    /// </summary>
    public interface IParentable
    {
        /// <summary>
        /// Null at the top of a hierarchy; the parent-walking utilities stop there.
        /// </summary>
        IParentable Parent { get; }
        object ParentObject { get; }
    }

    /// <summary>
    /// Interface for any named child - used to find the name of an item
    /// </summary>
    public interface INamedChild
    {
        string Name { get; }
    }

    /// <summary>
    /// Enumeration of each type of memory location
    /// </summary>
    public enum MemoryLocation
    {
        MAIN = 0,
        HOST = 1,
        VRAM = 2,
        PPU = 3,
        NET = 4
    };

    /// <summary>
    /// Interface for classes that implement the cloning interface
    /// </summary>
    public interface IObjectClonable
    {
        /// <summary>
        /// The clone is attached to the given object, not to the source's owner.
        /// </summary>
        IParentable Clone(IObjectDef parent);
    }

    /// <summary>
    /// Interface for classes that can be converted to and from ODC data
    /// </summary>
    internal interface IOdc
    {
        Odc ConvertTo();
        void ConvertFrom(Odc odc);
    }
}

namespace Home.Object.Dom.Types
{
    /// <summary>
    /// Interface for component data types
    /// </summary>
    public interface IComponentDataType
    {
        object GetData(IParentable parent);
        object PrepareData(object data);
    }
}

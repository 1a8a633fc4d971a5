using System;

namespace Home.Object
{
    /// <summary>
    /// Interface for the data items of an object (components, bags, lists, resources,
    /// metadata and localised items) that know the object they belong to
    /// </summary>
    public interface IObjectData
    {
        object ParentObject { get; }
    }
}

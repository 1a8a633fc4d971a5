// Stand-in for the outside Pridaren framework: the DOM editor interfaces that adapters implement (names, visibility, locking, assets, layers, prototypes, prefabs, listing). Written from this project's callers.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Pridaren.Dom
{
    /// <summary>
    /// An adapter with children in the editor's hierarchy.
    /// </summary>
    public interface IHierarchical
    {
        IEnumerable<DomObject> GetChildren();
        bool CanAddChild(DomObject child);
        void AddChild(DomObject child);
    }
}

namespace Pridaren.Dom.Editors
{
    public interface INameable
    {
        string Name { get; set; }
    }

    public interface IVisible
    {
        bool Visible { get; set; }
    }

    public interface ILockable : IDomObjectInterface
    {
        bool IsLocked { get; set; }
        DomMetaAttribute LockedAttribute { get; }
    }

    public interface IExportable
    {
        bool IsExported { get; set; }
    }

    /// <summary>
    /// An adapter the editor can make instances of.
    /// </summary>
    public interface IInstantiable : IDomObjectInterface
    {
    }

    /// <summary>
    /// A file the document uses.
    /// </summary>
    public interface IAsset : IDomObjectInterface
    {
        string Name { get; set; }
        Uri SourceUri { get; set; }
        string Source { get; }
        string ContentType { get; }
    }

    public interface IAssetFolder : IDomObjectInterface
    {
        string Name { get; set; }
        IList<IAsset> Assets { get; }
    }

    public interface ILayer : IDomObjectInterface
    {
        string Name { get; set; }
        bool Visible { get; set; }
        IList<ILayer> Layers { get; }
        IList<IDomObjectReference> References { get; }
    }

    public interface IPrototypeFolder : IDomObjectInterface
    {
    }

    public interface IPrototypeCategory : IDomObjectInterface
    {
    }

    public interface IPrefab : IDomObjectInterface
    {
        string Name { get; set; }
        IList<IPrefab> Children { get; }
    }

    public interface IPrefabFolder : IDomObjectInterface, IHierarchical
    {
    }

    public interface IPrefabInstance : IDomObjectInterface
    {
    }

    public interface IPrefabOverride : IDomObjectInterface
    {
    }

    /// <summary>
    /// A folder of instances and of further folders.
    /// </summary>
    public interface IInstanceFolder : IDomObjectInterface
    {
        IList<IInstantiable> Instances { get; }
        IList<IInstanceFolder> Folders { get; }
    }

    public interface IInstanceFolderRef : IDomObjectInterface
    {
    }

    public interface ISlotHandler
    {
    }

    public interface IReferenceOwner
    {
    }

    /// <summary>
    /// An adapter shown in the tree listers.
    /// </summary>
    public interface ITreeListable
    {
    }

    /// <summary>
    /// Makes thumbnails for files of some kinds.
    /// </summary>
    public interface IThumbnailResolver
    {
        bool CanResolve(IAsset asset);
        Image Resolve(IAsset asset);
    }
}

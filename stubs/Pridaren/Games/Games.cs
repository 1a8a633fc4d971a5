// Stand-in for the outside Pridaren framework: the game editor interfaces (game, game objects, folders, layers, locators, grid, bookmarks, documents), plain as their callers use them. Written from this project's callers.
using System;
using System.Collections.Generic;
using Pridaren.Dom;

namespace Pridaren.Games.Editors
{
    /// <summary>
    /// The namespaces of the game schema.
    /// </summary>
    public static class XmlNamespace
    {
        public const string Gap = "gap";
    }

    public interface IGame : IDomObjectInterface
    {
        IGrid GridObject { get; }

        /// <summary>
        /// The game's top folder of the kind T (game objects, assets, ...).
        /// </summary>
        T GetFolder<T>() where T : class, IDomObjectInterface;
    }

    public interface IGameObject : IDomObjectInterface
    {
        string Name { get; set; }
    }

    public interface IGameObjectFolder : Pridaren.Dom.Editors.IInstanceFolder
    {
        string Name { get; set; }
        bool Visible { get; set; }
        IList<IGameObject> GameObjects { get; }
        IList<IGameObjectFolder> GameObjectFolders { get; }
    }

    public interface IGameObjectGroup : IDomObjectInterface
    {
        IList<IGameObject> GameObjects { get; }
    }

    public interface IGameDocument : Pridaren.Dom.Editors.IDomDocument
    {
        IGame Game { get; }
        Belravel.Atf.Selection<Belravel.Atf.Path<DomObject>> Selection { get; }
        Pridaren.Editors.Commands.LogicalCommandRecorder<Belravel.Atf.Path<DomObject>> Recorder { get; }
    }

    public interface IGrid : IDomObjectInterface
    {
    }

    public interface ILocator : IDomObjectInterface
    {
    }

    public interface IBookmark : IDomObjectInterface
    {
        string Name { get; set; }
    }
}

namespace Pridaren.Games.Viewers
{
    /// <summary>
    /// A node of the scene graph with a transform from its local space to its parent's.
    /// </summary>
    public interface IRenderableNode
    {
        bool Visible { get; set; }
        Belravel.Atf.VectorMath.Matrix4F Transform { get; set; }
        Belravel.Atf.Rendering.TransformationTypes TransformationType { get; set; }
        Belravel.Atf.VectorMath.Vec3F Translation { get; set; }
        Belravel.Atf.VectorMath.Vec3F Scale { get; set; }
    }

    /// <summary>
    /// A node with a bounding box, bound to the DOM objects it depends on.
    /// </summary>
    public interface IBoundable
    {
        bool Visible { get; set; }
        Belravel.Atf.VectorMath.Box BoundingBox { get; set; }
        Belravel.Atf.VectorMath.Box CalculateBoundingBox();
        void BindBoundingBox(IList<DomObject> constraints);
        void UnbindBoundingBox(IList<DomObject> constraints);
        void BindInputDataSet(IList<DomObject> constraints);
    }
}

namespace Pridaren.Collections
{
    /// <summary>
    /// The one instance of T, made on first use.
    /// </summary>
    public static class Singleton<T> where T : new()
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new T();
                }
                return s_instance;
            }
        }
    }
}

namespace SceneEditor
{    
    using System.Collections.Generic;
    using Belravel.Atf.Rendering;
    using Belravel.Atf.VectorMath;
    using Pridaren.Dom;
    using Pridaren.Dom.Rendering;
    using Pridaren.Games.Editors;
    using Pridaren.Games.Viewers;

    /// <summary>
    /// Renderable object for this plug-in</summary>
    internal class RenderLuaGame : RenderObject, IBoundable, Pridaren.Dom.Editors.IVisible
    {
        #region coniditionaly render
        /// <summary>
        /// Evaluate if it is valid to create the interface from the domObject passed in</summary>
        /// <param name="domObject">Dom object to evaluate</param>
        /// <returns>True if the requested interface can be create with the given dom
        /// object, false if it cannot</returns>
        protected override bool CanAttach(DomObject domObject)
        {
            // The LuaGame interface is created here as part of attachment.
            m_game = domObject.CreateInterface<LuaGame>();
            m_boundable = this.As<IGameObject>() as IBoundable;

            return base.CanAttach(domObject);
        }

        public override bool Init(SceneNode node)
        {
            m_parentNode = node;
            m_repository = (DomRepository)node.DomObject.Collection.Repository;
            // Every Lua game uses the same default proxy path, so all of them share one cached
            // node.
            string proxyLocation = LuaGame.GetDefaultProxyPath();
            m_uri = new System.Uri(proxyLocation);
            SetupGeometry();
            return base.Init(node);

        }

        /// <summary>
        /// Renders the game proxy if its geometry is set</summary>
        /// <param name="graphPath">Graph traversal path to this node</param>
        /// <param name="renderState">Render state</param>
        /// <param name="renderAction">Render action</param>
        /// <param name="camera">Camera</param>
        protected unsafe override void Render(
            SceneNode[] graphPath,
            RenderState renderState,
            IRenderAction renderAction,
            Camera camera)
        {
            if (m_uri == null)
                return;

            base.Render(graphPath, renderState, renderAction, camera);
        }

        private void SetupGeometry()
        {
            SceneNode node = null;
            m_proxyGeometries.TryGetValue(m_uri, out node);
            // A cached node whose collection has been unloaded is discarded, and the cache is
            // cleared.
            if (node != null && node.DomObject.Collection.Repository == null)
            {
                node.ClearSubGraph();
                node = null;
                m_proxyGeometries.Clear();
            }
            if (node == null)
            {
                DomCollection collection = null;
                if (m_repository[m_uri] == null)
                {
                    collection = m_repository.ReadCollection(m_uri);
                    if (collection != null)
                    {
                        m_repository.Add(collection);
                    }

                }
                else
                    collection = m_repository[m_uri];

                if (collection != null)
                {
                    // This adds the collection again after the read branch above has already added
                    // it.
                    m_repository.Add(collection);
                    SceneGraphBuilder sceneGraphBuilder = new SceneGraphBuilder();
                    node = sceneGraphBuilder.Build(collection.RootDomObject, m_parentNode);
                }

                m_proxyGeometries[m_uri] = node;
                m_node = node;
                // The bounding box is recomputed only when the proxy node changes or is
                // re-attached.
                BoundingBox = CalculateBoundingBox();
            }
            else
            {
                if (!m_parentNode.Children.Contains(node))
                {
                    m_parentNode.Children.Add(node);
                    m_node = node;
                    BoundingBox = CalculateBoundingBox();
                }
            }

        }

        /// <summary>
        /// Gets and sets the URI</summary>
        public System.Uri AtgiUri
        {
            get
            {
                return m_uri;
            }

            set
            {
                if (m_uri != null && m_uri.Equals(value))
                    return;
                SceneNode proxy;

                // Any proxy cached for the current URI is detached before the change.
                m_proxyGeometries.TryGetValue(m_uri, out proxy);

                if (proxy != null)
                {
                    m_parentNode.Children.Remove(proxy);
                }
                m_node = null;
                m_uri = value;
                SetupGeometry();

            }
        }
    
        #endregion
        #region Public members
        private LuaGame m_game;
        private SceneNode m_parentNode;
        private SceneNode m_node;
        private System.Uri m_uri;
        private DomRepository m_repository;
        static private Dictionary<System.Uri, SceneNode> m_proxyGeometries = new Dictionary<System.Uri, SceneNode>();
        private IBoundable m_boundable;
        #endregion
        #region IBoundable Members

        /// <summary>
        /// Bind the bounding box to be evaluated for this game</summary>
        /// <param name="constraint">List of dom objects to bind to boundable object</param>
        public void BindBoundingBox(System.Collections.Generic.IList<DomObject> constraint)
        {
            m_boundable.BindBoundingBox(constraint);
        }

        /// <summary>
        /// Bind the input data set</summary>
        /// <param name="constraint">List of dom objects to bind to boundable object</param>
        public void BindInputDataSet(System.Collections.Generic.IList<DomObject> constraint)
        {
            m_boundable.BindInputDataSet(constraint);
        }

        /// <summary>
        /// Gets and sets the bounding box associated with this object or its dependent objects</summary>
        public Box BoundingBox
        {
            get
            {
                return m_boundable.BoundingBox;
            }
            set
            {
                m_boundable.BoundingBox = value;
            }
        }

        /// <summary>
        /// Calculates the bounding box</summary>
        /// <returns>Bounding Box</returns>
        public Box CalculateBoundingBox()
        {
            var bbox = new Box();
            if (m_node != null)
            {
                var boundables = new List<IBoundable>();
                if (m_node.DomObject != null)
                {
                    FindBoundables(m_node.DomObject, boundables);
                }
                foreach (IBoundable boundable in boundables)
                {
                    // Uses each boundable's stored box rather than recomputing it, unlike
                    // RenderModel.
                    bbox.Extend(boundable.BoundingBox);
                }
            }
            bbox.Transform(As<IRenderableNode>().Transform);
            return bbox;
        }

        private void FindBoundables(DomObject obj, IList<IBoundable> boundables)
        {
            if (obj.CanCreateInterface<IBoundable>())
            {
                boundables.Add(obj.CreateInterface<IBoundable>());
            }
            else
            {
                IHierarchical h = obj.CreateInterface<IHierarchical>();
                if (h != null)
                {
                    var children = h.GetChildren();
                    foreach (DomObject child in children)
                    {
                        FindBoundables(child, boundables);
                    }
                }
            }
        }

        /// <summary>
        /// Unbind the bounding box to be evaluated for this game</summary>
        /// <param name="constraint">List of dom objects to bind to boundable object</param>
        public void UnbindBoundingBox(System.Collections.Generic.IList<DomObject> constraint)
        {
            m_boundable.UnbindBoundingBox(constraint);
        }


        #endregion

        #region IVisible Members

        public bool Visible
        {
            get
            {
                // Reports false until a proxy node exists.
                return m_node != null && m_node.IsVisibile;
            }
            set
            {
                if (m_node != null)
                    m_node.IsVisibile = value;
            }
        }
        #endregion
    }
}

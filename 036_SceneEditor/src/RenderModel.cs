/*
 * Renders a model that is referenced by a URI, as a proxy scene subgraph loaded from that file and
 * placed under this object's scene node. Init turns the model's ModelAtgi path into a URI.
 * SetUpGeometry then loads or reuses the DOM collection, builds the subgraph and caches it per URI
 * in a static dictionary shared by all instances; changing AtgiUri detaches the old proxy and
 * repeats the setup. Traverse queues shaded and wireframe passes, and Render draws only once a URI
 * is set. The bounding box is the union of the boxes of boundable objects found in the proxy,
 * moved into world space by this node's transform.
 */
namespace SceneEditor
{
    using System.Collections.Generic;
    using System.Linq;
    using Belravel.Atf.Rendering;
    using Belravel.Atf.VectorMath;
    using Pridaren.Dom;
    using Pridaren.Dom.Rendering;
    using Pridaren.Games.Editors;
    using Pridaren.Games.Viewers;

    /// <summary>
    /// Renderable object for this plug-in</summary>
    internal class RenderModel : RenderObject, IBoundable, Pridaren.Dom.Editors.IVisible
    {
        #region IRenderable Members

        /// <summary>
        /// Evaluate if it is valid to create the interface from the domObject passed in</summary>
        /// <param name="domObject">Dom object to evaluate</param>
        /// <returns>True if the requested interface can be create with the given dom
        /// object, false if it cannot</returns>
        protected override bool CanAttach(DomObject domObject)
        {
            // Both the model and the boundable must be obtained here, before Init and the
            // bounding-box members use them.
            this.m_model = domObject.CreateInterface<IRenderableModel>();
            this.m_boundable = this.As<IGameObject>() as IBoundable;

            var renderableNode = this.As<IRenderableNode>();

            renderableNode.TransformationType &= ~Belravel.Atf.Rendering.TransformationTypes.Scale; // Remove scale transformation because models are unit scale anyway

            return base.CanAttach(domObject);
        }

        public override bool Init(SceneNode node)
        {
            m_parentNode = node;
            // SetUpGeometry needs this repository to find or load the model's collection.
            m_repository = (DomRepository)node.DomObject.Collection.Repository;

            // Without a ModelAtgi path no URI is set, so Render draws nothing until AtgiUri is
            // assigned.
            if (m_model.ModelAtgi != null)
            {
                m_uri = new System.Uri(m_model.ModelAtgi);
                SetUpGeometry();
            }

            return base.Init(node);
        }

        /// <summary>
        /// Traverse the node</summary>
        /// <param name="graphPath">Graph traversal path to this node</param>
        /// <param name="renderAction">Render action</param>
        /// <param name="camera">Camera</param>
        /// <param name="traverseList">Traverse list</param>
        /// <returns>Traverse state</returns>
        public override TraverseState Traverse(
            Stack<SceneNode> graphPath,
            IRenderAction renderAction,
            Camera camera,
            ICollection<TraverseNode> traverseList)
        {
            // Each pass gets a new RenderState made from the incoming one. With Smooth | Wireframe
            // | Textured, the shaded node keeps Smooth | Textured and the wireframe node keeps
            // only Wireframe.
            RenderState renderState = renderAction.RenderState;
            bool shaded = (renderState.RenderMode & RenderMode.Smooth) != 0;
            bool wireFrame = (renderState.RenderMode & RenderMode.Wireframe) != 0;
            bool shadedAndWireframe = (renderState.RenderMode & RenderMode.Smooth) != 0 && (renderState.RenderMode & RenderMode.Wireframe) != 0;
            bool wireFrameOnly = (renderState.RenderMode & RenderMode.Smooth) == 0 && (renderState.RenderMode & RenderMode.Wireframe) != 0;

            // shaded drawing pass
            if (shaded)
            {
                RenderState shadedDrawState = new RenderState(renderState);

                // Material colors
                shadedDrawState.RenderMode &= ~(RenderMode.Wireframe | RenderMode.SolidColor | RenderMode.Alpha);
                if ((renderState.RenderMode & RenderMode.Lit) == 0)
                    shadedDrawState.RenderMode &= ~RenderMode.Lit;
                shadedDrawState.SolidColor = m_solidColor;

                TraverseNode traverseNode = new TraverseNode(renderAction.RenderObject, renderAction.TopMatrix, graphPath, shadedDrawState);
                // Reading BoundingBox here calculates and stores the box when the stored one is
                // empty.
                traverseNode.WorldSpaceBoundingBox = BoundingBox;

                traverseList.Add(traverseNode);
            }

            // wireframe or Blended drawing pass
            if (wireFrame || shadedAndWireframe || wireFrameOnly)
            {
                RenderState wireframeDrawState = new RenderState(renderState);
                wireframeDrawState.RenderMode &= ~(RenderMode.Smooth | RenderMode.SolidColor | RenderMode.Lit | RenderMode.Textured | RenderMode.WireframeColor); // Remove lighting and texturing.
                if (!wireFrame)
                {
                    wireframeDrawState.RenderMode |= RenderMode.Alpha | RenderMode.Wireframe;
                    wireframeDrawState.WireframeColor = m_wireframeColor;
                }

                TraverseNode traverseNode = new TraverseNode(renderAction.RenderObject, renderAction.TopMatrix, graphPath, wireframeDrawState);
                traverseNode.WorldSpaceBoundingBox = BoundingBox;
                traverseList.Add(traverseNode);               
            }
            return renderAction.TraverseState;
        }

        /// <summary>
        /// Renders the model if its geometry is set</summary>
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
            // No URI means no proxy geometry was set up, so nothing is drawn.
            if (m_uri == null)
                return;

            base.Render(graphPath, renderState, renderAction, camera);
        }
        #endregion
        #region Public members
        private Vec4F m_wireframeColor = new Vec4F(1, 1, 1, 1);
        private Vec4F m_solidColor = new Vec4F(1, 1, 1, 0.5f);
        private IRenderableModel m_model;
        private SceneNode m_parentNode;
        private SceneNode m_node;
        private System.Uri m_uri;
        private DomRepository m_repository;
        /// <summary>
        /// Static, so every RenderModel shares one proxy node per URI; the reset in SetUpGeometry
        /// empties the entries for all instances at once.
        /// </summary>
        static private Dictionary<System.Uri, SceneNode> m_proxyGeometries = new Dictionary<System.Uri, SceneNode>();
        private IBoundable m_boundable;
        #endregion
        #region IVisible Members
        public bool Visible
        {
            get
            {
                // False while no proxy node exists.
                return m_node != null && m_node.IsVisibile;
            }
            set
            {
                // Has no effect while no proxy node exists.
                if (m_node != null)
                    m_node.IsVisibile = value;
            }
        }
        #endregion

        #region Public Members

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
                // Setting the URI it already holds returns at once, so the proxy is not rebuilt.
                if (m_uri != null && m_uri.Equals(value))
                    return;

                // The proxy cached for the old URI is detached from this parent but stays in the
                // cache for later reuse.
                if (m_uri != null)
                {
                    SceneNode proxy;
                    m_proxyGeometries.TryGetValue(m_uri, out proxy);

                    if (proxy != null)
                    {
                        m_parentNode.Children.Remove(proxy);
                    }
                }
                // Clears m_node so that SetUpGeometry sets it from the new URI. If the new value
                // is null, SetUpGeometry returns early and the model stays without geometry.
                m_node = null;
                m_uri = value;
                SetUpGeometry();
            }
        }
        #endregion
        
        #region Private Methods
        private void SetUpGeometry()
        {
            if (m_uri == null)
                return;

            // A cached node whose collection no longer has a repository is stale. Its subgraph is
            // cleared and the whole cache is emptied, so the node is rebuilt below.
            SceneNode node = null;
            m_proxyGeometries.TryGetValue(m_uri, out node);
            if (node != null && node.DomObject.Collection.Repository == null)
            {
                node.ClearSubGraph();
                node = null;
                m_proxyGeometries.Clear();
            }
            if (node == null)
            {
                DomCollection collection = null;
                // Reuses a collection already in the repository, or else reads it from the URI and
                // adds it. If reading yields null, no node is built and null is cached, so the
                // next setup tries again.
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
                    SceneGraphBuilder sceneGraphBuilder = new SceneGraphBuilder();
                    // Builds the proxy subgraph from the collection's root, passing this object's
                    // scene node as the parent.
                    node = sceneGraphBuilder.Build(collection.RootDomObject, m_parentNode);
                }

                m_proxyGeometries[m_uri] = node;
                m_node = node;
            }
            else
            {
                // A cached proxy is reused by adding it under this parent when it is not already a
                // child.
                if (!m_parentNode.Children.Contains(node))
                {
                    m_parentNode.Children.Add(node);
                    m_node = node;
                }
            }

            // Recomputes and stores the box after every setup that has a URI, so the bounds follow
            // the new proxy.
            BoundingBox = CalculateBoundingBox();
        }

        #endregion


        #region IBoundable Members

        /// <summary>
        /// Bind the bounding box to be evaluated for this game</summary>
        /// <param name="constraint">List of dom objects to bind to boundable object</param>
        public void BindBoundingBox(System.Collections.Generic.IList<DomObject> constraint)
        {
            // Bind, Unbind and BindInputDataSet pass their list to the boundable unchanged.
            m_boundable.BindBoundingBox(constraint);
        }

        public void BindInputDataSet(IList<DomObject> constraint)
        {
            m_boundable.BindInputDataSet(constraint);
        }

        /// <summary>
        /// Gets and sets the bounding box associated with this object or its dependent objects</summary>
        public Box BoundingBox
        {
            get
            {
                // An empty stored box is calculated and stored on first read, and later reads
                // return the stored value.
                if (m_boundable.BoundingBox.IsEmpty)
                {
                    m_boundable.BoundingBox = CalculateBoundingBox();
                }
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
            // Starts empty; with no proxy node, the empty box is still transformed and returned.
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
                    // Each boundable's box is recalculated rather than read from its stored value.
                    bbox.Extend(boundable.CalculateBoundingBox());
                }
            }
            bbox.Transform(As<IRenderableNode>().Transform);
            return bbox;
        }

        /// <summary>
        /// Depth-first search: a boundable object is collected and its children are not visited,
        /// while other objects are searched through IHierarchical. For a root that is not boundable
        /// and has two boundable children, both children are collected.
        /// </summary>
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
    }
}

/*
 * Renders an embedded object by loading the collection its URI names through the DOM repository.
 * It builds a scene subgraph from that collection's root under the parent node and caches the
 * subgraph by URI in a static dictionary shared by every instance. CanAttach caches interfaces,
 * Init records the parent and repository and sets up the first geometry, and the AtgiUri setter
 * swaps geometry later. Traverse queues a translucent solid pass and a wireframe pass, each
 * carrying the bounding box. That box is built from the IBoundable objects found in the proxy's
 * DOM tree, transformed by this node's Transform, and stored in the game object's IBoundable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belravel.Atf.Rendering;
using Belravel.Atf.VectorMath;
using Pridaren.Dom;
using Pridaren.Dom.Rendering;

namespace SceneEditor
{
    /// <summary>
    /// Class that renders an EmbeddedObject
    /// </summary>
    class RenderEmbeddedObject : RenderObject, Pridaren.Games.Viewers.IBoundable, Pridaren.Dom.Editors.IVisible
    {
        #region CanAttach override

        protected override bool CanAttach(DomObject domObject)
        {
            // m_boundable is the game object's own IBoundable; the IBoundable members below
            // forward to it, so the bounding box is stored there rather than here.
            m_embeddedObject = domObject.CreateInterface<EmbeddedObject>();

            m_boundable = As<Pridaren.Games.Editors.IGameObject>() as Pridaren.Games.Viewers.IBoundable;

            var node = As<Pridaren.Games.Viewers.IRenderableNode>();

            // IMPORTANT: This object should be always translatable, otherwise its transform will
            //  be overwritten when AttributeProcessor does its work. This isn't fantastic requirement,
            //  however I don't know the quick way to solve this problem right now.
            node.TransformationType &= ~TransformationTypes.Transform;

            return base.CanAttach(domObject);
        }
        #endregion

        #region Init override & other overrides & helper methods

        public override bool Init(SceneNode node)
        {
            // Parent and repository must be set before SetUpGeometry, which attaches the proxy
            // under m_parentNode and loads collections through m_repository.
            m_parentNode = node;

            m_repository = node.DomObject.Collection.Repository;

            if (m_embeddedObject.ModelAtgi != null)
            {
                // The single-argument Uri constructor throws UriFormatException for a relative or
                // malformed string.
                m_uri = new Uri(m_embeddedObject.ModelAtgi);
                SetUpGeometry();
            }


            return base.Init(node);
        }

        public override TraverseState Traverse(System.Collections.Generic.Stack<SceneNode> graphPath, IRenderAction renderAction, Belravel.Atf.Rendering.Camera camera, ICollection<TraverseNode> traverseList)
        {
            RenderState state = renderAction.RenderState;

            // For example, Solid|WireFrame makes renderSolid, renderWire and doubleRender true,
            // which queues one solid node and one wireframe node; WireFrame alone queues only the
            // wireframe node.
            bool renderSolid = ((state.RenderMode & Belravel.Atf.Rendering.RenderMode.Solid) != 0);
            bool renderWire = ((state.RenderMode & Belravel.Atf.Rendering.RenderMode.WireFrame) != 0);
            bool doubleRender = ((state.RenderMode & Belravel.Atf.Rendering.RenderMode.Solid) != 0) && ((state.RenderMode & Belravel.Atf.Rendering.RenderMode.WireFrame) != 0);
            bool renderWireOnly = ((state.RenderMode & Belravel.Atf.Rendering.RenderMode.Solid) == 0) && ((state.RenderMode & Belravel.Atf.Rendering.RenderMode.WireFrame) != 0);

            if (renderSolid)
            {
                // Each pass works on its own copy of the state, so the flags stripped here do not
                // change the shared render state or the other pass.
                RenderState solidState = new RenderState(state);
                solidState.RenderMode &= ~(Belravel.Atf.Rendering.RenderMode.WireFrame |
                                           RenderMode.Smooth |
                                           RenderMode.Wireframe_Overlay);

                if ((state.RenderMode & RenderMode.FlatShaded) == 0)
                {
                    solidState.RenderMode &= ~RenderMode.FlatShaded;
                } // remove flat shading unless it's currently flat shaded
                // The solid pass uses m_solidColor, which is white at half alpha.
                solidState.SolidColor = m_solidColor;

                var solidTraverseNode = new TraverseNode(renderAction.RenderObject,
                                                         renderAction.TopMatrix,
                                                         graphPath,
                                                         solidState);

                // Reading BoundingBox computes and stores the box on first use if it is still
                // empty.
                solidTraverseNode.WorldSpaceBoundingBox = BoundingBox;

                traverseList.Add(solidTraverseNode);
            }

            if (renderWire || doubleRender || renderWireOnly)
            {
                // The wireframe copy drops the solid, shading, texture and selection flags and
                // keeps WireFrame from the incoming state.
                RenderState wireframeState = new RenderState(state);
                wireframeState.RenderMode &= ~(RenderMode.Solid |
                                               RenderMode.Smooth |
                                               RenderMode.FlatShaded |
                                               RenderMode.Textured |
                                               RenderMode.Selected);

                if (renderWire == false)
                {
                    wireframeState.RenderMode |= RenderMode.WireFrame | RenderMode.Wireframe_Overlay;

                    wireframeState.WireframeColor = m_wireframeColor;
                }

                var wireTraverseNode = new TraverseNode(renderAction.RenderObject,
                                                        renderAction.TopMatrix,
                                                        graphPath,
                                                        wireframeState);

                wireTraverseNode.WorldSpaceBoundingBox = BoundingBox;

                traverseList.Add(wireTraverseNode);
            }

            // The action's current traverse state is returned unchanged.
            return renderAction.TraverseState;
        }

        protected override void Render(SceneNode[] graphPath, RenderState renderState, IRenderAction renderAction, Belravel.Atf.Rendering.Camera camera)
        {
            // With no URI no geometry was set up, so nothing is drawn, base rendering included.
            if (m_uri == null)
            {
                return;
            }

            base.Render(graphPath, renderState, renderAction, camera);
        }

        public Uri AtgiUri
        {
            get { return m_uri; }
            set
            {
                // Assigning the URI already in use is a no-op, so the geometry is not rebuilt.
                if (m_uri != null && m_uri.Equals(value))
                {
                    return;
                }


                // remove old ATGI's specific graph
                if (m_uri != null)
                {
                    SceneNode proxyGeometry;

                    // The old proxy is detached from the parent but stays in the shared cache, so
                    // switching back to that URI can reattach it without reloading.
                    m_proxyGeometries.TryGetValue(m_uri, out proxyGeometry);

                    if (proxyGeometry != null)
                    {
                        m_parentNode.Children.Remove(proxyGeometry);
                    }
                }

                // Clearing m_node makes Visible report false and CalculateBoundingBox skip the old
                // geometry. This holds until SetUpGeometry assigns a new node; assigning null
                // returns from SetUpGeometry early.
                m_node = null;

                m_uri = value;


                SetUpGeometry();
            }
        }

        private void SetUpGeometry()
        {
            if (m_uri == null)
            {
                return;
            }

            SceneNode proxyNode = null;

            m_proxyGeometries.TryGetValue(m_uri, out proxyNode);

            // A cached proxy whose collection no longer belongs to a repository is discarded. Its
            // subgraph is cleared and the whole shared cache is emptied, not just this URI's
            // entry.
            if (proxyNode != null && proxyNode.DomObject.Collection.Repository == null)
            {
                proxyNode.ClearSubGraph();
                proxyNode = null;
                m_proxyGeometries.Clear();

            }

            if (proxyNode == null)
            {
                DomCollection domCollection = null;
                // A collection already in the repository under this URI is reused; a newly read
                // one is added, so later lookups find it instead of reading it again.
                if (m_repository[m_uri] == null)
                {
                    domCollection = m_repository.ReadCollection(m_uri);

                    if (domCollection != null)
                    {
                        m_repository.Add(domCollection);
                    }
                }
                else
                {
                    domCollection = m_repository[m_uri];
                }

                if (domCollection != null)
                {
                    SceneGraphBuilder sceneGraphBuilder = new SceneGraphBuilder();

                    proxyNode = sceneGraphBuilder.Build(domCollection.RootDomObject, m_parentNode);
                }

                // If reading failed, null is cached and m_node becomes null; because a null entry
                // sends the next call back into this branch, that call tries to read again.
                m_proxyGeometries[m_uri] = proxyNode;

                m_node = proxyNode;
            }
            else
            {
                // A cached proxy is added only if it is not already a child of the parent, and
                // m_node is assigned only in that case.
                if (!m_parentNode.Children.Contains(proxyNode))
                {
                    m_parentNode.Children.Add(proxyNode);

                    m_node = proxyNode;
                }
            }

            // The box is recomputed after every setup so that it reflects the new m_node.
            BoundingBox = CalculateBoundingBox();
        }

        #endregion

        #region IBoundable implementation

        /// <summary>
        /// Binds a DomObject as a bounding box
        /// </summary>
        /// <param name="constraint">DomObject to bind as a bounding box</param>
        public void BindBoundingBox(IList<DomObject> constraint)
        {
            m_boundable.BindBoundingBox(constraint);
        }

        /// <summary>
        /// Binds an input dataset, which may consist of points, or indexed triangles, or both, to generate a bounding box
        /// </summary>
        /// <param name="constraint">The input dataset to generate a bounding box</param>
        public void BindInputDataSet(IList<DomObject> constraint)
        {
            m_boundable.BindInputDataSet(constraint);
        }

        /// <summary>
        /// Gets or sets the bounding box computed from bound DomObject or input dataset
        /// </summary>
        public Box BoundingBox
        {
            get
            {
                // if it hasn't been calculated yet
                if (m_boundable.BoundingBox.IsEmpty)
                {
                    m_boundable.BoundingBox = this.CalculateBoundingBox();
                }

                return m_boundable.BoundingBox;
            }

            set
            {
                m_boundable.BoundingBox = value;
            }
        }

        /// <summary>
        /// Calculates the bounding box from the bound DomObject(s) or input dataset
        /// </summary>
        /// <returns>Bounding box</returns>
        public Box CalculateBoundingBox()
        {
            // The box starts empty. If m_node is null or no boundables are found, the empty box is
            // still transformed and returned.
            Box boundingBox = new Box();

            if (m_node != null)
            {
                List<Pridaren.Games.Viewers.IBoundable> boundables = new List<Pridaren.Games.Viewers.IBoundable>();

                if (m_node.DomObject != null)
                {
                    // recurse to find all nodes which implement IBoundable
                    FindBoundables(m_node.DomObject, boundables);
                }

                // extend the dom object's bounding box
                foreach (var boundable in boundables)
                {
                    boundingBox.Extend(boundable.CalculateBoundingBox());
                }
            }

            // The child boxes are merged first, and the result is then transformed by this node's
            // Transform.
            boundingBox.Transform(As<Pridaren.Games.Viewers.IRenderableNode>().Transform);

            return boundingBox;
        }

        /// <summary>
        /// Searches depth first. It stops descending at the first object that can create
        /// IBoundable, so boundables nested beneath it are not added separately. An object without
        /// IHierarchical ends its branch.
        /// </summary>
        private void FindBoundables(DomObject obj, IList<Pridaren.Games.Viewers.IBoundable> boundables)
        {
            if (obj.CanCreateInterface<Pridaren.Games.Viewers.IBoundable>())
            {
                boundables.Add(obj.CreateInterface<Pridaren.Games.Viewers.IBoundable>());
            }
            else
            {
                var hierarchicalDob = obj.CreateInterface<Pridaren.Dom.IHierarchical>();
                if (hierarchicalDob != null)
                {
                    var children = hierarchicalDob.GetChildren();
                    foreach (var child in children)
                    {
                        FindBoundables(child, boundables);
                    }
                }
            }
        }

        /// <summary>
        /// Unbinds a DomObject as a bounding box
        /// </summary>
        /// <param name="constraint">DomObject to unbind as a bounding box</param>
        public void UnbindBoundingBox(IList<DomObject> constraint)
        {
            m_boundable.UnbindBoundingBox(constraint);
        }
        #endregion

        #region IVisible implementation
        public bool Visible
        {
            // Reports false while no proxy node is set, and the setter has no effect until one
            // exists.
            get { return m_node != null && m_node.IsVisibile; }
            set
            {
                if (m_node != null)
                {
                    m_node.IsVisibile = value;
                }
            }
        }
        #endregion

        #region Data fields

        /// <summary>
        /// Static, so one cache keyed by URI is shared by every instance; two objects using the
        /// same URI share one proxy node.
        /// </summary>
        private static Dictionary<Uri, SceneNode> m_proxyGeometries = new Dictionary<Uri, SceneNode>();
        private EmbeddedObject m_embeddedObject = null;
        private SceneNode m_parentNode;
        private SceneNode m_node;
        private Uri m_uri;
        private DomRepository m_repository;

        private Pridaren.Games.Viewers.IBoundable m_boundable;

        /// <summary>
        /// The wireframe is opaque white, and the solid pass is white at half alpha.
        /// </summary>
        private Vec4F m_wireframeColor = new Vec4F(1, 1, 1, 1);
        private Vec4F m_solidColor = new Vec4F(1, 1, 1, 0.5f);
        #endregion
    }
}

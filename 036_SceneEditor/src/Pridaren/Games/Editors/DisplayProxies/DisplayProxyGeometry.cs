/*
 * Draws a placeholder shape for a DOM object by loading a geometry file named in the object's type
 * annotation and building a scene graph from it. LoadFrom must run first to resolve the file's
 * URI. InitRenderInternal then loads or reuses the geometry through a cache shared by all
 * instances. The bounding box is gathered from the boundable objects under the loaded root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Belravel.Atf.Rendering;
using Belravel.Atf.Rendering.OpenGL;
using Belravel.Atf.VectorMath;
using Pridaren.Dom;
using Pridaren.Dom.Rendering;
using Pridaren.Games.Viewers;

namespace Pridaren.Games.Editors.DisplayProxies
{
    internal class DisplayProxyGeometry : DisplayProxyShape
    {
        #region DisplayProxyShape members

        protected override bool LoadFrom(DomObject domObject)
        {
            // The geometry annotation holds a path; Path.Combine keeps it unchanged if it is
            // rooted, otherwise places it under the scene editor resources folder.
            string Geometry = ((Pridaren.Dom.Internal.DomAnnotated)domObject.Type).FindAnnotation("pridaren.games.editors.display", "geometry");

            String geometryPath = Path.Combine(SceneEditor.PathUtilities.GetSceneEditorResources(), Geometry);

            if (!Uri.TryCreate(geometryPath, UriKind.Absolute, out m_uri))
                return false;
            
            return true;
        }
        
        protected override bool InitRenderInternal(SceneNode node)
        {
            DomRepository rep = node.DomObject.Collection.Repository;
          
            SceneNode proxyGeometry = null;
            m_proxyGeometries.TryGetValue(m_uri, out proxyGeometry);
            if (proxyGeometry != null)
            {
                // A cached subtree whose collection has lost its repository is discarded; the
                // whole cache is cleared, not just this URI, and the geometry is read again below.
                if (proxyGeometry.DomObject.Collection.Repository == null)
                {
                    proxyGeometry.ClearSubGraph();
                    proxyGeometry = null;
                    m_proxyGeometries.Clear();
                }
            }

            if (proxyGeometry == null)
            {
                var collection = rep.ReadCollection(m_uri);
                if (collection != null)
                {
                    rep.Add(collection);

                    var sceneGraphBuilder = new SceneGraphBuilder();
                    proxyGeometry = sceneGraphBuilder.Build(collection.RootDomObject, node);
                }
                // A failed read stores null, so a later call finds null and tries to read the file
                // again.
                m_proxyGeometries[m_uri] = proxyGeometry;
            }
            else
            {
                // On a cache hit the shared subtree is added under this node, so one loaded file
                // can hang under several proxy nodes.
                node.Children.Add(proxyGeometry);
            }

            m_proxyRootObject = proxyGeometry != null ? proxyGeometry.DomObject : null;

            return true;
        }

        protected override void RenderInternal(IRenderAction action, RenderState state, Util3D.RenderStyle renderStyle)
        {
        }

        public override Box CalculateBoundingBox()
        {
            List<IBoundable> boundables = new List<IBoundable>();
            if (m_proxyRootObject != null)
            {
                FindBoundables(m_proxyRootObject, boundables);
            }
            
            // Combine bounding boxes
            Box boundingBox = new Box();
            // With no boundables, the empty Box is returned unchanged.
            foreach (var boundable in boundables)
            {
                boundingBox.Extend(boundable.BoundingBox);
            }

            return boundingBox;
        }

        /// <summary>
        /// Depth-first: an object that is boundable is taken whole and its children are not
        /// searched; objects that are neither boundable nor hierarchical add nothing.
        /// </summary>
        private void FindBoundables(DomObject obj, IList<IBoundable> boundables)
        {
            // Retrieve bounding objects
            if (obj.CanCreateInterface<IBoundable>())
            {
                boundables.Add(obj.CreateInterface<IBoundable>());
                return;
            }

            IHierarchical hierarchy = obj.CreateInterface<IHierarchical>();

            if (hierarchy != null)
            {
                // Search the children for bounding objects
                var childObjects = hierarchy.GetChildren();
                foreach (DomObject childObj in childObjects)
                {
                    FindBoundables(childObj, boundables);
                }
            }
        }

        #endregion

        /// <summary>
        /// Static, so the cache is shared by every proxy geometry instance.
        /// </summary>
        private static Dictionary<Uri, SceneNode> m_proxyGeometries = new Dictionary<Uri, SceneNode>();
        private Uri m_uri;
        private DomObject m_proxyRootObject;
    }
}

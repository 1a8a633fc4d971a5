/*
 * Prepares a world collection for a build by removing and hiding content. It acts only when the
 * root object's type name contains "atgi:worldType". It first collects every node whose name,
 * ignoring case, is exactly lightvolume, collision or activecollision, and detaches each one from
 * its parent. It then reads the member paths of the "ile_mesh_blockers" and "lighting_blockers"
 * objects and sets Visible to false on each referenced object that supports IVisible.
 */
using Pridaren.Dom;
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using Pridaren.Dom.Editors;
using Home.Core;
using Home.Scene;

namespace SceneEditor
{
    public static class CollectionUtilities
    {
        /// <summary>
        /// Prunes the collection, removing any objects that should not be in the build.
        /// NOTE - When adding a new object to this method, please alert the object's creator to the change.
        /// </summary>
        /// <param name="collection">Collection to prune</param>
        public static void PruneCollection(DomCollection collection)
        {
            string ns = collection.Schema.TargetNamespace;
            DomComplexType customDataAttributeType =
                DomSchemaRegistry.GetComplexType(new System.Xml.XmlQualifiedName("customDataAttributeType", ns));

            if (collection.RootDomObject.Type.ToString().Contains("atgi:worldType"))
            {
                // Search for and destroy all light volume, collision and active collision nodes
                DomXPathNavigator nav = null;
                DomXPathNavigator temp = null;
                nav = collection.RootDomObject.CreateNavigator() as DomXPathNavigator;
                // translate lowercases only the ASCII letters A-Z, so "LightVolume" matches. The
                // whole name must equal the target; a name that only contains it, such as
                // "lightvolume_01", does not match.
                XPathNodeIterator iter = nav.Select("//node[translate(@name, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = 'lightvolume']");
                // Matches are gathered across all three queries first and removed afterwards, so
                // the tree is not changed while XPath is still iterating over it.
                List<DomObject> objectsToDelete = new List<DomObject>();
                while (iter != null)
                {
                    temp = iter.Current as DomXPathNavigator;
                    objectsToDelete.Add(temp.InternalObject);
                    if (!iter.MoveNext())
                    {
                        break;
                    }
                }

                nav = collection.RootDomObject.CreateNavigator() as DomXPathNavigator;
                iter = nav.Select("//node[translate(@name, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = 'collision']");
                while (iter != null)
                {
                    temp = iter.Current as DomXPathNavigator;
                    objectsToDelete.Add(temp.InternalObject);
                    if (!iter.MoveNext())
                    {
                        break;
                    }
                }

                nav = collection.RootDomObject.CreateNavigator() as DomXPathNavigator;
                iter = nav.Select("//node[translate(@name, 'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz') = 'activecollision']");
                while (iter != null)
                {
                    temp = iter.Current as DomXPathNavigator;
                    objectsToDelete.Add(temp.InternalObject);
                    if (!iter.MoveNext())
                    {
                        break;
                    }
                }

                foreach (DomObject domObject in objectsToDelete)
                {
                    // Objects without a parent are skipped, since there is nothing to detach them
                    // from.
                    if (domObject.Parent != null)
                    {
                        domObject.Parent.RemoveChild(domObject);
                    }
                }

                //Switch off objects in mesh blockers and lighting blockers

                //Mesh blockers
                DomObject blockerList = collection.FindId("ile_mesh_blockers");
                if (blockerList != null)
                {
                    IList<DomObject> blockerNodes = blockerList.GetChildren("member");
                    foreach (DomObject blockerNode in blockerNodes)
                    {
                        // Every member needs a "path" attribute. Only the last segment is used as
                        // the id: "|world|props|wall" is trimmed to "world|props|wall", split, and
                        // "wall" is looked up.
                        string blockerPath = blockerNode.GetAttribute("path").ToString();
                        blockerPath = blockerPath.TrimStart('|');
                        String[] parts = blockerPath.Split('|');
                        blockerPath = parts[parts.Length - 1];
                        DomObject blocker = collection.FindId(blockerPath);
                        // Ids that aren't found and objects without IVisible are skipped silently.
                        if (blocker != null && blocker.CanCreateInterface<IVisible>())
                        {
                            blocker.CreateInterface<IVisible>().Visible = false;
                        }
                    }
                }

                //Lighting Blockers
                blockerList = collection.FindId("lighting_blockers");
                // Lighting blockers get exactly the same path-to-id handling and hiding as the
                // mesh blockers.
                if (blockerList != null)
                {
                    IList<DomObject> blockerNodes = blockerList.GetChildren("member");
                    foreach (DomObject blockerNode in blockerNodes)
                    {
                        string blockerPath = blockerNode.GetAttribute("path").ToString();
                        blockerPath = blockerPath.TrimStart('|');
                        String[] parts = blockerPath.Split('|');
                        blockerPath = parts[parts.Length - 1];
                        DomObject blocker = collection.FindId(blockerPath);
                        if (blocker != null && blocker.CanCreateInterface<IVisible>())
                        {
                            blocker.CreateInterface<IVisible>().Visible = false;
                        }
                    }
                }
            }
        }
    }
}

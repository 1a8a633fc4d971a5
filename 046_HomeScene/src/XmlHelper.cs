/*
 * Queries scene XML documents for game objects, their transforms and their assets, finding the
 * game-object namespace for each document through GetGapNameSpace. Each query builds its own
 * namespace manager from that namespace, binds XPath prefixes to it and selects nodes; the
 * type-filtered queries also drop nodes whose export attribute parses as false. The transform
 * readers pick a prefixed or an unprefixed child name depending on whether the root declares the
 * gap prefix, and fall back to identity defaults when that child is absent. Asset lookups return
 * the first match in document order, or an empty string or null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Home.Scene
{
    /// <summary>
    /// Static class which help to manage the XML document.
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// Gets the node by name.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="nodeName">Name of the node.</param>
        /// <returns></returns>
        public static XmlNode GetNodeByName(XmlDocument document, string nodeName)
        {
            // Callers may pass either "gap:foo" or "foo"; the prefix is stripped because the query
            // below supplies its own "g" prefix bound to the resolved namespace, so "gap:foo"
            // becomes "//g:foo".
            string xmlNodeName = nodeName;
            if (xmlNodeName.StartsWith("gap:"))
            {
                xmlNodeName = xmlNodeName.Remove(0, "gap:".Length);
            }

            // A fresh manager is built on every call, registering the g, s and xsi prefixes so
            // that XPath can address namespaced elements and the xsi:type attribute.
            XmlNamespaceManager ns = new XmlNamespaceManager(document.NameTable); 

            var gapNamespace = GetGapNameSpace(document);
            ns.AddNamespace("g", gapNamespace);
            ns.AddNamespace("s", Core.Config.Instance.SceneEditorNamespace);
            ns.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance"); 

            // The descendant axis searches the whole document, and SelectSingleNode yields only
            // the first match in document order, or null if there is none.
            string name = string.Format("//g:{0}", xmlNodeName);

            return document.SelectSingleNode(name, ns);
        }

        /// <summary>
        /// Gets the nodes by xsi:type.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="xsiType">Type of the xsi.</param>
        /// <returns></returns>
        public static IList<XmlNode> GetNodesByXsiType(XmlDocument document, string xsiType)
        {
            var nodes = new List<XmlNode>();

            XmlNamespaceManager ns = new XmlNamespaceManager(document.NameTable);

            var gapNamespace = GetGapNameSpace(document);
            ns.AddNamespace("g", gapNamespace);
            ns.AddNamespace("s", Core.Config.Instance.SceneEditorNamespace);
            ns.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");

            // Only gameObject elements somewhere below a gameObjectFolder that is a direct child
            // of the game root are considered; the type string is inserted verbatim between double
            // quotes.
            string name = string.Format("/g:game/g:gameObjectFolder//g:gameObject[@xsi:type=\"{0}\"]", xsiType);
            XmlNodeList xn = document.SelectNodes(name, ns);
            foreach (XmlNode tempNode in xn)
            {
                bool export = true;
                // An absent or unparseable export attribute counts as exported; only a value that
                // bool.TryParse reads as false, such as "false" or "False", excludes the node,
                // while "no" or "0" keeps it.
                string expTemp = Core.XmlUtils.GetAttributeValue(tempNode, "export");
                if (!bool.TryParse(expTemp, out export))
                    export = true;
                if (export)
                {
                    nodes.Add(tempNode);
                }
            }


            return nodes;
        }

        /// <summary>
        /// Gets the nodes by xsi:type.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="xsiTypes">The xsi types.</param>
        /// <returns></returns>
        public static IList<XmlNode> GetNodesByXsiType(XmlDocument document, string[] xsiTypes)
        {
            var nodes = new List<XmlNode>();

            XmlNamespaceManager ns = new XmlNamespaceManager(document.NameTable);

            var gapNamespace = GetGapNameSpace(document);
            ns.AddNamespace("g", gapNamespace);
            ns.AddNamespace("s", Core.Config.Instance.SceneEditorNamespace);
            ns.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");

            // Selects every game object under the folder and filters in code, so one pass serves
            // all requested types instead of one XPath query per type.
            string name = string.Format("/g:game/g:gameObjectFolder//g:gameObject");
            XmlNodeList xn = document.SelectNodes(name, ns);
            foreach (XmlNode tempNode in xn)
            {
                // A null type result skips the node entirely.
                string tempType = Core.XmlUtils.GetAttributeValue(tempNode, "xsi:type");
                if (tempType != null)
                {
                    // The comparison is exact and case-sensitive, and a node is added once per
                    // matching entry, so a type listed twice in xsiTypes adds the same node twice.
                    foreach (string xsiType in xsiTypes)
                    {
                        if (tempType == xsiType)
                        {
                            // Uses the same export rule as the single-type overload: a missing or
                            // unparseable value means exported.
                            bool export = true;
                            string expTemp = Core.XmlUtils.GetAttributeValue(tempNode, "export");
                            if (!bool.TryParse(expTemp, out export))
                                export = true;
                            if (export)
                            {
                                nodes.Add(tempNode);
                            }
                        }
                    }
                }
            }


            return nodes;
        }

        /// <summary>
        /// Gets all nodes.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns></returns>
        public static IList<XmlNode> GetAllNodes(XmlDocument document)
        {
            var nodes = new List<XmlNode>();

            XmlNamespaceManager ns = new XmlNamespaceManager(document.NameTable);

            var gapNamespace = GetGapNameSpace(document);
            ns.AddNamespace("g", gapNamespace);
            ns.AddNamespace("s", Core.Config.Instance.SceneEditorNamespace);
            ns.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");

            // Unlike the xsi:type queries, no export filtering is applied here, so nodes marked
            // export="false" are included.
            string name = "/g:game/g:gameObjectFolder//g:gameObject";
            XmlNodeList xn = document.SelectNodes(name, ns);
            foreach (XmlNode tempNode in xn)
            {
                nodes.Add(tempNode);
            }

            return nodes;
        }

        /// <summary>
        /// Gets the game object translation.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="gameObject">The game object.</param>
        public static Belravel.Atf.VectorMath.Vec3F GetGameObjectTranslation(XmlDocument document, XmlNode gameObject)
        {
            XmlNode transformNode;
            // A root that declares the gap prefix stores transforms as gap-prefixed children;
            // otherwise the unprefixed name is looked up.
            if (document.DocumentElement.HasAttribute("xmlns:gap"))
            {
                transformNode = Core.XmlUtils.GetChild(gameObject, "gap:translate");
            }
            else
            {
                transformNode = Core.XmlUtils.GetChild(gameObject, "translate");
            }

            if (transformNode == null)
            {
                // A game object without a translate child sits at the origin.
                return new Belravel.Atf.VectorMath.Vec3F(0, 0, 0);
            }

            // The stored form is space-separated, e.g. "1 2.5 -3", which becomes "1,2.5,-3" before
            // Vec3F.Parse.
            String translateTransform = transformNode.InnerText.Replace(' ', ',');
            return Belravel.Atf.VectorMath.Vec3F.Parse(translateTransform);
        }

        /// <summary>
        /// Gets the game object scale.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="gameObject">The game object.</param>
        /// <returns></returns>
        public static Belravel.Atf.VectorMath.Vec3F GetGameObjectScale(XmlDocument document, XmlNode gameObject)
        {
            XmlNode scaleNode;
            if (document.DocumentElement.HasAttribute("xmlns:gap"))
            {
                scaleNode = Core.XmlUtils.GetChild(gameObject, "gap:scale");
            }
            else
            {
                scaleNode = Core.XmlUtils.GetChild(gameObject, "scale");
            }


            if (scaleNode == null)
            {
                // A missing scale means unscaled, so the default is 1 on every axis rather than
                // zero.
                return new Belravel.Atf.VectorMath.Vec3F(1, 1, 1);
            }

            // Uses the same space-to-comma conversion as translation, e.g. "2 2 2" becomes
            // "2,2,2".
            String scaleTransform = scaleNode.InnerText.Replace(' ', ',');
            return Belravel.Atf.VectorMath.Vec3F.Parse(scaleTransform);
        }

        /// <summary>
        /// Gets the name of the asset.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="assetName">Name of the asset.</param>
        /// <returns></returns>
        public static string GetAssetFilename(XmlDocument document, string assetName)
        {
            // Asset references may carry a leading '#'; every leading '#' is removed, so "#lamp"
            // matches an asset named "lamp".
            assetName = assetName.TrimStart('#');
            string gapNamespace = GetGapNameSpace(document);

            // Matches asset elements by local name within the resolved namespace anywhere in the
            // document, not only under assetFolder as GetAllAssets requires.
            XmlNodeList assetNodes = document.GetElementsByTagName("asset", gapNamespace);
            foreach (XmlNode assett in assetNodes)
            {
                string goaName = Core.XmlUtils.GetAttributeValue(assett, "name");

                // The first asset whose name matches wins, and later assets with the same name are
                // never read.
                if (goaName != null && assetName == goaName)
                {
                    string source = Core.XmlUtils.GetAttributeValue(assett, "source");
                    // A matched asset without a source attribute yields an empty string, the same
                    // result as no match at all.
                    return source == null ? "" : source;
                }
            }

            return "";
        }

        /// <summary>
        /// Gets all assets in the specified scene.
        /// </summary>
        /// <param name="sceneDocument">The scene to return assets for.</param>
        /// <returns>A collection of assets.</returns>
        public static XmlNodeList GetAllAssets(XmlDocument sceneDocument)
        {
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(sceneDocument.NameTable);
            string gapNamespace = GetGapNameSpace(sceneDocument);
            namespaceManager.AddNamespace("gap", gapNamespace);

            // Only asset elements nested at any depth under some assetFolder are returned, in
            // document order.
            return sceneDocument.SelectNodes("//gap:assetFolder//gap:asset", namespaceManager);
        }

        /// <summary>
        /// Finds the first asset in the specified scene xml that satisfies the specified searchDelegate.
        /// </summary>
        /// <param name="searchDelegate">Search delegate. Determines what constitutes an asset.</param>
        /// <param name="sceneDocument">The scene document to search.</param>
        /// <returns>The first matching asset or null, if no asset was found.</returns>
        public static XmlNode FindAsset(Predicate<XmlNode> searchDelegate, XmlDocument sceneDocument)
        {
            XmlNodeList assets = GetAllAssets(sceneDocument);

            foreach (XmlNode asset in assets)
            {
                // Assets are tested in document order, so with several matches the earliest one is
                // returned; a null predicate fails here on Invoke.
                if (searchDelegate.Invoke(asset))
                {
                    return asset;
                }
            }

            return null;
        }

        /// <summary>
        /// Resolves the namespace URI used for game-object elements. If the root declares the gap
        /// prefix, the configured GameObjectNamespace is returned rather than the URI the document
        /// declares; otherwise the root's default xmlns value is used, so a root with xmlns="urn:x"
        /// yields "urn:x", and with neither an empty string is returned.
        /// </summary>
        public static string GetGapNameSpace(XmlDocument document)
        {
            if (document.DocumentElement.HasAttribute("xmlns:gap"))
            {
                return Core.Config.Instance.GameObjectNamespace;
            }
            else if (document.DocumentElement.HasAttribute("xmlns"))
            {
                return document.DocumentElement.Attributes["xmlns"].Value;
            }
            else
                return string.Empty;

        }
    }
}

using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

using Belravel.Atf;
using Belravel.Atf.Dom;

using Pridaren.Dom;

namespace SceneEditor
{
    /// <summary>
    /// Reads XML documents containing DomNodes from a stream, given a DomNodeType context</summary>
    internal class MdlXmlPersister : DomXmlPersister
    {
        /// <summary>
        /// Persister that loads scene XML and rewrites references to Maya MDL files so they point
        /// at ATGI files.
        /// </summary>
        public MdlXmlPersister(
            string extension)
            : base(extension)
        {
        }

        public MdlXmlPersister(
            XmlResolver xmlResolver,
            string extension)
            : base(xmlResolver, extension)
        {
        }

        /// <summary>
        /// Returning null for non-MDL paths leaves resolution to the default behaviour.
        /// </summary>
        public override Uri ResolveUri(Uri baseUri, string relativeUri)
        {
            Uri uri = XmlResolver.ResolveUri(baseUri, relativeUri);
            string path = uri.LocalPath;

            // every reference to an MDL file should be re-mapped to the equivalent ATGI file
            if (path.EndsWith(".mdl", StringComparison.InvariantCultureIgnoreCase))
            {
                // A lower-cased, simplified copy is used only to find "/build/"; the index is then
                // applied to the unsimplified path, so both must have the same length up to that
                // point.
                string srcPath = Home.Core.PathUtils.SimplifyPath(path).ToLower();
                System.Text.StringBuilder dstPathBuilder = new System.Text.StringBuilder();
                dstPathBuilder.Append(System.IO.Path.ChangeExtension(path, ".atgi"));

                // For the purposes of resource management, map any ATGI with the same name as
                // a Maya MDL in the ../Build/ directory to the same ATGI in the ../Intermediate/ directory.
                string oldPath = "/build/";
                string newPath = "/intermediate/";
                int index = srcPath.IndexOf(oldPath, StringComparison.InvariantCultureIgnoreCase);
                if (index >= 0)
                {
                    // Example: "c:/x/build/a.mdl" becomes "c:/x/intermediate/a.atgi"; only the
                    // first "/build/" is replaced.
                    dstPathBuilder.Remove(index, oldPath.Length); // remove old
                    dstPathBuilder.Insert(index, newPath); // insert new
                }

                uri = new Uri(dstPathBuilder.ToString());

                // return modified MDL path
                return uri;
            }

            // just use default for non-MDL
            return null;
        }

        /// <summary>
        /// Reads and validates the root element against Namespace, which must be set beforehand
        /// because it starts empty.
        /// </summary>
        public override DomObject Read(Stream stream)
        {
            DomObject result = null;
            using (XmlReader xmlReader = XmlReader.Create(stream))
            {
                xmlReader.MoveToContent();
                XmlQualifiedName name = new XmlQualifiedName(xmlReader.LocalName, m_namespace);
                DomMetaElement rootElement;
                rootElement = DomSchemaRegistry.GetRootElement(name);
                if (rootElement == null)
                {
                    // it's possible we didn't find the root because it's unknown
                    throw new InvalidOperationException("Unknown root element");
                }
                // The parsed element is assigned to result, which this method returns.
                result = ReadElement(rootElement, xmlReader);
                xmlReader.Close();
            }
            return result;
        }

        public static string Namespace
        {
            get { return m_namespace; }
            set { m_namespace = value; }
        }
        private static string m_namespace = "";
    }

    internal class MdlResolver : XmlUrlResolver
    {
        public MdlResolver()
            : base()
        { }

    }

}

/*
 * Persists scene DOM documents as XML through DomXmlPersister. Before a path is stored, any
 * reference to an intermediate ".atgi" file is rewritten to its built ".mdl" path.
 */
using System.IO;
using System.Xml;
using Pridaren.Dom;
using Home.Core;

namespace SceneEditor
{
    class ScenePersister : DomXmlPersister
    {
        public ScenePersister(string extension)
            : base(extension)
        {
        }

        public ScenePersister(XmlResolver xmlResolver, string extension)
            : base(xmlResolver, extension)
        {
        }

        /// <summary>
        /// The match ignores case: "Rock.ATGI" goes through IntermediateToBuild and then has its
        /// extension changed to ".mdl". Other paths pass through unchanged.
        /// </summary>
        protected override string GetPersistentForm(string path)
        {
            if (path.EndsWith(".atgi", System.StringComparison.InvariantCultureIgnoreCase))
            {
                path = PathUtils.IntermediateToBuild(path);
                path = Path.ChangeExtension(path, ".mdl");
            }

            return base.GetPersistentForm(path);
        }

        override public void Write(Stream stream, DomObject rootDomObject)
        {
            base.Write(stream, rootDomObject);
        }
    }
}

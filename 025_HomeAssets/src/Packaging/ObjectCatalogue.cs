/*
 * Registers one asset node for a catalogue file, located relative to the resource root, and
 * reports any failure while creating or adding it instead of throwing. The second catalogue type's
 * Find does nothing.
 */
using System;
using System.IO;

using Home.Core;
using Home.Model;
using Home.Object;
using Home.Scene;

namespace Home.Assets.Packaging
{
    public class ObjectCatalogue : AssetCatalogue
    {
        public ObjectCatalogue(string filename, string build) : base(filename, build) { }
        public ObjectCatalogue(string filename, string build, string repath) : base(filename, build, repath) { }

        public override void Find()
        {
            // Assumes FullPath begins with m_resourceRoot: root "/res" and "/res/chairs/a.obj"
            // give "chairs/a.obj".
            string relpath = FullPath.Substring(m_resourceRoot.Length).TrimStart('/');
            try { AddNode(AssetNode.Create(relpath, m_resourceRoot, Repath, false)); }
            catch (Exception e)
            {
                // Only the file name and message are reported, and Find returns normally.
                Error(string.Format("Adding {0} : {1}\n", Path.GetFileName(relpath), e.Message));
            }
        }
    }

    class OdcCatalogue : AssetCatalogue
    {
        public OdcCatalogue(string path, string buildDir) : base(path, buildDir) { }
        public override void Find()
        {
        }
    }
}

/*
 * Tree node for a package file, showing the file name and keeping the full path in Src, Tag and
 * PackagePath.
 */
using System;

using System.IO;

namespace Home.Project
{
    /// <summary>
    /// A node that represents a package file (LPKG or GPKG)
    /// </summary>
    [Serializable]
    public class PackageNode : Node
    {
        public PackageNode() : this("") { }

        public PackageNode(string packageFile)
        {
            Tag = packageFile;
            this.Src = packageFile;
            Text = Path.GetFileName(packageFile);
            ImageIndex = 9;
            SelectedImageIndex = ImageIndex;
            m_packagePath = packageFile;
        }

        public override object Clone()
        {
            // The copy is rebuilt from the path alone, so the source's Uuid, Name and tool tip are
            // not carried over.
            PackageNode myClone = new PackageNode(PackagePath);
            myClone.PackagePath = PackagePath;
            return myClone;
        }

        string m_packagePath;
        public string PackagePath
        {
            get { return m_packagePath; }
            set { m_packagePath = value; }
        }    
    
    }
}

/*
 * Holds a project's name, location, version, metadata and root node, with a dirty flag and the
 * project root taken at construction. The copy constructor deep-clones another project's root
 * tree. Helpers trace the tree, count its nodes, derive a machine-specific local settings path,
 * and convert paths between absolute form and form relative to the directory part of ProjectRoot.
 */
using System;
using System.Collections.Generic;

namespace Home.Project
{
	[Serializable]
    public class Project
	{
        string m_name;
        string m_location;
        MetaData m_metaData;
        ProjectNode m_root;
        string m_version;
        bool m_isDirty = false;

        public string Version
        {
            get { return m_version; }
            set { m_version = value; }
        }

        private string m_projectRoot;
        public Project()
        {
            m_metaData = new MetaData();
            m_root = new ProjectNode();
			ProjectRoot = Home.Core.PathUtils.GetProjectRoot();
        }
        
        public bool IsDirty
        {
            get { return m_isDirty; }
            set { m_isDirty = value; }
        }

        public Project(Project projectToCopyFrom) : this()
        {
            // A null source keeps the defaults set up by this(); metadata and the dirty flag are
            // never copied.
            if (projectToCopyFrom == null) return;
                    
                Location = projectToCopyFrom.Location;
                Name = projectToCopyFrom.Name;
                Version = projectToCopyFrom.Version;
                // ProjectNode.Clone deep-copies the subtree, so edits to this project's tree do
                // not reach the source tree.
                Root = (ProjectNode)projectToCopyFrom.Root.Clone();          
        }

        public ProjectNode Root
        {
            get { return m_root; }
            set { m_root = value; }
        }

        public MetaData MetaData
        {
            get { return m_metaData; }
            set { m_metaData = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string Location
        {
            get { return m_location; }
            set { m_location = value; }
        }

        public string ProjectRoot
        {
            get { return m_projectRoot; }
            set { m_projectRoot = value; }
        }

        public string LocationOfLanvalioProjLocal
        {
            get
            {
                // With machine name PC1 and location C:\p\a.hdkproj the result is
                // C:\p\a.PC1.hdkproj.local.
                string localFileExtension = String.Format("{0}.hdkproj.local", System.Environment.MachineName);
                return System.IO.Path.ChangeExtension(m_location, localFileExtension);
            }
        }

        /// <summary>
        /// The root itself is not written; each top-level child is written at the current indent
        /// and every deeper generation one level further in.
        /// </summary>
        public void Print()
        {
            foreach (Node node in this.Root)
            {
                WriteNode(node);
                PrintRecursive(node);
            }
        }

        private void PrintRecursive(Node parentNode)
        {            
            System.Diagnostics.Trace.Indent();
            foreach (Node node in parentNode.Nodes)
            {
                WriteNode(node);
                PrintRecursive(node);
            }
            System.Diagnostics.Trace.Unindent();
        }

        private void WriteNode(Node node)
        {
            System.Diagnostics.Trace.WriteLine(String.Format("{0} - {1}", node.Text, node.GetType().ToString() ));
        }

        /// <summary>
        /// Goes through and counts all nodes in this project. This is used to determine how much progress should be done during load.
        /// </summary>
        public int CountAllNodesInProject()
        {
            // The total includes the root, which the depth-first walk yields first.
            int nodeCount = 0;
            System.Collections.Generic.IEnumerator<Node> nodeEnumerator = this.Root.GetDepthFirstEnumerator();
            while(nodeEnumerator.MoveNext())
                nodeCount++;
            return nodeCount;
        }

        public static string ToAbsolutePath(Project prj, string path)
        {
            string projectRoot = prj.ProjectRoot;
            // The base is the directory part of ProjectRoot: for C:\work\game\proj it is
            // C:\work\game, so "art/a.png" resolves to C:\work\game\art\a.png.
            projectRoot = System.IO.Path.GetDirectoryName(projectRoot);

            if (String.IsNullOrEmpty(path)) return null;
            // Without a base directory the path comes back unchanged, and so does an already
            // absolute path.
            if (String.IsNullOrEmpty(projectRoot)) return path;
            
            
            Uri uri = new Uri(path, UriKind.RelativeOrAbsolute);
            if (uri.IsAbsoluteUri)
            {
                return path;
            }

            Uri relativeUri = new Uri(projectRoot + "/", UriKind.Absolute);
            // A raw '#' would start a URI fragment and cut off the rest of the path, so it is
            // escaped first.
            Uri absoluteUri = new Uri(relativeUri, path.Replace("#", "%23"));
            // LocalPath returns the path unescaped, with the platform's separators; Mono leaves
            // the escaped hash as it is, so it is turned back.
            return absoluteUri.LocalPath.Replace("%23", "#");
        }

        public static string ToRelativePath(Project prj, string path)
        {
            string projectRoot = prj.ProjectRoot;
            projectRoot = System.IO.Path.GetDirectoryName(projectRoot);

            if (String.IsNullOrEmpty(path)) return null;
            if (String.IsNullOrEmpty(projectRoot)) return path;

            Uri uri = new Uri(path, UriKind.RelativeOrAbsolute);
            if (uri.IsAbsoluteUri)
            {
                Uri relativeUri = new Uri(projectRoot + "/", UriKind.Absolute);
                // MakeRelativeUri gives an escaped, slash-separated result, which is unescaped and
                // switched to platform separators: base C:\work\game\ with C:\work\game\art\a
                // b.png gives art\a b.png.
                Uri relativePathUri = relativeUri.MakeRelativeUri(uri);
                return Uri.UnescapeDataString(relativePathUri.ToString()).Replace('/', System.IO.Path.DirectorySeparatorChar);
            }
            return path;
        }
    }
}

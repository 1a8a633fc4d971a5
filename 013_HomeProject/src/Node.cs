/*
 * Base tree node of the project model, extending the tree library's node with a source path,
 * identifier, dirty and error flags, tool tip and image indices. Subclasses override Clone and can
 * call BaseClone to copy the common fields and deep-clone the children. Children are found by name
 * without regard to case, and a node can be walked over its direct children or depth-first from
 * itself.
 */
using System;
using System.Collections.Generic;

using Aga.Controls.Tree;

namespace Home.Project
{
    [Serializable]
    public class Node : Aga.Controls.Tree.Node, System.Collections.Generic.IEnumerable<Node>
    {
        bool m_isDirty = false;
        String  m_src;
        String m_uuid;
        bool m_hasErrors = false;
        string m_toolTipText = null;

        public int ImageIndex = 0;
        public int SelectedImageIndex = 0;
        public object Tag = null;

        public Node() { }

        public virtual object Clone()
        {
            // Subclasses that can be copied override this; the base type throws.
            throw new Exception("");
        }

        public void BaseClone(Node obj)
        {
            obj.Src  = this.Src;
            obj.Name = this.Name;
            obj.Text = this.Text;
            // The children are snapshotted into an array and each is cloned through its own
            // override, so a child type that keeps the base Clone makes the whole copy throw.
            int count = Nodes.Count;
            Node[] array = new Node[count];
            Nodes.CopyTo(array, 0);
            for (int i = 0; i < count; i++)
            {
                Node n = (Node)array[i].Clone();
                obj.Nodes.Add(n);
                n.Parent = obj;
            }

        }

		public void Remove()
		{
			// Throws when the node has no parent, as for a detached root.
			this.Parent.Nodes.Remove(this);
		}


        public bool ContainsKey(string name)
        {
            foreach (Node node in this.Nodes)
            {
                // Both names are lowercased, so "Docs" matches "docs"; a null argument or a child
                // with a null Name throws.
                if (node.Name.ToLower() == name.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the child nodes by name, returns null if none found.
        /// </summary>
        public Node GetNodeByName(string name)
        {
            foreach (Node node in this.Nodes)
            {
                if (node.Name.ToLower() == name.ToLower())
                {
                    return node;
                }
            }
            return null;
        }

	    /// <summary>
	    /// The tool tip text for this node.
	    /// </summary>
	    public string ToolTipText
	    {
		    get { return m_toolTipText; }
		    set { m_toolTipText = value; }
	    }

        public string Src
        {
            get { return m_src; }
            set { m_src = value; }
        }

        public bool HasError
        {
            get { return m_hasErrors; }
            set
            {
                m_hasErrors = value;
                if (value)
                {
                    // Only a true value changes the icons; false leaves the current ones as they
                    // are.
                    ImageIndex = 10; // the image of a cancel
                    SelectedImageIndex = ImageIndex;
                }
            }
        }

        public string Uuid
        {
            get { return m_uuid; }
            set { m_uuid = value; }
        }

        public bool IsDirty
        {
            get { return m_isDirty; }
            set { m_isDirty = value; }
        }

        // Implement the generic GetEnumerator method: 
        public IEnumerator<Node> GetEnumerator()
        {
            foreach (Node node in this.Nodes)
            {
                yield return node; 
            }
        }

        public IEnumerator<Node> GetDepthFirstEnumerator()
        {
            // The node itself comes first, then each child's subtree in order: root R with
            // children A (holding A1) and B yields R, A, A1, B.
            yield return this;
                   
            foreach(Node node in this.Nodes)
            {                
                IEnumerator<Node> depthFirstEnumerator = node.GetDepthFirstEnumerator();
                while (depthFirstEnumerator.MoveNext())
                {
                    yield return depthFirstEnumerator.Current;
                }
            }
        }

        // Explicit non-generic interface implementation for 
        // IEnumerable is also needed.
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // A foreach over a Node binds to the public generic GetEnumerator, so only a cast to
            // the non-generic interface reaches this throw.
            throw new Exception("The method or operation is not implemented.");
        }        
    }
}

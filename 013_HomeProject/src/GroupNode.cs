/*
 * Folder-style tree node whose name is also its display text and which can be flagged read-only.
 */
using System;

namespace Home.Project
{
    [Serializable]
    public class GroupNode : Node
    {
        public GroupNode() : this("") { }

        public GroupNode(string name)
        {            
            Name = name;
            Text = name;
            ImageIndex = 0; // Image is a folder
            SelectedImageIndex = ImageIndex; // Image is a folder
        }

        public override object Clone()
        {
            GroupNode myClone = new GroupNode(Text);
            myClone.ReadOnly = ReadOnly;
            // BaseClone copies source, name and text and deep-clones each child, so the copy owns
            // a separate subtree.
            BaseClone(myClone);
            return myClone;
        }

        bool m_readOnly;
        public bool ReadOnly
        {
            get { return m_readOnly; }
            set { m_readOnly = value; }
        }
    }
}

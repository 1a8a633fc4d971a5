using System;

using System.Drawing;

namespace Home.Project
{
    /// <summary>
    /// Each node in the tree represents some kind of node. This node has a source (just named file, but also node).
    /// </summary>
    [Serializable]
    public class MissingFileNode : Node
    {
        public MissingFileNode()
        {
            ImageIndex = 10; // Image is the red icon
            SelectedImageIndex = ImageIndex; // Image is the red icon
			ForegroundColor = Color.Gray;
        }

        // Let all implicit conversions to FileNode return a FileNode instead of a MissingFileNode.
        public static implicit operator FileNode(MissingFileNode node)
        {
            // The conversion builds a new FileNode that keeps only Src and Uuid; Text comes from
            // the file name. The gray colour, error image and children are not carried over.
            FileNode fileNode = new FileNode(node.Src);
            fileNode.Src=node.Src;
            fileNode.Uuid = node.Uuid;
            return fileNode;
        }

        public override object Clone()
        {
            // Only Src and Uuid are copied; Text and Name stay unset on the clone.
            MissingFileNode myClone = new MissingFileNode();
            myClone.Src=this.Src;
            myClone.Uuid = this.Uuid;
            return myClone;
        }
    }
}

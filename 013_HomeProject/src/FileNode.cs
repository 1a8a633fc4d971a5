using System;

using System.IO;

namespace Home.Project
{
    /// <summary>
    /// Each node in the tree represents some kind of node. This node has a source (just named file, but also node).
    /// </summary>
    [Serializable]
    public class FileNode : Node
    {
        public FileNode() : this("") { }

        /// <summary>
        /// Text holds only the file name, for example "a\b\c.png" gives "c.png", while Src keeps
        /// the full path.
        /// </summary>
        public FileNode(string filePath)
        {
            this.Src = filePath;
            Text = Path.GetFileName(filePath);
            ImageIndex = 4;
            SelectedImageIndex = ImageIndex; // The image of the list to use 
        }

        /// <summary>
        /// Children are not cloned, and Name and AssetType are not copied; only Src, Uuid and
        /// ToolTipText carry over.
        /// </summary>
        public override object Clone()
        {
            FileNode myClone = new FileNode(Src);
            myClone.Src=this.Src;
            myClone.Uuid = this.Uuid;
            myClone.ToolTipText = ToolTipText;
            
            return myClone;
        }

        string m_assetType;
        public string AssetType
        {
            get { return m_assetType; }
            set { m_assetType = value; }
        }
    
    }
}

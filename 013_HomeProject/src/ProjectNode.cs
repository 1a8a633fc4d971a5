using System;


namespace Home.Project
{
    /// <summary>
    /// A project node is the root of a project.
    /// </summary>
    [Serializable]
    public class ProjectNode : Node
    {
        /// <summary>
        /// Root of a project tree; cloning it deep-copies the whole tree through BaseClone.
        /// </summary>
        public ProjectNode() 
        {
            ImageIndex = 7; // Image is the project icon
            SelectedImageIndex = ImageIndex; // Image is the project icon
        }
        
        public override object Clone()
        {
            ProjectNode myClone = new ProjectNode();
            BaseClone(myClone);
            return myClone;
        }
    }
}

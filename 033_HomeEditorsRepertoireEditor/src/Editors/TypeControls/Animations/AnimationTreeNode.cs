using Home.Object;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Animations
{
    /// <summary>
    /// AnimationTreeNode is used to as one of the elements of the AnimationTree inside of 
    /// an AnimationForm.
    /// </summary>
    public class AnimationTreeNode : Aga.Controls.Tree.Node
    {
        #region Public Interface

        public AnimationTreeNode(ObjectLocalResource resource)
        {
            m_resource = resource;
        }

        /// <summary>
        /// Name reads and writes the wrapped resource, so renaming a node renames the resource.
        /// </summary>
        public override string Name
        {
            get
            {
                return m_resource.Name;
            }

            set
            {
                m_resource.Name = value;
            }
        }

        /// <summary>
        /// Display only: forward slashes become backslashes, so "anims/run.ani" shows as
        /// "anims\run.ani".
        /// </summary>
        public string Filepath
        {
            get
            {
                return m_resource.FullFilePath.Replace( "/", "\\" );
            }
        }

        /// <summary>
        /// Replacing the resource changes what Name and Filepath show.
        /// </summary>
        public ObjectLocalResource Resource
        {
            get
            {
                return m_resource;
            }
            set
            {
                m_resource = value;
            }
        }
        #endregion

        #region Private fields

        // m_resource to read and write to the XML files
        //
        private ObjectLocalResource m_resource;
        #endregion
    }
}

using System;

namespace Home.Project
{
    /// <summary>
    /// An object node is a node that represents an HCO object.
    /// </summary>
    [Serializable]
    public class ObjectNode : Node
    {
        bool m_templateMismatch = false;
        public ObjectNode() : this("") { }

        /// <summary>
        /// A null or empty uuid leaves Uuid unset rather than storing an empty string.
        /// </summary>
        public ObjectNode(string uuid)
        {
            if (!string.IsNullOrEmpty(uuid))
            {
                Uuid = uuid;
            }
            ImageIndex = 1; // Image is the object icon
            SelectedImageIndex = ImageIndex; // Image is the object icon
        }

        public bool TemplateMismatch
        {
            get { return m_templateMismatch; }
            set { m_templateMismatch = value; }
        }

        public override object Clone()
        {
            // Uuid goes through the constructor; BaseClone then adds Src, Name, Text and cloned
            // children. TemplateMismatch is not copied.
            ObjectNode myClone = new ObjectNode(Uuid);
            BaseClone(myClone);
            return myClone;
        }
    }
}

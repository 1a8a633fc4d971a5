using System.Collections.Generic;
using Aga.Controls.Tree;
using Home.Object;

namespace Home.ObjectEditor
{
    /// <summary>
    /// A tree node for one named data item; with several objects bound it holds each object's
    /// item of that name.
    /// </summary>
    public class ObjectDataNode : Node
    {
        public ObjectDataNode(string displayName)
            : base(displayName)
        {
        }

        public ObjectDataNode(IObjectData objectData, string displayName)
            : base(displayName)
        {
            AddObjectData(objectData);
        }

        public override string Name
        {
            get { return Text; }
        }

        public List<IObjectData> ObjectData
        {
            get { return m_objectData; }
        }

        public void AddObjectData(IObjectData objectData)
        {
            m_objectData.Add(objectData);
        }

        private List<IObjectData> m_objectData = new List<IObjectData>();
    }
}

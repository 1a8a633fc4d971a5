/*
 * Pairs a target rig's display name with its id, as read from one target element of the config.
 */
namespace Home.Editors.RepertoireEditor.Runtime
{
    public class RepertoireTargetRig
    {
        private string m_name;
        private string m_id;

        public RepertoireTargetRig(string name, string id)
        {
            m_name = name;
            m_id = id;
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }
    }
}

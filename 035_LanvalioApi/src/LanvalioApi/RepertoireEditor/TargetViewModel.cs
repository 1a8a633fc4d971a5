/*
 * Wraps a Target for display, exposing its name and connection status. The constructor subscribes
 * to the target's connection status event, so each reported status goes through the Status setter.
 */
using LanvalioApi.Core.Communication;
using Home.Scripting.Attributes;

namespace LanvalioApi.RepertoireEditor
{
    [LANVALIOLibrary("Repertoire"), LanvalioAccess(LanvalioAccessType.Public), LanvalioVersion("1.75"), LanvalioAuthor("developer@tools.example"), LanvalioClassDoc("TargetViewModel", "")]
    public class TargetViewModel : BaseViewModel
    {
        Target m_target;
        string m_status;

        public TargetViewModel(Target target)
        {
            m_target = target;
            m_target.OnConnectionStatusChanged += new Target.ConnectionStatus(m_target_OnConnectionStatusChanged);
        }

        void m_target_OnConnectionStatusChanged(Target target, string status)
        {
            Status = status;
        }

        public Target Data
        {
            get { return m_target; }
        }

        public string Name
        {
            get { return m_target.Name; }
        }

        public string Status
        {
            // The getter reads the Target's own Status, not m_status; the field is written only by
            // SetField in the setter below.
            get { return m_target.Status; }
            set
            {
                SetField(ref m_status, value, "Status");
            }
        }
    }
}

/*
 * Holds a target's name, fixed at construction, and its connection status. Subscribers are
 * notified through OnConnectionStatusChanged whenever Status is set to a different string. The
 * event carries the target itself, so one handler can serve many targets.
 */
using Home.Scripting.Attributes;

namespace LanvalioApi.Core.Communication
{
    /// <summary>
    /// A target box known to the Target Manager, by name, with its connection status.
    /// </summary>
    [LanvalioClassDoc("Target", "A target known to the Target Manager, with its connection status")]
    [LANVALIOLibrary("Communication")]
    [LanvalioVersion("1.75")]
    [LanvalioAuthor("author_one@devteam.example")]
    [LanvalioAccess((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
    public class Target
    {
        /// <summary>
        /// Raised with the new status each time the connection status changes.
        /// </summary>
        [LanvalioDelegateDoc("ConnectionStatus", "Called with the target and its new connection status")]
        [LanvalioAccess((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public delegate void ConnectionStatus(Target target, string status);

        /// <summary>
        /// Raised synchronously from the Status setter after the new status is stored, so Status
        /// already reads the new value inside a handler.
        /// </summary>
        [LanvalioEventDoc("OnConnectionStatusChanged", "Raised when the connection status changes")]
        [LanvalioAccess((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public event ConnectionStatus OnConnectionStatusChanged;

        /// <summary>
        /// Never changed after construction; Name has no setter.
        /// </summary>
        private string m_name;

        private string m_status;

        [LanvalioVersion("1.75")]
        [LanvalioAccess((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        [LanvalioConstructorDoc("Target", "Creates a Target")]
        public Target(
            [LanvalioParameterDoc("name", "The name of the target")] string name)
        {
            m_name = name;
            // Starts empty rather than null, so the first non-empty status always differs and
            // raises the event, while setting an empty status first raises nothing.
            m_status = string.Empty;
        }

        [LanvalioPropertyDoc("Name", "The name of the target")]
        [LanvalioAccess((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// Setting a different status raises OnConnectionStatusChanged.
        /// </summary>
        [LanvalioPropertyDoc("Status", "The connection status of the target")]
        [LanvalioAccess((LanvalioAccessType) (LanvalioAccessType.PyStart | LanvalioAccessType.PyStarted))]
        public string Status
        {
            get
            {
                return m_status;
            }
            set
            {
                // Compares string contents, not references. Example: going from "" to "Connected"
                // raises once, and setting "Connected" a second time raises nothing.
                if (m_status != value)
                {
                    m_status = value;
                    if (OnConnectionStatusChanged != null)
                    {
                        OnConnectionStatusChanged(this, value);
                    }
                }
            }
        }
    }
}

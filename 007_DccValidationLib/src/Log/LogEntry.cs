/*
 * Holds one validation message, with its severity, model, object Uuid, category, details and user,
 * and prints it to the console. Setting Uuid also fetches the object's localised display name
 * through ObjectManager. ToString gives errors the model, Uuid, name and user, and gives other
 * severities only the category and details. Write picks a console colour by severity and restores
 * the previous colour afterwards.
 */
using System;

using Home.Core;
using Home.Object;

namespace DccValidationLib.Log
{
    public class LogEntry
    {
        private LogSeverity m_severity;
        private string m_model;
        private Uuid m_uuid;
        private string m_objectDisplayName;
        private string m_category;
        private string m_details;
        private User m_user;

        public LogSeverity Severity
        {
            get
            {
                return m_severity;
            }
            set
            {
                m_severity = value;
            }
        }

        public string Model
        {
            get
            {
                return m_model;
            }
            set
            {
                m_model = value;
            }
        }

        public Uuid Uuid
        {
            get
            {
                return m_uuid;
            }
            set
            {
                m_uuid = value;
                // The display name is refreshed on each set, so it follows the latest Uuid; it
                // becomes empty when ObjectManager has no object for it.
                IObjectDef objectDef = ObjectManager.Instance.GetObject(m_uuid);
                if (objectDef == null)
                {
                    m_objectDisplayName = string.Empty;
                }
                else
                {
                    m_objectDisplayName = SafeObjectAccess.SafeGetLocalisedNameString(objectDef, "");
                }
            }
        }

        public string ObjectDisplayName
        {
            get
            {
                return m_objectDisplayName;
            }
            set
            {
                m_objectDisplayName = value;
            }
        }

        public string Category
        {
            get
            {
                return m_category;
            }
            set
            {
                m_category = value;
            }
        }

        public string Details
        {
            get
            {
                return m_details;
            }
            set
            {
                m_details = value;
            }
        }

        public User User
        {
            get
            {
                return m_user;
            }
            set
            {
                m_user = value;
            }
        }

        /// <summary>
        /// Both constructors store the Uuid directly without the lookup, so ObjectDisplayName stays
        /// null until the Uuid property is set or the name is assigned.
        /// </summary>
        public LogEntry(LogSeverity severity, string model, Uuid uuid, string category, string details)
        {
            m_severity = severity;
            m_model = model;
            m_uuid = uuid;
            m_category = category;
            m_details = details;
            m_user = null;
        }

        public LogEntry(LogSeverity severity, string model, Uuid uuid, string category, string details, User user)
        {
            m_severity = severity;
            m_model = model;
            m_uuid = uuid;
            m_category = category;
            m_details = details;
            m_user = user;
        }

        public override string ToString()
        {
            string uuidString = "";
            if (m_uuid != null)
            {
                // The Uuid comes first inside the brackets, e.g. "(uuid name)".
                uuidString = string.Format("({1} {0})", m_objectDisplayName, m_uuid.ToString());
            }

            string userString = "";
            // Null and universal users both print as nothing.
            if ( m_user == null)
            {
                userString = "";
            }
            else if (m_user.IsUniversal())
            {
                userString = "";
            }
            else
            {
                userString = m_user.ToString();
            }

            if (m_severity == LogSeverity.Error)
            {
                // E.g. "Error: Textures: too big - Asset base: <user> 'hat.mdl' (<uuid> <name>)";
                // the quotes around the model are printed even when the model is null.
                return string.Format("{0}: {3}: {4} - Asset base: {5} '{1}' {2}", m_severity, m_model, uuidString, m_category, m_details, userString);
            }

            // Warnings, Info and other severities leave out the model, Uuid and user.
            return string.Format("{0}: {1}: {2}", m_severity, m_category, m_details);
        }

        public void Write()
        {
            switch (m_severity)
            {
                case LogSeverity.Error:
                    WriteColoured(ToString(), ConsoleColor.Red);
                    break;

                case LogSeverity.Warning:
                    WriteColoured(ToString(), ConsoleColor.Yellow);
                    break;

                case LogSeverity.Info:
                    WriteColoured(ToString(), ConsoleColor.Blue);
                    break;
                
                default:
                    // Unlisted severities print in the current foreground colour.
                    WriteColoured(ToString(), Console.ForegroundColor);
                    break;
            }
        }

        /// <summary>
        /// Restoring the saved colour keeps later console output from inheriting the severity
        /// colour.
        /// </summary>
        private static void WriteColoured(string text, ConsoleColor colour)
        {
            ConsoleColor previousColour = Console.ForegroundColor;
            Console.ForegroundColor = colour;
            Console.WriteLine(text);
            Console.ForegroundColor = previousColour;
        }
    }
}

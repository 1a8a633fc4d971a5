using System.Collections.Generic;

using Home.Object;

namespace DccValidationLib.Log
{
    /// <summary>
    /// A list of log entries with helpers that stamp shared fields onto every entry and print them
    /// in order.
    /// </summary>
    public class LogEntries : List<LogEntry>
    {
        /// <summary>
        /// Returns true on an exact severity match only. An empty list returns false.
        /// </summary>
        public bool ContainsSeverity(LogSeverity severity)
        {
            foreach (var entry in this)
            {
                if (entry.Severity == severity)
                {
                    return true;
                }
            }

            return false;
        }

        // Set the property for all Log entries in this collection
        public void SetAllUsers(User user)
        {
            foreach (var entry in this)
            {
                entry.User = user;
            }
        }

        // Set the property for all Log entries in this collection
        public void SetAllUuids(Uuid uuid)
        {
            foreach (var entry in this)
            {
                entry.Uuid = uuid;
            }
        }

        // Set the property for all Log entries in this collection
        public void SetAllModels(string model)
        {
            foreach (var entry in this)
            {
                entry.Model = model;
            }
        }

        public void Write()
        {
            foreach (var entry in this)
            {
                entry.Write();
            }
        }
    }
}

using System.Collections.Generic;

namespace Home.Editors.RepertoireEditor.Runtime
{
    public partial class RepertoireEvents
    {
        /// <summary>
        /// The names of the given events. The game pad profile gets only the events not marked
        /// internal, like GetEventNames(false).
        /// </summary>
        public static List<string> GetEventNames(Dictionary<string, RepertoireEvent> events, bool isGamePad)
        {
            List<string> names = new List<string>();
            foreach (KeyValuePair<string, RepertoireEvent> pair in events)
            {
                if (!isGamePad || !pair.Value.InternalOnly)
                {
                    names.Add(pair.Key);
                }
            }
            return names;
        }
    }
}

/*
 * Keeps the event definitions read from the config, keyed by name, and creates Event objects from
 * them. Import reads each event element's name, type and ui_type, resolving the type against the
 * value types and the ui type against the enums, so both of those must be imported first.
 * GetEventNames lists the names for internal or external use.
 */
using Home.Editors.RepertoireEditor.Runtime.Helpers;
using System.Collections.Generic;
using System.Xml;
namespace Home.Editors.RepertoireEditor.Runtime
{
    public partial class RepertoireEvents
    {
        /// <summary>
        /// Keep a record of all types default constructors so we can dynamically create them whenever
        /// we need to instance them at run-time
        /// </summary>
        private Dictionary<string, RepertoireEvent> m_registered;
        public RepertoireEvents()
        {
            m_registered = new Dictionary<string, RepertoireEvent>();
        }

        public Dictionary<string, RepertoireEvent> Registered
        {
            get { return m_registered; }
            set { m_registered = value; }
        }

        /// <summary>
        /// With isInternal true, every name is returned; otherwise the names of events marked
        /// internal are left out. The order follows the dictionary's enumeration.
        /// </summary>
        public List<string> GetEventNames(bool isInternal)
        {
            List<string> fields = new List<string>();
            if (isInternal)
            {
                fields.AddRange(m_registered.Keys);
            }
            else
            {
                foreach (KeyValuePair<string, RepertoireEvent> registerPair in m_registered)
                {
                    if (!registerPair.Value.InternalOnly)
                    {
                        fields.Add(registerPair.Key);
                    }
                }
            }
            return fields;
        }

        public Event CreateEventInstance(string name)
        {
            Event registerInstance = null;
            if (m_registered.ContainsKey(name))
            {
                // The event is built from the name and the registered value type. A name not in
                // the registry throws.
                registerInstance = new Event(name, m_registered[name].Type);
            }

            if (registerInstance == null)
            {
                throw new System.Exception("Failed to create event from name " + name);
            }

            return registerInstance;
        }

        // Specific type are defined in the config.xml
        public void Import(XmlNode node, RepertoireValueTypes registeredTypes, RepertoireEnums registeredEnums)
        {
            XmlNode eventsNode = XmlHelper.GetChildNode(node, "events");
            if (eventsNode != null)
            {
                List<XmlNode> eventNodes = XmlHelper.GetChildNodes(eventsNode, "event");
                foreach (XmlNode eventNode in eventNodes)
                {
                    XmlAttribute eventNameAttribute = eventNode.Attributes["name"];
                    XmlAttribute typeNameAttribute = eventNode.Attributes["type"];
                    XmlAttribute uiTypeNameAttribute = eventNode.Attributes["ui_type"];
                    XmlAttribute internalAttribute = eventNode.Attributes["internal"];

                    // An event missing any of name, type or ui_type is skipped without error.
                    if (eventNameAttribute != null && typeNameAttribute != null && uiTypeNameAttribute != null)
                    {
                        RepertoireEvent repertoireEvent = new RepertoireEvent(eventNameAttribute.Value);
                        // These indexers throw KeyNotFoundException when the type or ui_type name
                        // was not registered, which ends the import.
                        repertoireEvent.Type = registeredTypes.Registered[typeNameAttribute.Value];
                        repertoireEvent.UIType = registeredEnums.Registered[uiTypeNameAttribute.Value];
                        if (internalAttribute != null)
                        {
                            bool isInternal = false;
                            // TryParse sets isInternal to false when the text is not a bool, so
                            // internal="yes" counts as not internal, while "True" in any case
                            // counts as true.
                            bool.TryParse(internalAttribute.Value, out isInternal);
                            repertoireEvent.InternalOnly = isInternal;
                        }
                        // A repeated event name replaces the earlier definition.
                        m_registered[repertoireEvent.Name] = repertoireEvent;
                    }
                }
            }
        }
    }
}

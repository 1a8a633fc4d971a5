using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Home.Editors.RepertoireEditor.Controls 
{
    using Belravel.Atf.Dom;
    using Belravel.Atf.Adaptation;
    using Runtime;
    using Repertoire;
    using Repertoire.SchemaTypes;

    public delegate void SubmitValue(RepertoireEventControl control);

    public partial class RepertoireEventControl : UserControl
    {
        #region Class Data

        /// <summary>
        /// The repertoire repertoireConfig object
        /// </summary>
        private RepertoireConfig m_config;

        /// <summary>
        /// All events available within the repertoireConfig file.
        /// </summary>
        private Dictionary<string, RepertoireEvent> m_availableEvents;

        /// <summary>
        /// DomNode whose Trigger the user is creating a user interface for
        /// </summary>
        private DomNode m_value;

        #endregion

        public RepertoireEventControl(object value)
        {
            // InitializeComponent must run before Initialize, which fills the combos.
            InitializeComponent();

            m_config = RepertoireConfig.GetInstance();
            m_availableEvents = m_config.GetEvents();
            m_value = value.As<DomNode>();

            Initialize();
        }

        /// <summary>
        /// Sets-up the available events and enables when necessary.
        /// </summary>
        private void Initialize()
        {
            // The gamepad profile changes which event names GetEventNames returns.
            bool isGamePad = Home.Core.Config.Instance.Profile == Core.Config.ProfileType.GamePad;
            m_nameCombo.Items.AddRange(RepertoireEvents.GetEventNames(m_availableEvents, isGamePad).ToArray());

            if (m_value != null)
            {
                EventType eventType = m_value.As<EventType>();
                // Setting the name index refills the value combo and resets it to 0. The value
                // index therefore has to be set after it.
                m_nameCombo.SelectedIndex = GetIndexOfEventName(eventType);
                m_valueCombo.SelectedIndex =  GetIndexOfEventValue(eventType);
            }
            else
                m_nameCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// Gets the index for the event name.
        /// </summary>
        /// <param name="eventType"></param>
        /// <returns></returns>
        private int GetIndexOfEventName(EventType eventType)
        {
            // An unknown name falls back to the first entry.
            int index = 0;  
            for (int i = 0; i < m_nameCombo.Items.Count; i++)
            {
                if (m_nameCombo.Items[i].ToString() == eventType.Name)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// Gets the index for the event value.
        /// </summary>
        /// <param name="eventType"></param>
        /// <returns></returns>
        private int GetIndexOfEventValue(EventType eventType)
        {
            int index = 0;
            // Type.GetType with a bare full name resolves only in the calling assembly or
            // mscorlib. A null result falls through to the string branch.
            Type type = Type.GetType(eventType.TypeName);

            // Integer events store the combo position, as GetEvent writes it. For example, stored
            // 2 selects the third name. The stored number must be below the item count.
            if (type == typeof(IntegerValue))
            {
                IntValueType intValue = eventType.Value.As<IntValueType>();
                index = intValue.Value;
            }
            else    // Must be a string class
            {
                StringValueType stringValue = eventType.Value.As<StringValueType>();

                // An unmatched string falls back to index 0.
                for (int i = 0; i < m_valueCombo.Items.Count; i++)
                {
                    if (m_valueCombo.Items[i].ToString() == stringValue.Value)
                    {
                        index = i;
                        break;
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// Return all the enumeration values for an event.
        /// </summary>
        /// <param name="eventName"></param>
        /// <returns></returns>
        private string[] GetEventEnumValues(string eventName)
        {
            // An unknown event yields no values.
            string[] values = new string[0];

            if (m_availableEvents.ContainsKey(eventName))
            {
                // UIType must be an enum. Enum.GetNames orders names by underlying value.
                Type myType = m_availableEvents[eventName].UIType;
                values = Enum.GetNames(myType);
            }

            return values;
        }

        #region Event Handling

        /// <summary>
        /// Fired when a value transition into the Isolate structure.
        /// </summary>
        public event SubmitValue valueSubmitted;

        #endregion

        /// <summary>
        /// Gets the configured event.
        /// </summary>
        public EventType Event
        {
            get { return GetEvent(); }
        }

        /// <summary>
        /// Gets the select Event from the user selections.
        /// </summary>
        /// <returns></returns>
        public EventType GetEvent()
        {
            // A node is always returned. Name, TypeName and Value stay unset unless both combos
            // have a selection.
            EventType eventType = new DomNode(Schema.eventType.Type).As<EventType>();

            if (this.m_nameCombo.SelectedItem != null && this.m_valueCombo.SelectedItem != null)
            {
                string eventName = this.m_nameCombo.SelectedItem.ToString();
                string eventValue = this.m_valueCombo.SelectedItem.ToString();
                int index = this.m_valueCombo.SelectedIndex;

                // Type decides how the value is stored, while UIType (in GetEventEnumValues)
                // supplies the names.
                Type myType = m_availableEvents[eventName].Type;

                eventType.Name = eventName;
                eventType.TypeName = myType.FullName;

                // The position is stored, not the enum's value. For enum {A=10, B=20}, choosing B
                // stores 1.
                if (myType == typeof(IntegerValue))
                {
                    IntValueType iValue = new DomNode(Schema.intValueType.Type).As<IntValueType>();
                    iValue.Value = index;
                    eventType.Value = iValue.As<DomNode>();
                }
                else // if it's a string value
                {
                    StringValueType sValue = new DomNode(Schema.stringValueType.Type).As<StringValueType>();
                    sValue.Value = eventValue;
                    eventType.Value = sValue.As<DomNode>();
                }
            }

            return eventType;
        }

        /// <summary>
        /// Submits the RepertoireEvent to the form.
        /// </summary>
        private void RaiseValueSubmitted()
        {
            if (null != valueSubmitted)
            {
                // Passes the control itself, and subscribers read the event through GetEvent.
                valueSubmitted(this);
            }
        }

        private void m_nameCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            m_valueCombo.Items.Clear();
            m_valueCombo.Items.AddRange(GetEventEnumValues(m_nameCombo.SelectedItem.ToString()));
            // Every listed event must have at least one enum name. An empty list makes index 0
            // invalid.
            m_valueCombo.SelectedIndex = 0;
        }

        /// <summary>
        /// Submits the Event control when the value is clicked.
        /// </summary>
        private void m_valueCombo_DropDownClosed(object sender, EventArgs e)
        {
            // Submission happens only when the value drop-down closes, even without a change. Name
            // changes and code-set indices never submit.
            RaiseValueSubmitted();
        }
    }
}

/*---------------------------------------------------------------------------------------
*  PLEASE PLACE ALL INCLUDES AND NAMESPACES INSIDE THE '#if' DIRECTIVE TO AVOID CONFLICTS
*---------------------------------------------------------------------------------------*/
#if LanvalioScripting_EXPORT_DLL
using System;
using System.Linq;
using Belravel.Atf.Dom;
using Home.Scripting.Attributes;
using Home.Object;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.IO.Adapters;
using Home.Editors.RepertoireEditor.Runtime;

namespace LanvalioApi.RepertoireEditor
{
    [LanvalioVersion("1.70")]
    [LanvalioAccess(LanvalioAccessType.Anyone)]
    [LanvalioClassDocAttribute("RepertoireEvent", "")]
    [LanvalioAuthor("script.author@mail.example")]
    [LANVALIOLibrary("Repertoire")]
    public class RepertoireEvent
    {
        private Home.Editors.RepertoireEditor.Runtime.RepertoireEvent m_data;

        internal RepertoireEvent(EventType repertoireEvent)
        {
            m_data = EventAdapter.Export(repertoireEvent);
        }

        internal RepertoireEvent(Home.Editors.RepertoireEditor.Runtime.RepertoireEvent repertoireEvent)
        {
            m_data = repertoireEvent;
        }

        internal bool Validate(string value)
        {
            if (!String.IsNullOrEmpty(value) &&
                 Values != null && Values.Contains(value))
            {
                return true;
            }
            throw new Exception(String.Format("Unable to set event \"{0}\" to \"{1}\". Possible values are : \"{2}\"", m_data.Name, value, String.Join("\", \"", Values)));
        }

        internal string GetValue(RepertoireValueType value)
        {
            string repertoireName = string.Empty;
            if (value != null)
            {
                if (value.Is<StringValueType>())
                {
                    repertoireName = value.As<StringValueType>().Value;
                }
                if (value.Is<IntValueType>())
                {
                    int index = value.As<IntValueType>().Value;
                    if (index < this.Values.Length)
                    {
                        repertoireName = Values[index];
                    }
                }
            }
            return repertoireName;
        }

        internal EventType GetData(IObjectDef objectDef, string value)
        {
            if (m_data == null || value == null)
            {
                throw new NullReferenceException();
            }
            
            if (Validate(value))
            {
                EventType eventType = EventAdapter.Import(objectDef, new Event(m_data.Name, m_data.Type));
                if (m_data.Type == typeof(Home.Editors.RepertoireEditor.Runtime.IntegerValue))
                {
                    IntValueType intValue = new DomNode(Home.Editors.RepertoireEditor.Schema.intValueType.Type).As<IntValueType>();
                    intValue.Value = (int)Enum.Parse(m_data.UIType, value);
                    eventType.Value = intValue.As<DomNode>();
                }
                else
                {
                    StringValueType stringValue = new DomNode(Home.Editors.RepertoireEditor.Schema.stringValueType.Type).As<StringValueType>();
                    stringValue.Value = value;
                    eventType.Value = stringValue.As<DomNode>();
                }

                return eventType;
            }
            
            return null;
        }

        /// <summary>
        /// The name of the event
        /// </summary>
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Anyone)]
        [LanvalioPropertyDoc("Name", "The name of the event")]
        public string Name
        {
            get { return m_data == null ? String.Empty : m_data.Name; }
        }

        /// <summary>
        /// The values that this event can be set
        /// </summary>
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Anyone)]
        [LanvalioPropertyDoc("Values", "The values that this event can be set")]
        public string[] Values
        {
            get 
            {
                if (m_data != null && m_data.UIType != null && m_data.UIType.IsEnum)
                {
                    return Enum.GetNames(m_data.UIType); 
                }
                return null;
            }
        }
    }
}
#endif // LanvalioScripting_EXPORT_DLL

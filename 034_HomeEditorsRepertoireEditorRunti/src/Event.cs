/*
 * Pairs an event name with the value type it accepts; CanAssignFrom is true only when a value's
 * runtime type equals that type exactly, so even a subclass does not match.
 */
using System;
namespace Home.Editors.RepertoireEditor.Runtime {
    public class Event {
        protected string m_name;
        protected Type m_type;
        public Event(string name , Type type ) {
            m_name = name;
            m_type = type;
        }
        public string Name {
            get { return m_name;}
        }
        public Type Type {
            get { return m_type; }
            set { m_type = value; }
        }
        public bool CanAssignFrom( RepertoireValue value ) {
            return m_type.Equals( value.GetType() );
        }
    }
}

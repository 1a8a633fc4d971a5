/*
 * Pairs a register name with the value type it holds; CanCompare is true only when a value's
 * runtime type equals that type exactly, and SetRegister relies on it during export.
 */
using System;
namespace Home.Editors.RepertoireEditor.Runtime {
    public class Register {
        private string m_name;
        private Type m_type;
        public Register(string name, Type type) {
            m_name = name;
            m_type= type;
        }
        public string Name {
            get { return m_name; }
        }
        public Type Type {
            get { return m_type; }
            set { m_type = value; }
        }
        public bool CanCompare( RepertoireValue value ) {
            return m_type.Equals( value.GetType() );
        }
    }
}

/*
 * Describes one register from the config: its name, its value type, an optional UI type, and
 * whether it may be read or written externally.
 */
using System;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// Reperatoire register class. Defines a register type and name
    /// </summary>
    public class RepertoireRegister
    {
        private string m_name;
        private Type m_type;
        private Type m_uiType;
        private bool m_externalGet;
        private bool m_externalSet;

        public RepertoireRegister(string name, Type type, Type uiType, bool externalGet, bool externalSet)
        {
            m_name = name;
            // Type can be null when the config named a type unknown to both the value types and
            // the enums. UIType is null when no ui_type was given or it was unknown.
            m_type = type;
            m_uiType = uiType;
            m_externalGet = externalGet;
            m_externalSet = externalSet;
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public Type Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public Type UIType
        {
            get { return m_uiType; }
            set { m_uiType = value; }
        }

        public bool ExternalSet
        {
            get { return m_externalSet; }
            set { m_externalSet = value; }
        }

        public bool ExternalGet
        {
            get { return m_externalGet; }
            set { m_externalGet = value; }
        }
    }
}

using System;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// A register declared in the editor config (registers section). The repertoire may always
    /// read and write it; scripts may where the config allows external get / set.
    /// </summary>
    public class ConfigDefinedRegister : IRegister
    {
        private RepertoireRegister m_register;

        public ConfigDefinedRegister(RepertoireRegister register)
        {
            m_register = register;
        }

        public string Name { get { return m_register.Name; } set { ReadOnly(); } }
        public bool RepertoireRead { get { return true; } set { ReadOnly(); } }
        public bool RepertoireWrite { get { return true; } set { ReadOnly(); } }
        public bool LuaRead { get { return m_register.ExternalGet; } set { ReadOnly(); } }
        public bool LuaWrite { get { return m_register.ExternalSet; } set { ReadOnly(); } }
        public bool InternalOnly { get { return false; } }
        public bool IsCore { get { return true; } }
        public object Min { get { return null; } set { ReadOnly(); } }
        public object Max { get { return null; } set { ReadOnly(); } }

        /// <summary>
        /// The value type the register holds (IntegerValue, NumberValue, ...).
        /// </summary>
        public Type BaseType { get { return m_register.Type; } }
        public Type UIType { get { return m_register.UIType; } }

        /// <summary>
        /// The names of the register's enum, comma separated, when it has one.
        /// </summary>
        public string Values
        {
            get { return (m_register.UIType != null && m_register.UIType.IsEnum) ? string.Join(",", Enum.GetNames(m_register.UIType)) : string.Empty; }
            set { ReadOnly(); }
        }

        public bool CanCompare(object obj)
        {
            return obj != null && obj.GetType() == m_register.Type;
        }

        public bool IsTypeNumeric()
        {
            return m_register.Type == typeof(IntegerValue) || m_register.Type == typeof(NumberValue);
        }

        /// <summary>
        /// Config registers belong to the config file and can't be changed or deleted from the
        /// editor.
        /// </summary>
        public void Delete()
        {
            throw new InvalidOperationException("The config defined register " + Name + " can not be deleted");
        }

        private void ReadOnly()
        {
            throw new InvalidOperationException("The config defined register " + Name + " can not be changed");
        }
    }
}

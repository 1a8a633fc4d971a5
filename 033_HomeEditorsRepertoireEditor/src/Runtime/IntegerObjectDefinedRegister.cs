/*
 * An integer register stored in an object bag. Its minimum and maximum are kept as strings under
 * the schema keys in m_data. The constructors that take min and max write both values; the others
 * wrap existing data, for example when registers are read back from an object definition.
 */
using System;

namespace Home.Editors.RepertoireEditor.Runtime
{
    public class IntegerObjectDefinedRegister : ObjectDefinedRegister, IRegister
    {
        public IntegerObjectDefinedRegister(Object.IObjectDef objectDef, Object.ObjectBag data, string name, bool repertoireRead, bool repertoireWrite, bool luaRead, bool luaWrite, int min, int max)
            : base(objectDef, data, name, repertoireRead, repertoireWrite, luaRead, luaWrite)
        {
            m_data[RepertoireRegisterSchemaNames.s_minValueKey] = min.ToString();
            m_data[RepertoireRegisterSchemaNames.s_maxValueKey] = max.ToString();
        }

        public IntegerObjectDefinedRegister(Object.IObjectDef objectDef, Object.ObjectBag data)
            : base(objectDef, data)
        {
        }

        public IntegerObjectDefinedRegister(Object.IObjectDef objectDef, Object.IParentable parentable, string name, bool repertoireRead, bool repertoireWrite, bool luaRead, bool luaWrite, int min, int max)
            : base(objectDef, parentable, name, repertoireRead, repertoireWrite, luaRead, luaWrite)
        {
            m_data[RepertoireRegisterSchemaNames.s_minValueKey] = min.ToString();
            m_data[RepertoireRegisterSchemaNames.s_maxValueKey] = max.ToString();
        }

        public IntegerObjectDefinedRegister(Object.IObjectDef objectDef, Object.IParentable parentable)
            : base(objectDef, parentable)
        {
        }

        /// <summary>
        /// Throws once the backing data is gone. A missing or empty value reads as 0, and anything
        /// else is parsed with Convert.ToInt32 and returned boxed. For example, a stored "10" reads
        /// back as the int 10.
        /// </summary>
        public object Min
        {
            get
            {
                if (m_data == null) throw new Exception(s_deletedException);
                string val = (string)m_data[RepertoireRegisterSchemaNames.s_minValueKey];
                if (string.IsNullOrEmpty(val)) return 0;
                return Convert.ToInt32(val);
            }
            // Stores value.ToString(), so the getter must be able to parse whatever is written
            // here as an Int32.
            set
            {
                if (m_data == null) throw new Exception(s_deletedException);
                m_data[RepertoireRegisterSchemaNames.s_minValueKey] = value.ToString();
            }
        }

        public object Max
        {
            get
            {
                if (m_data == null) throw new Exception(s_deletedException);
                string val = (string)m_data[RepertoireRegisterSchemaNames.s_maxValueKey];
                if (string.IsNullOrEmpty(val)) return 0;
                return Convert.ToInt32(val);
            }
            set
            {
                if (m_data == null) throw new Exception(s_deletedException);
                m_data[RepertoireRegisterSchemaNames.s_maxValueKey] = value.ToString();
            }
        }

        /// <summary>
        /// Always reports IntegerValue; the setter ignores assignments.
        /// </summary>
        public Type BaseType
        {
            get
            {
                return typeof(IntegerValue);
            }
            set
            {
            }
        }

        public Type UIType
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public string Values
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Attaches a new register to the object's integer register list, with all four read and
        /// write flags set and min and max both 0.
        /// </summary>
        public static IntegerObjectDefinedRegister Create(Object.IObjectDef obj, string name)
        {
            Object.ObjectList list = ObjectDefinedRegisterHelper.GetObjectList(obj, RepertoireRegisterSchemaNames.s_integerRegistersKey);
            return new IntegerObjectDefinedRegister(obj, (Object.IParentable)list, name, true, true, true, true, 0, 0);
        }

        /// <summary>
        /// Only a boxed int counts. A long 5L or a double 5.0 returns false.
        /// </summary>
        public bool CanCompare(object obj)
        {
            if (obj is int)
                return true;
            return false;
        }

        public bool IsTypeNumeric()
        {
            return true;
        }
    }
}

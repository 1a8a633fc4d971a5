/*
 * Shared storage for registers that live inside an object definition. Each register is an
 * ObjectBag whose fields are read and written by string keys, and RepertoireRegisterSchemaNames
 * holds those keys along with the names of the lists each register kind is filed in.
 * ObjectDefinedRegister keeps the bag and its owning definition and offers the name and four
 * access flags common to every kind. It can also remove its bag from its parent list, after which
 * every keyed accessor throws. Subclasses add the kind-specific IRegister members on top.
 */
using System;
using Home.Object;
using System.Collections.Generic;


namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// Field keys inside each register bag, plus the list keys under which each register kind is
    /// grouped.
    /// </summary>
    public class RepertoireRegisterSchemaNames
    {
        public static string s_repertoireKey = "repertoire";

        public static string s_animRegistersKey = "anim_registers";
        public static string s_stringRegistersKey = "string_registers";
        public static string s_boolRegistersKey = "bool_registers";
        public static string s_numberRegistersKey = "number_registers";
        public static string s_integerRegistersKey = "integer_registers";

        public static string s_minValueKey = "min_value";
        public static string s_maxValueKey = "max_value";
        public static string s_nameKey = "name";
        public static string s_luaReadKey = "lua_read";
        public static string s_luaWriteKey = "lua_write";
        public static string s_repertoireReadKey = "repertoire_read";
        public static string s_repertoireWriteKey = "repertoire_write";
        public static string s_valuesKey = "values";
    }

    public class ObjectDefinedRegister
    {
        /// <summary>
        /// Owning definition; new bags are created through it.
        /// </summary>
        protected IObjectDef m_object;
        /// <summary>
        /// The register's bag; it is null once Delete has removed it, and the accessors treat that
        /// as deleted.
        /// </summary>
        protected ObjectBag m_data;

        public ObjectDefinedRegister(IObjectDef objectDef, ObjectBag data, string name, bool repertoireRead, bool repertoireWrite, bool luaRead, bool luaWrite)
        {
            m_object = objectDef;
            m_data = data;
            // Writes the name and flags into a caller-supplied bag, overwriting any values already
            // there.
            m_data[RepertoireRegisterSchemaNames.s_nameKey] = name;
            m_data[RepertoireRegisterSchemaNames.s_repertoireReadKey] = repertoireRead;
            m_data[RepertoireRegisterSchemaNames.s_repertoireWriteKey] = repertoireWrite;
            m_data[RepertoireRegisterSchemaNames.s_luaReadKey] = luaRead;
            m_data[RepertoireRegisterSchemaNames.s_luaWriteKey] = luaWrite;
        }

        /// <summary>
        /// Adopts an existing bag as it is and writes nothing.
        /// </summary>
        public ObjectDefinedRegister(IObjectDef objectDef, ObjectBag data)
        {
            m_object = objectDef;
            m_data = data;
        }

        public ObjectDefinedRegister(IObjectDef objectDef, IParentable parentable, string name, bool repertoireRead, bool repertoireWrite, bool luaRead, bool luaWrite)
        {
            m_object = objectDef;
            // A new bag named "register" is created by the definition under parentable.
            m_data = objectDef.AddObjectBag("register", parentable);
            m_data[RepertoireRegisterSchemaNames.s_nameKey] = name;
            m_data[RepertoireRegisterSchemaNames.s_repertoireReadKey] = repertoireRead;
            m_data[RepertoireRegisterSchemaNames.s_repertoireWriteKey] = repertoireWrite;
            m_data[RepertoireRegisterSchemaNames.s_luaReadKey] = luaRead;
            m_data[RepertoireRegisterSchemaNames.s_luaWriteKey] = luaWrite;
        }

        public ObjectDefinedRegister(IObjectDef objectDef, IParentable parentable)
        {
            m_object = objectDef;
            m_data = objectDef.AddObjectBag("register", parentable);
        }

        public string Name
        {
            // Convert.ToString turns a null name into an empty string rather than null.
            get { if (m_data == null) throw new Exception(s_deletedException); return Convert.ToString(m_data[RepertoireRegisterSchemaNames.s_nameKey]); }
            set { if (m_data == null) throw new Exception(s_deletedException); m_data[RepertoireRegisterSchemaNames.s_nameKey] = value; }
        }

        public bool RepertoireRead
        {
            // A null flag reads as false, since Convert.ToBoolean maps null to false.
            get { if (m_data == null) throw new Exception(s_deletedException); return Convert.ToBoolean(m_data[RepertoireRegisterSchemaNames.s_repertoireReadKey]); }
            set { if (m_data == null) throw new Exception(s_deletedException); m_data[RepertoireRegisterSchemaNames.s_repertoireReadKey] = value; }
        }

        public bool RepertoireWrite
        {
            get { if (m_data == null) throw new Exception(s_deletedException); return Convert.ToBoolean(m_data[RepertoireRegisterSchemaNames.s_repertoireWriteKey]); }
            set { if (m_data == null) throw new Exception(s_deletedException); m_data[RepertoireRegisterSchemaNames.s_repertoireWriteKey] = value; }
        }

        public bool LuaRead
        {
            get { if (m_data == null) throw new Exception(s_deletedException); return Convert.ToBoolean(m_data[RepertoireRegisterSchemaNames.s_luaReadKey]); }
            set { if (m_data == null) throw new Exception(s_deletedException); m_data[RepertoireRegisterSchemaNames.s_luaReadKey] = value; }
        }

        public bool LuaWrite
        {
            get { if (m_data == null) throw new Exception(s_deletedException); return Convert.ToBoolean(m_data[RepertoireRegisterSchemaNames.s_luaWriteKey]); }
            set { if (m_data == null) throw new Exception(s_deletedException); m_data[RepertoireRegisterSchemaNames.s_luaWriteKey] = value; }
        }

        /// <summary>
        /// Registers defined here are never internal-only or core; both flags are constant false.
        /// </summary>
        public bool InternalOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Exposes the raw bag, which is null after Delete.
        /// </summary>
        public ObjectBag ObjectBag
        {
            get { return m_data; }
        }

        public void Delete()
        {
            // Deletion happens only when the bag sits in an ObjectList; otherwise nothing changes
            // and the register keeps working.
            if (m_data.Parent != null && m_data.Parent is ObjectList)
            {
                ObjectList parent = (ObjectList)m_data.Parent;
                parent.Remove(m_data);
                m_data = null; // this will cause everything to throw to let the outside world know
            }
        }

        public bool IsCore
        {
            get { return false; }
        }

        /// <summary>
        /// Message used by every accessor that finds the bag gone.
        /// </summary>
        protected static string s_deletedException = "Register has been deleted";
    }
}

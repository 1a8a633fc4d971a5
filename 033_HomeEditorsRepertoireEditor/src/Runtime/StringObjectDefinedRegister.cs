/*
 * Register kind for text values, stored in an object bag through ObjectDefinedRegister. Besides
 * the shared name and flags, it keeps one string under the values key. Its bounds and UI type are
 * always null and ignore writes. BaseType reports StringValue, which the register tree labels
 * "String". Create files a new register in the definition's string_registers list.
 */
using System;
using Home.Object;


namespace Home.Editors.RepertoireEditor.Runtime
{
    public class StringObjectDefinedRegister : ObjectDefinedRegister, IRegister
    {

        public StringObjectDefinedRegister(IObjectDef objectDef, ObjectBag data, string name, bool repertoireRead, bool repertoireWrite, bool luaRead, bool luaWrite)
            : base(objectDef, data, name, repertoireRead, repertoireWrite, luaRead, luaWrite)
        {
        }

        /// <summary>
        /// Creates a fresh bag under parentable without writing a name or flags; until they are
        /// set, they read back as empty and false.
        /// </summary>
        public StringObjectDefinedRegister(IObjectDef objectDef, IParentable parentable)
            : base(objectDef, parentable)
        {
        }

        public StringObjectDefinedRegister(IObjectDef objectDef, IParentable parentable, string name, bool repertoireRead, bool repertoireWrite, bool luaRead, bool luaWrite)
            : base(objectDef, parentable, name, repertoireRead, repertoireWrite, luaRead, luaWrite)
        {
        }

        /// <summary>
        /// Wraps an existing bag without writing to it.
        /// </summary>
        public StringObjectDefinedRegister(IObjectDef objectDef, ObjectBag data)
            : base(objectDef, data)
        {
        }

        #region IRegister Members

        public object Min
        {
            get { return null; }
            set { }
        }

        public object Max
        {
            get { return null; }
            set { }
        }

        public Type BaseType
        {
            get { return typeof(StringValue); }
            set { }
        }

        public Type UIType
        {
            get { return null; }
            set { }
        }

        public string Values
        {
            // A deleted register throws. The stored object is cast straight to string, so if the
            // bag holds null there the getter returns null, not an empty string, and
            // StringRegisterNode passes it on unchanged.
            get { if (m_data == null) throw new Exception(s_deletedException); return (string)m_data[RepertoireRegisterSchemaNames.s_valuesKey]; }
            set { if (m_data == null) throw new Exception(s_deletedException); m_data[RepertoireRegisterSchemaNames.s_valuesKey] = value; }
        }

        public static StringObjectDefinedRegister Create(IObjectDef obj, string name)
        {
            // All four access flags start true for a new string register.
            ObjectList list = ObjectDefinedRegisterHelper.GetObjectList(obj, RepertoireRegisterSchemaNames.s_stringRegistersKey);

            return new StringObjectDefinedRegister(
                                                                                    obj,
                                                                                    (IParentable)list,
                                                                                    name,
                                                                                    true,
                                                                                    true,
                                                                                    true,
                                                                                    true);
        }

        public bool CanCompare(object obj)
        {
            // Only actual strings match; a number or a char is rejected.
            if (obj is String)
                return true;

            return false;
        }

        public bool IsTypeNumeric()
        {
            return false;
        }
        #endregion


    }
}

/*
 * Register kind for true/false values, stored in an object bag through the shared
 * ObjectDefinedRegister base. It has no bounds, UI type or value list, so those IRegister members
 * return null and ignore writes. BaseType reports BooleanValue, which the register tree labels
 * "Boolean". Create makes a new register in the object definition's bool_registers list.
 */
using System;
using Home.Object;


namespace Home.Editors.RepertoireEditor.Runtime
{
    public class BooleanObjectDefinedRegister : ObjectDefinedRegister, IRegister
    {

        public BooleanObjectDefinedRegister(IObjectDef objectDef, ObjectBag data, string name, bool repertoireRead, bool repertoireWrite, bool luaRead, bool luaWrite)
            : base(objectDef, data, name, repertoireRead, repertoireWrite, luaRead, luaWrite)
        {
        }

        /// <summary>
        /// Wraps an existing bag without touching its fields.
        /// </summary>
        public BooleanObjectDefinedRegister(IObjectDef objectDef, ObjectBag data)
            : base(objectDef, data)
        {
        }

        /// <summary>
        /// Creates a fresh bag under parentable and writes the name and access flags into it.
        /// </summary>
        public BooleanObjectDefinedRegister(IObjectDef objectDef, IParentable parentable, string name, bool repertoireRead, bool repertoireWrite, bool luaRead, bool luaWrite)
            : base(objectDef, parentable, name, repertoireRead, repertoireWrite, luaRead, luaWrite)
        {
        }

        public BooleanObjectDefinedRegister(IObjectDef objectDef, IParentable parentable)
            : base(objectDef, parentable)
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
            // BaseType is fixed by the class; setting it has no effect.
            get { return typeof(BooleanValue); }
            set { }
        }

        public Type UIType
        {
            get { return null; }
            set { }
        }

        public string Values
        {
            get { return null; }
            set { }
        }

        public static BooleanObjectDefinedRegister Create(IObjectDef obj, string name)
        {
            // New boolean registers go into the list under the bool_registers key, with all four
            // read and write flags turned on.
            ObjectList list = ObjectDefinedRegisterHelper.GetObjectList(obj, RepertoireRegisterSchemaNames.s_boolRegistersKey);

            return new BooleanObjectDefinedRegister(
                                                                                    obj,
                                                                                    (IParentable)list,
                                                                                    name,
                                                                                    true,
                                                                                    true,
                                                                                    true,
                                                                                    true);
        }

        #endregion


        #region IRegister Members

        public bool CanCompare(object obj)
        {
            // Only a boxed bool matches; an int 1 or the string "true" does not.
            if (obj is Boolean)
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

/*
 * Register kind for floating-point values with a lower and an upper bound, kept as text in the
 * register's object bag under min_value and max_value. The constructors that take min and max
 * write both bounds after the base constructor has set the name and flags, while the plain
 * wrapping constructors leave the bag as it is. Min and Max read the text back as float. Create
 * adds a register with the range -1 to 1 to the definition's number_registers list.
 */
using System;
using Home.Object;


namespace Home.Editors.RepertoireEditor.Runtime
{
    public class NumberObjectDefinedRegister : ObjectDefinedRegister, IRegister
    {

        public NumberObjectDefinedRegister(IObjectDef objectDef, ObjectBag data, string name, bool repertoireRead, bool repertoireWrite, bool luaRead, bool luaWrite, float min, float max)
            : base(objectDef, data, name, repertoireRead, repertoireWrite, luaRead, luaWrite)
        {
            // Bounds are written with float.ToString, which uses the current culture, and
            // Convert.ToSingle parses them back under the same culture.
            m_data[RepertoireRegisterSchemaNames.s_minValueKey] = min.ToString();
            m_data[RepertoireRegisterSchemaNames.s_maxValueKey] = max.ToString();
        }

        /// <summary>
        /// Wraps an existing bag and leaves any stored bounds as they are.
        /// </summary>
        public NumberObjectDefinedRegister(IObjectDef objectDef, ObjectBag data)
            : base(objectDef, data)
            {
            }

        public NumberObjectDefinedRegister(IObjectDef objectDef, IParentable parentable, string name, bool repertoireRead, bool repertoireWrite, bool luaRead, bool luaWrite, float min, float max)
            : base(objectDef, parentable, name, repertoireRead, repertoireWrite, luaRead, luaWrite)
        {
            m_data[RepertoireRegisterSchemaNames.s_minValueKey] = min.ToString();
            m_data[RepertoireRegisterSchemaNames.s_maxValueKey] = max.ToString();
        }

        public NumberObjectDefinedRegister(IObjectDef objectDef, IParentable parentable)
            : base(objectDef, parentable)
        {
        }

        #region IRegister Members

        public object Min
        {
            // A deleted register has no bag, so any access throws. A null or empty bound reads as
            // 0f, and "0.5" reads as 0.5f. NumberRegisterNode turns this boxed float into a
            // double.
            get { if (m_data == null) throw new Exception(s_deletedException);
                  string value = (string)(m_data[RepertoireRegisterSchemaNames.s_minValueKey]);
                  if(string.IsNullOrEmpty(value))
                      return 0f; 
                  return Convert.ToSingle(value); }
            // Any object is accepted and stored through its ToString, so a double 2.5 and a string
            // "2.5" give the same text in the same culture.
            set { if (m_data == null) throw new Exception(s_deletedException); m_data[RepertoireRegisterSchemaNames.s_minValueKey] = value.ToString(); }
        }

        public object Max
        {
            get { if (m_data == null) throw new Exception(s_deletedException);
                  string value = (string)(m_data[RepertoireRegisterSchemaNames.s_maxValueKey]);
                  if (string.IsNullOrEmpty(value))
                      return 0f;
                  return Convert.ToSingle(value);
            }
            set { if (m_data == null) throw new Exception(s_deletedException); m_data[RepertoireRegisterSchemaNames.s_maxValueKey] = value.ToString(); }
        }

        public Type BaseType
        {
            get { return typeof(NumberValue); }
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

        public static NumberObjectDefinedRegister Create(IObjectDef obj, string name)
        {
            // All four access flags start true, and the -1 and 1 arguments become the stored min
            // and max text.
            ObjectList list = ObjectDefinedRegisterHelper.GetObjectList(obj, RepertoireRegisterSchemaNames.s_numberRegistersKey);

            return new NumberObjectDefinedRegister(
                                                                                    obj,
                                                                                    (IParentable)list,
                                                                                    name,
                                                                                    true,
                                                                                    true,
                                                                                    true,
                                                                                    true,
                                                                                    -1f,
                                                                                    1f);
        }

        #endregion


        #region IRegister Members

        public bool CanCompare(object obj)
        {
            // Accepts boxed float and double values; an int such as 5 is not comparable.
            if (obj is float || obj is Single || obj is Double)
                return true;

            return false;
        }

        public bool IsTypeNumeric()
        {
            return true;
        }

        #endregion
    }
}

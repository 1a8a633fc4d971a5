/*
 * Tree-model nodes that expose an IRegister's fields as bindable properties for the register tree,
 * with one subclass per register kind. Every property reads and writes straight through to the
 * wrapped register, so an edit made in the tree lands in the register and no copy is kept here.
 * The base class carries the shared name, type label and four access flags. StringRegisterNode
 * adds the value list, while IntegerRegisterNode and NumberRegisterNode add Min and Max as
 * doubles, converting to and from whatever the register stores.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;

using Home.Editors.RepertoireEditor.Runtime;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Registers
{
    public class AnimationRegisterNode : Node
    {
        /// <summary>
        /// Wrapped register; subclasses read their extra fields from it as well.
        /// </summary>
        protected IRegister m_data;

        public AnimationRegisterNode(IRegister register)
        {
            m_data = register;
        }

        public Image Icon
        {
            // Every node shows the same 16-pixel repertoire image, whatever its register kind.
            get { return Belravel.Atf.ResourceUtil.GetImage16(Resources.RepertoireImage); }
            set { return; }
        }

        public string Name
        {
            get { return m_data.Name; }
            set { m_data.Name = value; }
        }

        public string Type
        {
            get
            {
                // Maps the four known value types to short labels; any other type falls back to
                // its class name without namespace.
                if (m_data.BaseType == typeof(NumberValue))
                    return "Number";
                else if (m_data.BaseType == typeof(IntegerValue))
                    return "Integer";
                else if (m_data.BaseType == typeof(StringValue))
                    return "String";
                else if (m_data.BaseType == typeof(BooleanValue))
                    return "Boolean";
                else
                    return m_data.BaseType.Name;
            }
        }

        public bool LuaRead
        {
            get { return m_data.LuaRead; }
            set { m_data.LuaRead = value; }
        }

        public bool LuaWrite
        {
            get { return m_data.LuaWrite; }
            set { m_data.LuaWrite = value; }
        }

        public bool RepertoireRead
        {
            get { return m_data.RepertoireRead; }
            set { m_data.RepertoireRead = value; }
        }

        public bool RepertoireWrite
        {
            get { return m_data.RepertoireWrite; }
            set { m_data.RepertoireWrite = value; }
        }

        public IRegister Data
        {
            get { return m_data; }
        }
    }

    public class StringRegisterNode : AnimationRegisterNode
    {
        public StringRegisterNode(IRegister register)
            : base(register)
        {
        }

        public string Values
        {
            get { return m_data.Values; }
            set { m_data.Values = value; }
        }
    }

    public class IntegerRegisterNode : AnimationRegisterNode
    {
        public IntegerRegisterNode(IRegister register)
            : base(register)
        {
        }

        public double Min
        {
            get
            {
                if (m_data.Min is string)
                {
                    string value = m_data.Min as string;
                    if (string.IsNullOrEmpty(value))
                        return 0;
                }
                return Convert.ToDouble(m_data.Min);
            }
            set
            {
                // The bound is rounded to a whole number before it is stored as text;
                // Convert.ToInt32 rounds halves to even, so 2.5 is stored as "2" and 3.7 as "4".
                int convertedValue = Convert.ToInt32(value);
                m_data.Min = Convert.ToString(convertedValue);
            }
        }

        public double Max
        {
            get
            {
                if (m_data.Max is string)
                {
                    string value = m_data.Max as string;
                    if (string.IsNullOrEmpty(value))
                        return 0;
                }
                return Convert.ToDouble(m_data.Max);
            }
            set
            {
                int convertedValue = Convert.ToInt32(value);
                m_data.Max = Convert.ToString(convertedValue);
            }
        }
    }

    public class NumberRegisterNode : AnimationRegisterNode
    {
        public NumberRegisterNode(IRegister register)
            : base(register)
        {
        }

        public double Min
        {
            get
            {
                if (m_data.Min is string)
                {
                    string value = m_data.Min as string;
                    if (string.IsNullOrEmpty(value))
                        return 0;
                }

                return Convert.ToDouble(m_data.Min);
            }
            set
            {
                // Stored as text through Convert.ToString, which formats with the current culture;
                // unlike the integer node, no rounding is done.
                m_data.Min = Convert.ToString(value);
            }
        }

        public double Max
        {
            get
            {
                if (m_data.Max is string)
                {
                    string value = m_data.Max as string;
                    if (string.IsNullOrEmpty(value))
                        return 0;
                }

                return Convert.ToDouble(m_data.Max);
            }
            set
            {
                m_data.Max = Convert.ToString(value);
            }
        }
    }
}

/*
 * Builds the editor for setting a register: a register picker above a value editor whose allowed
 * type follows the chosen register. The constructor adapts the passed object to a RegisterType and
 * hands it to Initialize, which clears and rebuilds both child controls. Each submit from the
 * picker runs Initialize again with the submitted register, and that register's own Value seeds
 * the new value editor. Register and Value read from the current children at call time.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Belravel.Atf.Dom;
using Belravel.Atf.Adaptation;

using Home.Editors;
using Home.Object;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.IO.Adapters;
using Home.Editors.RepertoireEditor.ObjectEditor.AnimationRegisters;
using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Base;
using Home.Editors.RepertoireEditor.Editors.TypeControls.ValueTypes.Simple;
using Home.Editors.RepertoireEditor.Controls.Registers;
using Home.Editors.RepertoireEditor.Controls.ValueTypes;

namespace Home.Editors.RepertoireEditor.Editors.TypeControls.Registers
{
    public partial class SetRegisterControl : UserControl
    {
        private RepertoireConfig m_config = null;
        /// <summary>
        /// Registers offered by the document's object definition, keyed by name. The dictionary is
        /// used to check the incoming register and to choose the value editor.
        /// </summary>
        private Dictionary<String, IRegister> m_availableRegisters = null;

        private Document m_document = null;

        private RegisterControl m_registerControl;
        private IValueControl m_valueControl;

        public SetRegisterControl(Document document, object value)
        {
            InitializeComponent();

            m_document = document;

            IObjectDef def = m_document.DocumentProvider != null ? m_document.DocumentProvider.ObjectDef : null;
            m_config = RepertoireConfig.GetInstance();
            m_availableRegisters = RegisterHelper.GetAllRegisters(def);

            // An object that does not adapt to RegisterType gives null, which Initialize turns
            // into a forced first selection.
            RegisterType register = Adapters.As<RegisterType>(value);
            Initialize(register);
        }

        private void Initialize(RegisterType register)
        {
            // Removes the previous picker and value editor, so each call leaves exactly two
            // children.
            m_flowLayoutPanel.Controls.Clear();

            List<DomNodeType> restrictedTypes = new List<DomNodeType>();

            // the current register is invalid
            if (register != null &&  !m_availableRegisters.ContainsKey(register.Name))
            {
                // An unknown register name is dropped, so the picker starts from a forced
                // selection instead.
                register = null;
            }

            // create the register control
            m_registerControl = new RegisterControl(m_document, RegisterControl.RegisterControlContext.SetRegister, register, false);

             // when no register is specified force one
            if (register == null)
            {
                // Selects index 0 and reads the register back, so register.Name below refers to a
                // real entry.
                m_registerControl.ForceSelection(0);
                register = m_registerControl.Register;
            }            

            // Produces a one-item list holding the UI DOM type mapped from the register's runtime
            // BaseType. Unlike the comparison editor, the starting value here comes from
            // register.Value itself.
            restrictedTypes = GetRegisterDomNodeTypes(register.Name);

            // have to reset this with the correct value sadly.
            m_valueControl = new ValueSelectControl("Value", restrictedTypes, register.Value);


            // try to build the enum value control
            if (m_availableRegisters.ContainsKey(register.Name))
            {
                // A register with a UIType replaces the ValueSelectControl with an EnumControl
                // over the same starting value.
                if (m_availableRegisters[register.Name].UIType != null)
                {
                    var registerDomNodeType = GetRegisterDomNodeType(register.Name);
                    var registerType = m_availableRegisters[register.Name].UIType;

                    //enum
                    m_valueControl = new EnumControl(registerType, registerDomNodeType, register.Value);
                }
            }



            // insert the register
            m_flowLayoutPanel.Controls.Add(m_registerControl);
            m_registerControl.Show();

            // insert value control
            m_flowLayoutPanel.Controls.Add(m_valueControl as Control);
            (m_valueControl as Control).Show();

            // The handler is attached to each new picker, so a submit rebuilds the editor for the
            // submitted register.
            m_registerControl.valueSubmitted += new SubmitRegisterHandler(m_registerControl_valueSubmitted);
        }

        /// <summary>
        /// Returns null for a name outside m_availableRegisters instead of letting the dictionary
        /// indexer throw.
        /// </summary>
        private DomNodeType GetRegisterDomNodeType(String registerName)
        {
            if (!m_availableRegisters.ContainsKey(registerName))
            {
                return null;
            }

            Type registerType = m_availableRegisters[registerName].BaseType;
            DomNodeType type = ValueAdapter.RuntimeToUI[registerType];

            return type;
        }

        private List<DomNodeType> GetRegisterDomNodeTypes(String registerName)
        {
            if (!m_availableRegisters.ContainsKey(registerName))
            {
                return null;
            }

            Type registerType = m_availableRegisters[registerName].BaseType;
            DomNodeType type = ValueAdapter.RuntimeToUI[registerType];

            return new List<DomNodeType>() { type };
        }

        void m_registerControl_valueSubmitted(RegisterType register)
        {
            Initialize(register);
        }

        public RegisterType Register
        {
            get
            {
                return m_registerControl.Register;
            }
        }

        /// <summary>
        /// Comes from whichever value editor the last Initialize built, either a ValueSelectControl
        /// or an EnumControl.
        /// </summary>
        public RepertoireValueType Value
        {
            get
            {
                return m_valueControl.Value;
            }
        }
    }
}

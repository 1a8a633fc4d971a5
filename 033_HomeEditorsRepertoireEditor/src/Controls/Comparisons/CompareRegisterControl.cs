/*
 * Builds a row of three child controls for comparing a register: a register picker, a comparison
 * selector, and a value editor whose type follows the chosen register. The constructor takes the
 * starting register, comparison and value from a CompareRegisterType if the passed object adapts
 * to one, then hands them to Initialize. Initialize rebuilds the whole row, and it runs again
 * whenever the picker submits a register. The public properties read from whichever child controls
 * are current.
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

using Home.Editors.RepertoireEditor.Custom.Repertoire.SchemaTypes;

namespace Home.Editors.RepertoireEditor.Controls.Comparisons
{
    public partial class CompareRegisterControl : UserControl
    {
        private RepertoireConfig m_config = null;
        /// <summary>
        /// Registers offered by the document's object definition, keyed by register name; every
        /// register-dependent lookup in this class indexes this dictionary.
        /// </summary>
        private Dictionary<String, IRegister> m_availableRegisters = null;

        private Document m_document = null;

        private RegisterControl m_registerControl;
        private ComparisonTypeControl m_comparisonControl;
        private IValueControl m_valueControl;

        public CompareRegisterControl(Document document, object value)
        {
            m_document = document;

            IObjectDef def = m_document.DocumentProvider != null ? m_document.DocumentProvider.ObjectDef : null;
            m_availableRegisters = RegisterHelper.GetAllRegisters(def);

            // declare the default state
            RegisterType register = null;
            String comparison = String.Empty;
            DomNode valueNode = null;

            // Must run before Initialize, which fills the m_flowLayoutPanel created here.
            InitializeComponent();

            // An object that does not adapt to CompareRegisterType keeps the empty defaults above,
            // so the row starts from a forced first register.
            CompareRegisterType compareRegister = Adapters.As<CompareRegisterType>(value);
            if (compareRegister != null)
            {                               
                register = compareRegister.Register;
                comparison = compareRegister.ComparisonType;
                valueNode = compareRegister.Value.DomNode;
            }

            Initialize(register, comparison, valueNode); 
        }

        /// <summary>
        /// Each call replaces all three child controls with new instances built from the arguments.
        /// </summary>
        private void Initialize(RegisterType register, String comparison, DomNode value)
        {
            m_flowLayoutPanel.Controls.Clear();

            List<DomNodeType> restrictedTypes = null;

            // the current register is invalid
            if (register != null && !m_availableRegisters.ContainsKey(register.Name))
            {
                // The comparison and value belong to the dropped register, so they are reset along
                // with it.
                register = null;
                comparison = String.Empty;
                value = null;
            }

            // create the register control
            m_registerControl = new RegisterControl(m_document, RegisterControl.RegisterControlContext.GetRegister, register, false);

            // when no register is specified force one
            if (register == null)
            {
                // Selects index 0 in the picker and reads the resulting register back, so the
                // steps below have a register name to look up.
                m_registerControl.ForceSelection(0);
                register = m_registerControl.Register;
            }            

            // Maps the register's runtime BaseType through ValueAdapter.RuntimeToUI to a one-item
            // list that limits the value editor to that UI type.
            restrictedTypes = GetRegisterDomNodeTypes(register.Name);

            // have to reset this with the correct value sadly.
            m_valueControl = new ValueSelectControl("Value", restrictedTypes, value);


            // try to build the enum value control
            if (register != null && m_availableRegisters.ContainsKey(register.Name))
            {
                // A register with a UIType gets an EnumControl, which replaces the
                // ValueSelectControl just built.
                if (m_availableRegisters[register.Name].UIType != null)
                {
                    var registerDomNodeType = GetRegisterDomNodeType(register.Name);
                    var registerType = m_availableRegisters[register.Name].UIType;

                    //enum
                    m_valueControl = new EnumControl(registerType, registerDomNodeType, value);
                }
            }


            // create the comparison control
            m_comparisonControl = new ComparisonTypeControl(comparison);


            // insert the register
            m_flowLayoutPanel.Controls.Add(m_registerControl);
            m_registerControl.Show();

            // insert comparison control
            m_flowLayoutPanel.Controls.Add(m_comparisonControl);
            m_comparisonControl.Show();

            // insert value control
            m_flowLayoutPanel.Controls.Add(m_valueControl as Control);
            (m_valueControl as Control).Show();

            // The handler is attached to the freshly built picker, so a submit there rebuilds this
            // whole row.
            m_registerControl.valueSubmitted += new SubmitRegisterHandler(m_registerControl_valueSubmitted);
        }

        /// <summary>
        /// Expects registerName to be a key of m_availableRegisters; the dictionary indexer throws
        /// KeyNotFoundException otherwise.
        /// </summary>
        private DomNodeType GetRegisterDomNodeType(String registerName)
        {
            Type registerType = m_availableRegisters[registerName].BaseType;
            DomNodeType type = ValueAdapter.RuntimeToUI[registerType];

            return type;
        }

        private List<DomNodeType> GetRegisterDomNodeTypes(String RegisterName)
        {
            Type registerType = m_availableRegisters[RegisterName].BaseType;
            DomNodeType type = ValueAdapter.RuntimeToUI[registerType];

            return new List<DomNodeType>() { type };
        }

        void m_registerControl_valueSubmitted(RegisterType register)
        {
            // Passing null for the comparison and the value resets both editors for the newly
            // picked register.
            Initialize(register, null, null);
        }

        public RegisterType Register
        {
            get
            {
                return m_registerControl.Register;
            }
        }

        public RepertoireValueType Value
        {
            get
            {
                return m_valueControl.Value;
            }
        }

        public String ComparisonType
        {
            get
            {
                return m_comparisonControl.Value;
            }
        }
    }
}

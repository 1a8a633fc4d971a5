/*
 * Lets the user pick one register by name from a drop-down and turns that choice into a new
 * RegisterType DOM node. The constructor gets every register for the document's object definition
 * from RegisterHelper, then Initialize lists only those allowed by the context (writable for
 * SetRegister, readable for GetRegister) and by the optional numeric filter, and preselects the
 * existing value's name or else the first entry. Each change of selection builds a fresh node with
 * GetRegister and passes it to valueSubmitted subscribers. Selections made during construction
 * submit nothing, since no handler can be attached yet.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Belravel.Atf;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;

using Home.Editors.RepertoireEditor.Controls.ValueTypes;
using Home.Editors.RepertoireEditor.ObjectEditor.AnimationRegisters;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Object;

namespace Home.Editors.RepertoireEditor.Controls.Registers
{
    /// <summary>
    /// The register is built from the current selection and is null when nothing is selected.
    /// </summary>
    public delegate void SubmitRegisterHandler(RegisterType register);


    public partial class RegisterControl : UserControl
    {
        /// <summary>
        /// Chooses which access flag, RepertoireWrite or RepertoireRead, a register needs to be
        /// listed.
        /// </summary>
        public enum RegisterControlContext
        {
            SetRegister,
            GetRegister
        }
        

        private RepertoireConfig m_config;
        private RegisterControlContext m_context;

        /// <summary>
        /// Holds every register, filtered or not; GetRegister indexes it with the selected combo
        /// text to find the BaseType.
        /// </summary>
        private Dictionary<string, IRegister> m_availableRegisters;

        /// <summary>
        /// When true, only numeric registers with no UIType are listed.
        /// </summary>
        private bool m_restrictToNumericTypes;

        /// <summary>
        /// The document must not be null, because its DocumentProvider is read without a check.
        /// </summary>
        public RegisterControl(Document document, RegisterControlContext controlContext, object value, bool restrictToNumericTypes)
        {
            m_context = controlContext;
            m_config = RepertoireConfig.GetInstance();
            m_restrictToNumericTypes = restrictToNumericTypes;

            // With no provider, a null object definition is handed to RegisterHelper.
            IObjectDef objectDef = document.DocumentProvider != null ? document.DocumentProvider.ObjectDef 
                                                                     : null;

            m_availableRegisters = RegisterHelper.GetAllRegisters(objectDef);
            
            // Must run before Initialize, which fills and selects in m_nameCombo.
            InitializeComponent();

            Initialize(value);
        }

        /// <summary>
        /// Setups the controls for a RegisterType.
        /// </summary>
        private void Initialize(object value)
        {
            foreach (IRegister r in m_availableRegisters.Values)
            {
                // With the filter off, every register passes to the context check.
                if (m_restrictToNumericTypes ? r.IsTypeNumeric() && r.UIType == null : true)
                {
                    switch (m_context)
                    {
                        case RegisterControlContext.SetRegister:
                            if (r.RepertoireWrite)
                                this.m_nameCombo.Items.Add(r.Name);
                            break;
                        case RegisterControlContext.GetRegister:
                            if (r.RepertoireRead)
                                this.m_nameCombo.Items.Add(r.Name);
                            break;
                    }
                }
            }

            // A null value or one of another type selects the first item, if any. A RegisterType
            // with an empty name leaves nothing selected.
            if (value != null && value is RegisterType)
            {
                DomNode dn = value.As<DomNode>();
                RegisterType sr = dn.As<RegisterType>();

                if (!string.IsNullOrEmpty(sr.Name))
                {
                    // The name is checked against all registers, not the filtered list. If the
                    // register was filtered out, FindStringExact returns -1 and the selection stays
                    // empty.
                    if (m_availableRegisters.ContainsKey(sr.Name))
                        this.m_nameCombo.SelectedIndex = m_nameCombo.FindStringExact(sr.Name);
                }
            }
            else if (this.m_nameCombo.Items.Count > 0)
                this.m_nameCombo.SelectedIndex = 0;
        }

        #region Event Handling

        /// <summary>
        /// Fired when a value transition into the Isolate structure.
        /// </summary>
        public event SubmitRegisterHandler valueSubmitted;

        #endregion

        /// <summary>
        /// The currently configured RegisterType.
        /// </summary>
        public RegisterType Register
        {
            // Each read builds a new node, so two reads never return the same object.
            get { return GetRegister(); }
        }

        /// <summary>
        /// Forces the combo list to index
        /// </summary>
        /// <param name="index"></param>
        public void ForceSelection(int index)
        {
            // Indices at or past the item count are ignored; a change here raises
            // SelectedIndexChanged and so submits the register.
            if (index < m_nameCombo.Items.Count)
                m_nameCombo.SelectedIndex = index;
        }

        /// <summary>
        /// Generates a new RegisterType based on the selections.
        /// </summary>
        /// <returns></returns>
        public RegisterType GetRegister()
        {
            // Stays null when nothing is selected.
            RegisterType register = null;
            if (this.m_nameCombo.SelectedItem != null)
            {
                // A new, unattached node is created on every call.
                register = new DomNode(Schema.registerType.Type).As<RegisterType>();
                register.Name = this.m_nameCombo.SelectedItem.ToString();

                // TypeName takes the full type name, so a register whose BaseType is Int32 gives
                // "System.Int32".
                Type registerType = this.m_availableRegisters[register.Name].BaseType;
                register.TypeName = registerType.FullName;
            }
                

            return register;
        }

        /// <summary>
        /// Raises the submit event to the calling form.
        /// </summary>
        private void RaiseValueSubmitted()
        {
            // With no subscriber, no register is built.
            if (null != valueSubmitted)
            {
                RegisterType trigger = GetRegister();
                valueSubmitted(trigger);
            }
        }

        /// <summary>
        /// Fired when the register name changes and submits the register.
        /// </summary>
        private void RegisterNameIndexChanged(object sender, EventArgs e)
        {   
            // Runs on user choices and on code that sets SelectedIndex, such as ForceSelection.
            RaiseValueSubmitted();
        }
    }
}

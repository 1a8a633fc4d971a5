/*
 * Holds the debug snapshot of one person for the analysis window: text fields for name, rig,
 * action, behaviour and modes, plus registers grouped into category lists. System registers are
 * declared up front through AddSystemRegister, which puts each one into a lookup by name and into
 * one category list. Parse then takes text containing a PersonDbgStats XML document and writes
 * values into those same register objects, rebuilds the custom register list and sets the text
 * fields. The Clear methods reset the data between snapshots, each to a different depth.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Scripting.Attributes;
using LanvalioApi.Core.Communication;

namespace LanvalioApi.RepertoireEditor
{
    [LANVALIOLibrary("Repertoire"), LanvalioAccess(LanvalioAccessType.Public), LanvalioVersion("1.75"), LanvalioAuthor("developer@tools.example"), LanvalioClassDoc("RepertoireAnalysisViewModel", "")]
    public class RepertoireAnalysisViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the same RegisterViewModel instances as the category lists, keyed by name, so when
        /// Parse updates an entry here the lists show the change.
        /// </summary>
        Dictionary<string, RegisterViewModel> m_systemCache = new Dictionary<string, RegisterViewModel>();
        BindingList<RegisterViewModel> m_isInAction = new BindingList<RegisterViewModel>();
        BindingList<RegisterViewModel> m_seating = new BindingList<RegisterViewModel>();
        BindingList<RegisterViewModel> m_emote = new BindingList<RegisterViewModel>();
        BindingList<RegisterViewModel> m_idle = new BindingList<RegisterViewModel>();
        BindingList<RegisterViewModel> m_system = new BindingList<RegisterViewModel>();
        /// <summary>
        /// Unlike the category lists, this one is rebuilt from each parsed document instead of
        /// being declared in advance.
        /// </summary>
        BindingList<RegisterViewModel> m_customRegisters = new BindingList<RegisterViewModel>();
        /// <summary>
        /// Not filled or read anywhere in this class; other code reaches it only through Targets.
        /// </summary>
        BindingList<TargetViewModel> m_targets = new BindingList<TargetViewModel>();

        string m_name = string.Empty;
        string m_rig = string.Empty;
        string m_actionName = string.Empty;
        string m_actionState = string.Empty;
        string m_behaviourName = string.Empty;
        string m_behaviourState = string.Empty;
        string m_controlMode = string.Empty;
        string m_overrideBehaviour = string.Empty;

        public string Name
        {
            get { return m_name; }
            set
            {
                SetField(ref m_name, value, "Name");
            }
        }

        public string Rig
        {
            get { return m_rig; }
            set
            {
                SetField(ref m_rig, value, "Rig");
            }
        }

        public string ActionName
        {
            get { return m_actionName; }
            set
            {
                SetField(ref m_actionName, value, "ActionName");
            }
        }

        public string ActionState
        {
            get { return m_actionState; }
            set
            {
                SetField(ref m_actionState, value, "ActionState");
            }
        }

        public string BehaviourName
        {
            get { return m_behaviourName; }
            set
            {
                SetField(ref m_behaviourName, value, "BehaviourName");
            }
        }

        public string BehaviourState
        {
            get { return m_behaviourState; }
            set
            {
                SetField(ref m_behaviourState, value, "BehaviourState");
            }
        }

        public string ControlMode
        {
            get { return m_controlMode; }
            set
            {
                SetField(ref m_controlMode, value, "ControlMode");
            }
        }

        public string OverrideBehaviour
        {
            get { return m_overrideBehaviour; }
            set
            {
                SetField(ref m_overrideBehaviour, value, "OverrideBehaviour");
            }
        }

        public BindingList<RegisterViewModel> IsInAction
        {
            get { return m_isInAction; }
        }

        public BindingList<RegisterViewModel> Seating
        {
            get { return m_seating; }
        }

        public BindingList<RegisterViewModel> Emote
        {
            get { return m_emote; }
        }

        public BindingList<RegisterViewModel> Idle
        {
            get { return m_idle; }
        }

        public BindingList<RegisterViewModel> System
        {
            get { return m_system; }
        }

        public BindingList<RegisterViewModel> CustomRegisters
        {
            get { return m_customRegisters; }
        }

        public BindingList<TargetViewModel> Targets
        {
            get { return m_targets; }
        }

        /// <summary>
        /// Resets Type and Value of each entry in place; the list keeps its items and their names.
        /// </summary>
        public void ClearValues(BindingList<RegisterViewModel> bindingList)
        {
            foreach (RegisterViewModel d in bindingList)
            {
                d.Clear();
            }
        }

        /// <summary>
        /// Covers the custom list as well as the five system categories. Entries and the name
        /// lookup stay, so the next Parse can fill them again.
        /// </summary>
        public void ClearSystemRegisterValues()
        {
            ClearValues(CustomRegisters);
            ClearValues(this.System);
            ClearValues(Idle);
            ClearValues(Emote);
            ClearValues(Seating);
            ClearValues(IsInAction);
        }

        /// <summary>
        /// Empties only the name lookup; the category lists keep their entries, and Parse then
        /// rejects those names as unknown until they are added again.
        /// </summary>
        public void ClearSystemRegisters()
        {
            m_systemCache.Clear();
        }

        public void ClearCustomRegisters()
        {
            m_customRegisters.Clear();
        }


        /// <summary>
        /// Full reset: the text fields become empty and every register value is blanked. Custom
        /// registers are then removed outright, while declared system registers survive with empty
        /// values. Targets is left untouched.
        /// </summary>
        public void Clear()
        {
            Name = string.Empty;
            Rig = string.Empty;
            ActionName = string.Empty;
            ActionState = string.Empty;
            BehaviourName = string.Empty;
            BehaviourState = string.Empty;
            ControlMode = string.Empty;
            OverrideBehaviour = string.Empty;

            ClearSystemRegisterValues();
            ClearCustomRegisters();
        }

        /// <summary>
        /// A duplicate name throws before anything changes. The register starts with an empty type
        /// and value and is stored in the lookup before the switch runs, so a category with no case
        /// here ends up in the lookup but in no list.
        /// </summary>
        public void AddSystemRegister(string registerName, SystemRegisterCategory category)
        {
            if (m_systemCache.ContainsKey(registerName))
            {
                throw new global::System.Exception(string.Format("Register {0} already exists", registerName));
            }

            RegisterViewModel register = new RegisterViewModel(registerName, string.Empty, string.Empty);
            m_systemCache[registerName] = register;
            switch(category)
            {
                case SystemRegisterCategory.Emote:
                    m_emote.Add(register);
                    break;
                case SystemRegisterCategory.Idle:
                    m_idle.Add(register);
                    break;
                case SystemRegisterCategory.IsInAction:
                    m_isInAction.Add(register);
                    break;
                case SystemRegisterCategory.Seating:
                    m_seating.Add(register);
                    break;
                case SystemRegisterCategory.System:
                    m_system.Add(register);
                    break;
            }
        }

        /// <summary>
        /// Finds the first start tag and the first end tag, and fails unless both exist and the
        /// start comes first. On success endIndex is moved past the end tag and becomes an
        /// exclusive end. Example: for "ab&lt;PersonDbgStats&gt;&lt;/PersonDbgStats&gt;" the start
        /// is 2, the end tag is found at 18, and endIndex becomes 18 + 17 = 35, the length of the
        /// string.
        /// </summary>
        private bool ValidateXmlString(string xmlString, out int startIndex, out int endIndex, string startTag = "<PersonDbgStats>", string endTag = "</PersonDbgStats>")
        {
            startIndex = xmlString.IndexOf(startTag);
            endIndex = xmlString.IndexOf(endTag);

            if (startIndex >= endIndex ||
                startIndex == -1 || endIndex == -1 ||
                startIndex > xmlString.Length || endIndex + endTag.Length > xmlString.Length)
                return false;

            endIndex = endIndex + endTag.Length;
            return true;
        }

        /// <summary>
        /// The catch at the bottom swallows every failure, so a bad document ends the parse part
        /// way through. Fields set before the failing step keep their new values, and later ones
        /// keep what they held before. Input without both tags returns without changing anything.
        /// </summary>
        public void Parse(string data)
        {
            try
            {
                int startIndex;
                int endIndex;

                if (!ValidateXmlString(data, out startIndex, out endIndex))
                {
                    return;
                }

                // Cuts away any text around the XML so that only the PersonDbgStats element is
                // loaded.
                int workLen = endIndex - startIndex;
                data = data.Substring(startIndex, workLen);

                XmlDocument xml = new XmlDocument();
                // With no resolver, external DTDs and entities that the text refers to are not
                // fetched.
                xml.XmlResolver = null;
                xml.LoadXml(data);
                XmlElement root = xml.DocumentElement;
                XmlNode NameNode = root.SelectSingleNode("/PersonDbgStats/LocalPersonStats/MutablePersonStats/PersonStats/Name");
                if (NameNode != null)
                {
                    Name = NameNode.InnerText;
                }

                XmlNode RigNode = root.SelectSingleNode("/PersonDbgStats/LocalPersonStats/MutablePersonStats/PersonStats/JoinMessage/Rig");
                if (RigNode != null)
                {
                    // If this lookup throws for an unmatched UUID, the exception ends the whole
                    // parse through the catch, and the registers and states below are skipped.
                    Home.Editors.RepertoireEditor.Runtime.RepertoireTargetRig rig = RepertoireConfig.GetInstance().TargetRigs.UuidToTargetMap[RigNode.InnerText];
                    Rig = rig.Name;
                }

                XmlNode registersElementNode = root.SelectSingleNode("/PersonDbgStats/LocalPersonStats/MutablePersonStats/PersonStats/Registers");

                if (registersElementNode != null)
                {
                    // Each child must have Name, Type and Value elements. If one is missing,
                    // SelectSingleNode gives null, reading its InnerText throws, and the parse
                    // ends.
                    foreach (XmlNode childNode in registersElementNode.ChildNodes)
                    {
                        XmlNode registerName = childNode.SelectSingleNode("Name");
                        string name = registerName.InnerText;
                        XmlNode registerType = childNode.SelectSingleNode("Type");
                        string type = registerType.InnerText;
                        XmlNode registerValue = childNode.SelectSingleNode("Value");
                        string value = registerValue.InnerText;
                        // Only names declared through AddSystemRegister are accepted. The first
                        // unknown name throws and stops the parse, so later registers and every
                        // later section keep their old values.
                        if (m_systemCache.ContainsKey(name))
                        {
                            m_systemCache[name].Type = type;
                            m_systemCache[name].Value = value;
                        }
                        else
                        {
                            throw new global::System.Exception(string.Format("Unknown system register {0}", name));
                        }
                    }
                }

                XmlNode customRegistersElementNode = root.SelectSingleNode("/PersonDbgStats/LocalPersonStats/MutablePersonStats/PersonStats/AdditionalRegisters/Registers");

                if (customRegistersElementNode != null)
                {
                    // The list is rebuilt only when this section is present; a document without it
                    // leaves the previous custom registers in place.
                    m_customRegisters.Clear();
                    foreach (XmlNode childNode in customRegistersElementNode.ChildNodes)
                    {
                        XmlNode registerName = childNode.SelectSingleNode("Name");
                        string name = registerName.InnerText;
                        XmlNode registerType = childNode.SelectSingleNode("Type");
                        string type = registerType.InnerText;
                        XmlNode registerValue = childNode.SelectSingleNode("Value");
                        string value = registerValue.InnerText;
                        m_customRegisters.Add(new RegisterViewModel(name, type, value));
                    }
                }

                XmlNode statsNode = root.SelectSingleNode("/PersonDbgStats/LocalPersonStats/MutablePersonStats/PersonStats/AvatarStats");

                if (statsNode != null)
                {
                    XmlNode actionNode;
                    actionNode = statsNode.SelectSingleNode("Action");
                    if (actionNode != null)
                    {
                        ActionName = actionNode.InnerText;
                    }

                    XmlNode behaviourNode;
                    behaviourNode = statsNode.SelectSingleNode("Behaviour");
                    if (behaviourNode != null)
                    {
                        BehaviourName = behaviourNode.InnerText;
                    }
                }

                // SelectSingleNode returns only the first Network, so any further networks are
                // ignored.
                XmlNode networksNode = root.SelectSingleNode("/PersonDbgStats/LocalPersonStats/MutablePersonStats/PersonStats/CurrentAnimationNetworks/Network");
                if (networksNode != null)
                {
                    XmlNode stateNode;
                    stateNode = networksNode.SelectSingleNode("State");
                    // One State value feeds both fields, but each field becomes "none" instead
                    // when its name is "none". This depends on ActionName and BehaviourName having
                    // been set above; if AvatarStats is absent, the names from an earlier parse
                    // decide. Example: ActionName "none", BehaviourName "Walk" and State "Run"
                    // give ActionState "none" and BehaviourState "Run".
                    if (stateNode != null)
                    {
                        // Set the state value
                        ActionState = ActionName.Equals("none") ? "none" : stateNode.InnerText;
                        BehaviourState = BehaviourName.Equals("none") ? "none" : stateNode.InnerText;
                    }
                }

                // Control mode and override behaviour sit directly under PersonStats rather than
                // under AvatarStats.
                XmlNode modeNode = root.SelectSingleNode("/PersonDbgStats/LocalPersonStats/MutablePersonStats/PersonStats");
                if (modeNode != null)
                {
                    XmlNode controlModeNode;
                    controlModeNode = modeNode.SelectSingleNode("ControlMode");
                    if (controlModeNode != null)
                    {
                        ControlMode = controlModeNode.InnerText;
                    }

                    XmlNode overrideBehaviourNode;
                    overrideBehaviourNode = modeNode.SelectSingleNode("OverrideBehaviour");
                    if (overrideBehaviourNode != null)
                    {
                        OverrideBehaviour = overrideBehaviourNode.InnerText;
                    }  
                }                   
            }
            catch (global::System.Exception)
            {
            }
        }
    }
}

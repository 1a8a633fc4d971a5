/*
 * Keeps register definitions from the config, keyed by name, and creates Register objects from
 * them. Import reads each register element, resolves its type and optional UI type against the
 * value types first and the enums second, reads the external access flags, and stores the result.
 * CreateRegisterInstance later builds a Register for a stored name, which CompareRegister uses
 * when loading.
 */
using System.Xml;
using System.Collections.Generic;
using Home.Editors.RepertoireEditor.Runtime.Helpers;

namespace Home.Editors.RepertoireEditor.Runtime
{
    public class RepertoireRegisters
    {
        /// <summary>
        /// Keep a record of all types default constructors so we can dynamically create them whenever
        /// we need to instance them at run-time
        /// </summary>
        private Dictionary<string, RepertoireRegister> m_registered;
        public RepertoireRegisters()
        {
            m_registered = new Dictionary<string, RepertoireRegister>();
        }

        /// <summary>
        /// Returns a new list, so changing it does not change the registry. The order follows the
        /// dictionary's enumeration.
        /// </summary>
        public List<string> GetRegisterNames()
        {
            List<string> fields = new List<string>();
            fields.AddRange(m_registered.Keys);
            return fields;
        }

        public Dictionary<string, RepertoireRegister> Registered { get { return m_registered; } }

        public Register CreateRegisterInstance(string name)
        {
            Register registerInstance = null;
            if (m_registered.ContainsKey(name))
            {
                // The register takes only the name and the value type; the UI type and access
                // flags stay on the definition.
                registerInstance = new Register(name, m_registered[name].Type);
            }

            if (registerInstance == null)
            {
                throw new System.Exception("Failed to create register from name " + name);
            }

            return registerInstance;
        }

        /// <summary>
        /// Value types are checked before enums, so a name defined as both resolves to the value
        /// type. A name found in neither gives null instead of an error.
        /// </summary>
        private System.Type ExtractTypeFromRegistered(string identifier, RepertoireValueTypes registeredTypes, RepertoireEnums registeredEnums)
        {
            System.Type result = null;

            // Deal: with an enum type. e.g. Team (Dependents|Intruder etc)
            if (registeredTypes.Registered.ContainsKey(identifier))
            {
                result = registeredTypes.Registered[identifier];
            }
            else if (registeredEnums.Registered.ContainsKey(identifier))
            {
                result = registeredEnums.Registered[identifier];
            }

            return result;
        }

        // Specific type are defined in the config.xml
        public void Import(XmlNode node, RepertoireValueTypes registeredTypes, RepertoireEnums registeredEnums)
        {
            XmlNode registersNode = XmlHelper.GetChildNode(node, "registers");
            if (registersNode != null)
            {
                List<XmlNode> registerNodes = XmlHelper.GetChildNodes(registersNode, "register");
                foreach (XmlNode registerNode in registerNodes)
                {
                    XmlAttribute registerNameAttribute = registerNode.Attributes["name"];
                    XmlAttribute typeNameAttribute = registerNode.Attributes["type"];
                    XmlAttribute uiTypeNameAttribute = registerNode.Attributes["ui_type"];
                    XmlAttribute externalGetAttribute = registerNode.Attributes["external_get"];
                    XmlAttribute externalSetAttribute = registerNode.Attributes["external_set"];

                    // Elements without a name or type are skipped; the ui_type and external
                    // attributes are optional.
                    if (registerNameAttribute != null && typeNameAttribute != null)
                    {
                        string registerName = registerNameAttribute.Value;
                        System.Type type = ExtractTypeFromRegistered(typeNameAttribute.Value, registeredTypes, registeredEnums);

                        // OPTIONAL Create ui type
                        System.Type uiType = null; 
                        // Both flags default to true when their attribute is missing.
                        bool externalGet = true;
                        bool externalSet = true;
                        if (uiTypeNameAttribute != null)
                        {
                            uiType = ExtractTypeFromRegistered(uiTypeNameAttribute.Value, registeredTypes, registeredEnums);
                        }
                        if (externalGetAttribute != null)
                        {
                            // TryParse writes false on text it cannot parse, so external_get="yes"
                            // turns the default true into false, while "TRUE" or "true" keeps it
                            // true.
                            bool.TryParse(externalGetAttribute.Value, out externalGet);
                        }
                        if (externalSetAttribute != null)
                        {
                            bool.TryParse(externalSetAttribute.Value, out externalSet);
                        }
                        // A repeated register name replaces the earlier definition.
                        m_registered[registerName] = new RepertoireRegister(registerName, type, uiType, externalGet, externalSet);
                    }
                }
            }
        }
    }
}

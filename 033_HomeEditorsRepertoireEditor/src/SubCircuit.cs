using System.Collections.Generic;
using Belravel.Atf.Adaptation;
using Belravel.Atf.Dom;
using Home.Plugin;

namespace Home.Editors.RepertoireEditor
{
    /// <summary>
    /// A circuit held by the document on behalf of a sub-circuit module (its facade), with one of
    /// its modules as root.
    /// </summary>
    public class SubCircuit : Circuit
    {
        public string Name
        {
            get { return GetAttribute<string>(Schema.subCircuitType.nameAttribute); }
            set { SetAttribute(Schema.subCircuitType.nameAttribute, value); }
        }

        public Module Root
        {
            get { return GetReference<Module>(Schema.subCircuitType.rootAttribute); }
            set { SetReference(Schema.subCircuitType.rootAttribute, value); }
        }

        public Module Facade
        {
            get { return GetReference<Module>(Schema.subCircuitType.facadeAttribute); }
            set { SetReference(Schema.subCircuitType.facadeAttribute, value); }
        }

        /// <summary>
        /// Null when no other module of type T in this sub-circuit has the given name; otherwise an
        /// error naming the clash.
        /// </summary>
        public PluginResult CheckModulesForUniqueNames<T>(string name) where T : class
        {
            int count = 0;
            foreach (Module module in Modules)
            {
                if (module.Is<T>() && module.Name == name)
                {
                    count++;
                }
            }
            if (count < 2)
            {
                return null;
            }
            PluginResult result = new PluginResult();
            PluginMessage message = new PluginMessage("The name '" + name + "' is used by more than one " + typeof(T).Name + " in this sub-circuit", PluginResult.PluginLevel.Error);
            message.SetTag(this);
            result.Error(message);
            return result;
        }
    }
}

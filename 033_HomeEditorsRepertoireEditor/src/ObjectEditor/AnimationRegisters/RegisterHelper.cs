using System;
using System.Collections.Generic;

using Home.Core;
using Home.Object;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;

namespace Home.Editors.RepertoireEditor.ObjectEditor.AnimationRegisters
{
    public static class RegisterHelper
    {
        /// <summary>
        /// Merges config-defined registers first, then object-defined ones, into a single map keyed
        /// by name.
        /// </summary>
        public static Dictionary<string, IRegister> GetAllRegisters(IObjectDef objectDef)
        {
            // Internal-only registers are kept only under the Delivery profile; every other
            // profile drops them.
            bool internalOnly = (Config.Instance.Profile == Config.ProfileType.Delivery);

            // get all the registers that we will allow. This consists of:
            // 1, Config defined registers
            // 2, Object defined registers. These will only be top level registers
            //      all other registers that are created by the XML will be preserved
            //      in the file but will not be editable via this editor.
            Dictionary<string, IRegister> allRegisters = new Dictionary<string, IRegister>();
            Dictionary<string, IRegister> objRegisters = new Dictionary<string, IRegister>();
            RepertoireConfig config = RepertoireConfig.GetInstance();
            Dictionary<string, IRegister> configRegisters = config.GetConfigDefinedRegisters();
            if (objectDef != null)
            {
                objRegisters = ObjectDefinedRegisterHelper.Import(objectDef);
            }

            Exception duplicateException = new Exception("Duplicate register name found");

            foreach (KeyValuePair<string, IRegister> kvp in configRegisters)
            {
                if (allRegisters.ContainsKey(kvp.Key))
                {
                    throw duplicateException;
                }

                // check internalOnly, are we allowed to be here?
                if (!kvp.Value.InternalOnly || internalOnly)
                {
                    allRegisters.Add(kvp.Key, kvp.Value);
                }
            }

            // An object register whose name matches an added config register throws. Only names
            // actually added count, so an object register may reuse the name of an internal-only
            // config register that was filtered out.
            foreach (KeyValuePair<string, IRegister> kvp in objRegisters)
            {
                if (allRegisters.ContainsKey(kvp.Key))
                {
                    throw duplicateException;
                }
                if (!kvp.Value.InternalOnly || internalOnly)
                {
                    allRegisters.Add(kvp.Key, kvp.Value);
                }
            }

            return allRegisters;
        }

    }
}

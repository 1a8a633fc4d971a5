using System;
using System.Linq;
using Home.Editors.RepertoireEditor.ObjectEditor.AnimationRegisters;
using Home.Editors.RepertoireEditor.Repertoire.SchemaTypes;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Object;
using Home.Editors.RepertoireEditor.Repertoire;
using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor.IO.Adapters
{
    /// <summary>
    /// Adapters with methods for converting register between types, such as from Runtime registers to rep object registers and
    /// back.
    /// </summary>
    public static class RegisterAdapter
    {
        /// <summary>
        /// Import method for converting a runtime register into a repertoire register.
        /// </summary>
        /// <param name="obj">IObjectDef used for getting all available registers (i.e. lookup table)</param>
        /// <param name="registerName">Name of the register as it appears in object definition schema.</param>
        /// <returns>Repertoire type that corresponds to the name of the register passed-in.</returns>
        public static RegisterType Import(IObjectDef obj, string registerName)
        {
            // Every call rebuilds the full register table from the object definition.
            var registers = RegisterHelper.GetAllRegisters(obj);
            // The indexer throws when registerName is not a key, so an unknown name gives an
            // exception, not null.
            var objectRegister = registers[registerName];
            // A new register node is created on each call; it does not share state with other
            // modules that use the same register.
            var repRegister = new DomNode(Schema.registerType.Type).As<RegisterType>();
            repRegister.Name = objectRegister.Name;
            // The full name of the register's base type is kept so TypeName can be shown without
            // going back to the object definition.
            repRegister.TypeName = objectRegister.BaseType.FullName;
            return repRegister;
        }

        /// <summary>
        /// Export method for converting a repertoire register into a registered in object definition. This is useful for converting back into xml structure
        /// expected by configuration. The register will correctly reference the Type that it was registered with and allow storing of data of that type only.
        /// </summary>
        /// <param name="circuitRegister">Repertoire register that references didentical register in the object definition</param>
        /// <returns>Runtime.IRegister that can be used to set values onto.</returns>
        /// <exception cref="System.Exception">If register wasn't registered as a part of object definition, this method won't be able to find that register and you will receive an exception.</exception>
        public static IRegister Export(RegisterType circuitRegister)
        {
            var root = circuitRegister.DomNode.GetRoot().As<Document>();
            // With no document provider, obj is null and is passed straight on to GetAllRegisters.
            var obj = root.DocumentProvider != null ? root.DocumentProvider.ObjectDef : null;
            var registers = RegisterHelper.GetAllRegisters(obj);
            // The lookup uses the register name only; TypeName appears only in the error message.
            if (!registers.ContainsKey(circuitRegister.Name))
            {
                throw new Exception("Unregistered register " + circuitRegister.TypeName + " unable to convert");
            }
            // Returns the register instance taken from the object definition, not a copy built
            // from circuitRegister.
            return registers[circuitRegister.Name];
        }
    }
}

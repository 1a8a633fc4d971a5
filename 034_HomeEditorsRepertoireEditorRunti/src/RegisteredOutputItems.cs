/*
 * Maps output element names to the OutputItem subclasses that read them. The static constructor
 * fills the map once with five entries, and CreateOutputItemInstance makes a fresh item for a
 * given name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Home.Editors.RepertoireEditor.Runtime {
    public static class RegisteredOutputItems {
        private static Dictionary<string, Type> s_registered;
        static RegisteredOutputItems() {
            s_registered = new Dictionary<string, Type>();

            RegisterOutputItem<SetRegister>("set_register");
            RegisterOutputItem<TriggerEvent>("trigger_event");
            RegisterOutputItem<SpawnAction>("spawn_action");
            RegisterOutputItem<ClearRegister>("clear_register");
            RegisterOutputItem<SetNextBehaviour>("set_next_behaviour");
        }
        private static void RegisterOutputItem<T>( string name )  where T: OutputItem {
            // The indexer overwrites, so registering a name twice keeps the later type.
            s_registered[ name ] = typeof( T );
        }
        public static OutputItem CreateOutputItemInstance( string name ) {
            OutputItem newInstance = null;
            if( s_registered.ContainsKey(name )) {
                // Activator.CreateInstance needs a public parameterless constructor, which each
                // registered type provides. A name not in the map throws.
                newInstance = (OutputItem) Activator.CreateInstance( s_registered[ name ] );
            }
            if( newInstance == null ) {
                throw new Exception("Failed to create output item from name " + name );
            }
            return newInstance;
        }
    }
}

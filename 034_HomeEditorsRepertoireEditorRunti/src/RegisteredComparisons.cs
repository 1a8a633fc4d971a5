/*
 * Maps comparison element names to their Comparison classes and builds a new instance for a given
 * name, so parsing code can turn an element name into the right comparison object.
 */
using System.Collections.Generic;

namespace Home.Editors.RepertoireEditor.Runtime
{
    public static class RegisteredComparisons
    {
        private static Dictionary<string, System.Type> s_registered;

        /// <summary>
        /// The names match those each CompareInternal subclass passes to its base constructor,
        /// which that subclass also writes as its element name.
        /// </summary>
        static RegisteredComparisons()
        {
            s_registered = new Dictionary<string, System.Type>();

            RegisterComparison<CompareRegister>("compare_register");
            RegisterComparison<CompareValue>("compare_value");

            RegisterComparison<ComparePreviousState>("compare_previous_state");
            RegisterComparison<ComparePreviousBehaviour>("compare_previous_behaviour");
            RegisterComparison<CompareCurrentBehaviour>("compare_current_behaviour");
            RegisterComparison<CompareStateAge>("compare_state_age");
            RegisterComparison<CompareBehaviourAge>("compare_behaviour_age");
            RegisterComparison<CompareNetworkAge>("compare_network_age");
        }

        /// <summary>
        /// Registering the same name twice replaces the earlier type.
        /// </summary>
        private static void RegisterComparison<T>(string name) where T : Comparison
        {
            s_registered[name] = typeof(T);
        }

        public static Comparison CreateComparisonInstance(string name)
        {
            Comparison comparison = null;
            if (s_registered.ContainsKey(name))
            {
                // Activator needs a public parameterless constructor, which each registered class
                // supplies. An unregistered name throws with the name in the message.
                comparison = (Comparison)(System.Activator.CreateInstance(s_registered[name]));
            }

            if (comparison == null)
            {
                throw new System.Exception("Failed to create comparison from name " + name);
            }

            return comparison;
        }
    }
}

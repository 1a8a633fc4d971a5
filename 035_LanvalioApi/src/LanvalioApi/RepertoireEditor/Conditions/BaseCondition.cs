/*
 * Base class for condition wrappers around editor modules. It keeps a value pin passed in by
 * subclasses and provides a factory, Adapt. Adapt turns a plain module into the matching wrapper
 * by testing its type against a fixed sequence of module types and returning the first match. It
 * returns null when none of the ten types applies.
 */
#region Namespaces

using Pin = Home.Editors.RepertoireEditor.ElementType.Pin;
using Home.Editors.RepertoireEditor.Repertoire.Modules;

#endregion

namespace LanvalioApi.RepertoireEditor.Conditions
{
    /// <summary>
    /// A condition is a decision pathway available within a repertoire environment
    /// </summary>
    public abstract class BaseCondition : BaseModule
    {
        /// <summary>
        /// Backing field for ValuePin, set once by the constructor from the subclass's argument.
        /// The setter also allows it to be replaced later.
        /// </summary>
        private Pin m_valuePin;

        internal BaseCondition(Home.Editors.RepertoireEditor.Module module, Pin valuePin)
            : base(module)
        {
            ValuePin = valuePin;
        }

        #region Internal methods

        internal Pin ValuePin
        {
            get { return m_valuePin; }
            set { m_valuePin = value; }
        }

        /// <summary>
        /// The type checks run in this order and the first Is that succeeds decides the wrapper, so
        /// a module matching two types gets the earlier one.
        /// </summary>
        internal static BaseCondition Adapt(Home.Editors.RepertoireEditor.Module module)
        {
            if (module.Is<AndModule>())
            {
                return new And(module.As<AndModule>());
            }

            if (module.Is<OrModule>())
            {
                return new Or(module.As<OrModule>());
            }

            if (module.Is<CompareCurrentBehaviourModule>())
            {
                return new CompareCurrentBehaviour(module.As<CompareCurrentBehaviourModule>());
            }

            if (module.Is<CompareCurrentNetworkAgeModule>())
            {
                return new CompareCurrentNetworkAge(module.As<CompareCurrentNetworkAgeModule>());
            }

            // CompareNetworkAgeModule is written out with its full namespace here.
            if (module.Is<Home.Editors.RepertoireEditor.Repertoire.Modules.CompareNetworkAgeModule>())
            {
                return new CompareNetworkAge(module.As<Home.Editors.RepertoireEditor.Repertoire.Modules.CompareNetworkAgeModule>());
            }

            if (module.Is<ComparePreviousBehaviourModule>())
            {
                return new ComparePreviousBehaviour(module.As<ComparePreviousBehaviourModule>());
            }

            if (module.Is<ComparePreviousStateModule>())
            {
                return new ComparePreviousState(module.As<ComparePreviousStateModule>());
            }

            if (module.Is<CompareRegisterModule>())
            {
                return new CompareRegister(module.As<CompareRegisterModule>());
            }

            if (module.Is<CompareStateAgeModule>())
            {
                return new CompareStateAge(module.As<CompareStateAgeModule>());
            }
            
            // The Random module comes from the Custom modules namespace and is wrapped as
            // RandomValue.
            if (module.Is<Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.RandomModule>())
            {
                return new RandomValue(module.As<Home.Editors.RepertoireEditor.Custom.Repertoire.Modules.RandomModule>());
            }

            // Unrecognized modules give null, so callers must handle a missing wrapper.
            return null;
        }

        #endregion
    }
}

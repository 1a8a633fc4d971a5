using System;
using System.Collections.Generic;
using System.Linq;
using Home.Scripting.Attributes;
using LanvalioApi.Data.Object;

namespace LanvalioApi.Data.Scripting.Source.Object.Components
{
    /// <summary>
    /// Gives scripts access to the object's repertoire component.
    /// </summary>
    public class RepertoireComponent : LanvalioApi.Data.Object.ObjectComponent
    {
        /// <summary>
        /// Internal constructor.
        /// You should not need to call this constructor yourself.  It will be
        /// setup internally as needed.
        /// </summary>
        /// <param name="component">The component node to read from.</param>
        internal RepertoireComponent(Home.Object.ObjectComponent component,HomeObject objectDef)
            : base(component, objectDef)
        {
        }
        
        /// <summary>
        /// Has no effect at present, and GetTargetRigs below always returns null, so callers must
        /// allow for a null list.
        /// </summary>
        public void AddTargetRig(object targetRig)
        {
        }

        public List<object> GetTargetRigs()
        {
            return null;
        }
    
        /// <summary>
        /// Has no effect at present, and GetRegisters below always returns null.
        /// </summary>
        public void AddRegister(object register)
        {
        }
        
        
        public List<object> GetRegisters()
        {
            return null;
        }        
    }
}

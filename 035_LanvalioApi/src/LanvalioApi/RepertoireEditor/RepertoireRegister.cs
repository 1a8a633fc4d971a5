/*
 * Exposes one register of an object to scripts, forwarding every property and Delete straight to
 * the underlying IRegister. The owning object definition is kept alongside so that renaming can
 * check the new name against all registers of that object. The internal members let the output
 * wrappers test value compatibility and reach the raw register. SetRegister calls
 * CanAssignFromValue and checks RepertoireWrite before writing, and builds new instances of this
 * class when reading back.
 */
using System;
using System.Collections.Generic;
using Home.Editors.RepertoireEditor;
using Home.Editors.RepertoireEditor.IO.Adapters;
using Home.Editors.RepertoireEditor.ObjectEditor.AnimationRegisters;
using Home.Editors.RepertoireEditor.Runtime;
using Home.Object;
using Home.Scripting.Attributes;
using Belravel.Atf.Dom;
using Schema = Home.Editors.RepertoireEditor.Schema;

namespace LanvalioApi.RepertoireEditor
{
    [LanvalioVersion("1.70")]
    [LanvalioAuthor("author@lanvalio.example")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    [LanvalioClassDoc("RepertoireRegister", "")]
    [LANVALIOLibrary("Repertoire")]
    public class RepertoireRegister
    {              
        /// <summary>
        /// The wrapped register; every public member reads or writes through it, so the wrapper
        /// holds no state of its own.
        /// </summary>
        protected IRegister m_data;
        /// <summary>
        /// Owning object, used only to collect all its registers when checking a new name.
        /// </summary>
        private IObjectDef m_object;
        
        internal RepertoireRegister(IObjectDef objDef, IRegister registerType)
        {
            m_data = registerType;
            m_object = objDef;
        }

        #region Internal Access

        /// <summary>
        /// Delegates to the register's CanCompare, which SetRegister.SetValue uses as its type
        /// check.
        /// </summary>
        internal bool CanAssignFromValue(object value)
        {
            return m_data.CanCompare(value);
        }

        /// <summary>
        /// Raw register for internal callers that need more than the public properties.
        /// </summary>
        internal IRegister Data
        {
            get
            {
                return m_data;
            }
        }

        internal bool IsNumericType
        {
            get
            {
                return m_data.IsTypeNumeric();
            }
        }

        #endregion

        #region Lanvalio Callable

        [LanvalioVersion("1.70")]
        [LanvalioPropertyDoc("Name", "The name of the register")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string Name
        {
            get
            {
                return m_data.Name;
            }
            set
            {
                // All registers of the owning object are fetched on each rename.
                Dictionary<string, IRegister> allRegisters =  RegisterHelper.GetAllRegisters(m_object);
                // A name already present as a key throws before m_data is touched, so a rejected
                // rename leaves the register unchanged.
                if ( allRegisters.ContainsKey( value ) )
                {
                    throw new Exception("A register named \"" + value + "\" already exists");
                }
                m_data.Name = value;
            }
        }

        [LanvalioVersion("1.70")]
        [LanvalioPropertyDoc("RepertoireWrite", "Determines whether this register can be written to by the repertoire")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public bool RepertoireWrite
        {
            get
            {
                return m_data.RepertoireWrite;
            }
            // The access flags have no validation; each setter writes the bool straight to the
            // register.
            set
            {
                m_data.RepertoireWrite = value;
            }
        }

        [LanvalioVersion("1.70")]
        [LanvalioPropertyDoc("RepertoireRead", "Determines whether this register can be read from the repertoire")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public bool RepertoireRead
        {
            get
            {
                return m_data.RepertoireRead;
            }
            set
            {
                m_data.RepertoireRead = value;
            }
        }

        [LanvalioVersion("1.70")]
        [LanvalioPropertyDoc("LuaRead", "Determines whether this register can be written to by lua")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public bool LuaRead
        {
            get
            {
                return m_data.LuaRead;
            }
            set
            {
                m_data.LuaRead = value;
            }
        }

        [LanvalioVersion("1.70")]
        [LanvalioPropertyDoc("LuaWrite", "Determines whether this register can be read from lua")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public bool LuaWrite
        {
            get
            {
                return m_data.LuaWrite;
            }
            set
            {
                m_data.LuaWrite = value;
            }
        }

        [LanvalioVersion("1.70")]
        [LanvalioPropertyDoc("IsCore", "Returns true if the register is defined by the repertoire")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public bool IsCore
        {
            get
            {
                return m_data.IsCore;
            }
        }

        [LanvalioVersion("1.70")]
        [LanvalioAuthor("author@lanvalio.example")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        [LanvalioMethodDoc("Delete","Delete this register")]
        public void Delete()
        {
            // Only the underlying register is deleted; this wrapper keeps its reference, so later
            // calls still go to that register.
            m_data.Delete();
        }

        #endregion
    }
}

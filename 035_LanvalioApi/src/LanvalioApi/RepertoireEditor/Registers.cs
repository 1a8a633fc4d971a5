/*
 * Three script-facing register types wrap the register data held by their shared base class, each
 * exposing only the fields that suit its kind: integer bounds, float bounds, or an allowed-values
 * string. Getters convert the stored bound to the property's type on each read, while setters
 * write the given value straight back to that data, so all three read and write the same
 * underlying object.
 */
using System;
using Home.Scripting.Attributes;
using Home.Object;
using Home.Editors.RepertoireEditor.Runtime;

// REPERTOIRE EDITOR - LANVALIO - REGISTERS

namespace LanvalioApi.RepertoireEditor
{

    #region INTEGER REGISTERS (non-abstract)

    [LANVALIOLibrary("Repertoire")]
    [LanvalioAuthor("developer@studio.example")]
    [LanvalioClassDoc("IntegerRegister", "An integer value register")]
    [LanvalioVersion("1.70")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    public class IntegerRegister : RepertoireRegister
    {
        /// <summary>
        /// Internal, so scripts cannot build a register themselves; instances come from code in
        /// this assembly that supplies the object definition and register type.
        /// </summary>
        internal IntegerRegister(IObjectDef objDef, IRegister registerType) : base(objDef, registerType) { }

        #region accessors
        [LanvalioPropertyDoc("Min", "The minimum value that this register can be set")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public int Min
        {
            // If the stored bound is fractional, Convert.ToInt32 rounds to the nearest integer
            // with halves going to even, so 2.5 reads back as 2 and 3.5 as 4.
            get { return Convert.ToInt32(m_data.Min); }
            // The value is stored without being compared to Max, so Min can end up greater than
            // Max.
            set { m_data.Min = value; }
        }

        [LanvalioPropertyDoc("Max", "The maximum value that this register can be set")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public int Max
        {
            get { return Convert.ToInt32(m_data.Max); }
            set { m_data.Max = value; }
        }
        #endregion
    }

    #endregion

    #region NUMBER REGISTERS (non-abstract)

    [LANVALIOLibrary("Repertoire")]
    [LanvalioAuthor("developer@studio.example")]
    [LanvalioClassDoc("NumberRegister", "A number value register")]
    [LanvalioVersion("1.70")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    public class NumberRegister : RepertoireRegister
    {
        internal NumberRegister(IObjectDef objDef, IRegister registerType) : base(objDef, registerType) { }

        #region accessors
        [LanvalioPropertyDoc("Min", "The minimum value that this register can be set")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public float Min
        {
            // Convert.ToSingle narrows to float, so a stored double such as 0.1 reads back only at
            // float precision.
            get { return Convert.ToSingle(m_data.Min); }
            set { m_data.Min = value; }
        }

        [LanvalioPropertyDoc("Max", "The maximum value that this register can be set")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public float Max
        {
            get { return Convert.ToSingle(m_data.Max); }
            set { m_data.Max = value; }
        }
        #endregion
    }  
    
    #endregion

    #region STRING REGISTERS (non-abstract)

    [LANVALIOLibrary("Repertoire")]
    [LanvalioAuthor("developer@studio.example")]
    [LanvalioClassDoc("StringRegister", "A string value register")]
    [LanvalioVersion("1.70")]
    [LanvalioAccess(LanvalioAccessType.Public)]
    public class StringRegister : RepertoireRegister
    {
        internal StringRegister(IObjectDef objDef, IRegister registerType) : base(objDef, registerType) { }

        #region accessors
        [LanvalioPropertyDoc("Values", "The values that this register can be assigned")]
        [LanvalioVersion("1.70")]
        [LanvalioAccess(LanvalioAccessType.Public)]
        public string Values
        {
            // The string is returned exactly as stored; nothing here splits or validates the
            // allowed values.
            get { return m_data.Values; }
            set { m_data.Values = value; }
        }
        #endregion
    }

    #endregion

} // namespace

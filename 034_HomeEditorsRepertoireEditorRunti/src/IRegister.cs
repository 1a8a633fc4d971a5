using System;

namespace Home.Editors.RepertoireEditor.Runtime
{
    /// <summary>
    /// A register a repertoire can read and write: defined by the editor config
    /// (ConfigDefinedRegister) or stored in an object (the editor's *ObjectDefinedRegister).
    /// </summary>
    public interface IRegister
    {
        string Name { get; set; }
        bool RepertoireRead { get; set; }
        bool RepertoireWrite { get; set; }
        bool LuaRead { get; set; }
        bool LuaWrite { get; set; }
        bool InternalOnly { get; }
        bool IsCore { get; }
        object Min { get; set; }
        object Max { get; set; }
        Type BaseType { get; }
        Type UIType { get; }
        string Values { get; set; }
        bool CanCompare(object obj);
        bool IsTypeNumeric();
        void Delete();
    }
}

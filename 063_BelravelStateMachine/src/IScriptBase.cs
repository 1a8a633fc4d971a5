namespace Belravel.StateMachine
{
    /// <summary>
    /// Interface to let us get at the file referenced by a given script reference</summary>
    public interface IScriptReference
	{
		/// <summary>
		/// Gets the absolute path to the file</summary>
		string AbsolutePath { get; }

		/// <summary>
		/// Gets the file name of the file</summary>
		string FileName { get; }

        /// <summary>
        /// Gets or sets a new script object loaded from the file</summary>
        IScript Script { get; set; }
	}

    /// <summary>
    /// Interface to let us get at a script</summary>
    public interface IScript
    {
        /// <summary>
        /// Gets the script code</summary>
        string Code { get; }
    }

    /// <summary>
    /// Interface to let us get at the script reference owned by a state machine structure</summary>
    public interface IScriptReferenceOwner
    {
        /// <summary>
        /// Gets or sets the script assigned to this structure</summary>
        IScriptReference ScriptReference { get; set; }
    }
}

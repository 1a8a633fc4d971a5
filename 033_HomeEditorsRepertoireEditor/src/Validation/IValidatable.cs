namespace Home.Editors.RepertoireEditor.Validation
{
    using System;
    using Home.Plugin;
    using Belravel.Atf.Dom;

    /// <summary>
    /// IValidatable interface
    /// </summary>
    public interface IValidatable
    {
        /// <summary>
        /// Validate event
        /// </summary>
        PluginResult Validate();
        
        /// <summary>
        /// The last result of a validate pass.
        /// Note that this must contain all results of all validation passes performed
        /// on this module.
        /// </summary>
        PluginResult LastResult { get; set; }

        /// <summary>
        /// Event that fires on the module that has been affected by the validation.  
        /// </summary>
        event EventHandler ValidationStateChanged;
    }
}

namespace Home.Editors.RepertoireEditor.Validation.Interface
{
    using System;
    using Belravel.Atf;

    /// <summary>
    /// Extended IValidation context which has the ability to know what specific levels of messages such as warnings or information 
    /// to display.
    /// </summary>
    public interface IValidationContextExtended : IValidationContext
    {
        /// <summary>
        /// Gets or sets a value indicating whether to display fatals
        /// </summary>
        bool DisplayFatals { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display errors
        /// </summary>
        bool DisplayErrors { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display warnings
        /// </summary>
        bool DisplayWarnings { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to display informations
        /// </summary>
        bool DisplayInformation { get; set; }

        /// <summary>
        /// Event for when the filter setup has changed.
        /// </summary>
        event EventHandler ValidationFilterChanged;
    }
}

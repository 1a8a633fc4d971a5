namespace Home.Editors.RepertoireEditor
{
    using System.ComponentModel.Composition;
    using Home.Editors.RepertoireEditor.Runtime;
    using Belravel.Atf.Dom;

    /// <summary>
    /// Describes the editor for the Category group.
    /// </summary>
    public enum PaletteCategory
    {
        /// <summary>
        /// Category not set.
        /// </summary>
        Undefined,
        /// <summary>
        /// The repertoire category describes the macro structure of the various pieces 
        /// or containers required to conceptualise and author reprsertoire circuitry.
        /// </summary>
        Repertoire,
        /// <summary>
        /// The logic category describes the various mathematical abstractions and evaluators.
        /// </summary>
        Logic,
        /// <summary>
        /// Register tools.
        /// </summary>
        Registers,
        /// <summary>
        /// Instances of pre-defined consequences that are standard to the engine.
        /// </summary>
        Output,
        /// <summary>
        /// Instances of pre-defined conditions that are standard to the engine.
        /// </summary>
        Events,
        /// <summary>
        /// Animation and clip references.
        /// </summary>
        Animation,
        /// <summary>
        /// Value tools.
        /// </summary>
        Value,
        /// <summary>
        /// Emote tools.
        /// </summary>
        Emote,
        /// <summary>
        /// Blend tree tools.
        /// </summary>
        BlendTrees,
    }

    /// <summary>
    /// Interface for a plugin that requires interfacing with an object, rather than
    /// just its DOM definition.
    /// </summary>
    public interface IModulePlugin
    {
        /// <summary>
        /// Performs initialization for this plugin object.
        /// </summary>
        /// <param name="loader">A valid schema type loader to use.</param>
        /// <param name="config">The repertoire editor configuration.</param>
        void Initialize(XmlSchemaTypeLoader loader, RepertoireConfig config);
    }
}

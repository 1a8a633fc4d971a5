using System.ComponentModel;

namespace Belravel.StateMachine
{
    /// <summary>
    /// The platforms an exporter can target.
    /// </summary>
    public enum Targets
    {
        /// <summary>
        /// The order of these members fixes their numeric values, so reordering changes any stored
        /// or passed integer value.
        /// </summary>
        x86,
        x64,
        ps3,
        psp,
    }

    /// <summary>
    /// The exporter info stores information about the specific exporter.
    /// Exporters are dynamically loaded into the StmEditor based on the plugins, this
    /// exporter info holds attributes like exporting to a specific source format.
    /// </summary>
    public class StmExporterInfo
    {
        /// <summary>
        /// Default exporter information.
        /// </summary>
        public static StmExporterInfo Default =
            new StmExporterInfo()
            {
                ExportTypeName = "Exporter",
                FileDialogFilter = "All Files (*.*)|*.*",
                Targets = new Targets[] { },
                BuiltInExport = false,
                ExportIndex = -1,
            };

        /// <summary>
        /// Gets or sets the exporter typename.
        /// </summary>
        public string ExportTypeName { get; set; }
        /// <summary>
        /// Gets or sets the accepted filter, used when the project is running in Visual Studio.
        /// </summary>
        public string FileDialogFilter { get; set; }
        /// <summary>
        /// Gets or sets the exporter targets, ex. Targets.x86, Targets.ps3, Targets.x64
        /// </summary>
        public Targets[] Targets { get; set; }
        /// <summary>
        /// Gets or sets whether an exporter builds the statemachine.
        /// </summary>
        public bool BuiltInExport { get; set; }
        /// <summary>
        /// This index is used to determine the exporter position in the File Menu - Export window.
        /// </summary>
        public int ExportIndex { get; set; }
    }
    
    /// <summary>
    /// Holds the export result of an exporter.
    /// </summary>
    public class ExportResult
    {
        /// <summary>
        /// Gets or sets the results - a combination of warnings, information, and errors.
        /// </summary>
        public string Results { get; set; }
        /// <summary>
        /// Gets or sets the export data - used when passing statemachine data from one exporter into another exporter.
        /// </summary>
        public object Data { get; set; }
    }

    /// <summary>
    /// Interface to allow Stm Editor exporter loading.
    /// </summary>
    public interface IStmExporter
    {
        /// <summary>
        /// The export of an Stm Project.
        /// </summary>
        /// <param name="project">The current Stm Project.</param>
        /// <returns>Returns information about the export.</returns>
        ExportResult Export(IStmProject project);
        /// <summary>
        /// Non UI Export, used by the builder to avoid opening an exporter UI window.
        /// Other parts of the system may call the exporter directly besides the builder.
        /// </summary>
        /// <param name="project">The current Stm Project.</param>
        /// <param name="target">The target. Other data can also be passed in using converters.</param>
        /// <returns>Returns information about the export.</returns>
        ExportResult ExportNoUI(IStmProject project, Targets target);
        /// <summary>
        /// Gets the exporter info.
        /// </summary>
        StmExporterInfo ExporterInfo { get; }
    }
}

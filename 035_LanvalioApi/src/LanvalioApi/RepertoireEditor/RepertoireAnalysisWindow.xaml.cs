/*
 * Code-behind for the analysis window. It creates its own RepertoireAnalysisViewModel and makes it
 * the data context, so the XAML bindings read the parsed snapshot. It also exposes the play
 * button, the data grid, the target combo box and the view model, so code outside the window can
 * reach them.
 */
using LanvalioApi.Core.Communication;
using Home.Scripting.Attributes;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace LanvalioApi.RepertoireEditor
{
    [LanvalioAccess(LanvalioAccessType.Public), LanvalioVersion("1.75"), LanvalioAuthor("developer@tools.example"), LanvalioClassDoc("RepertoireAnalysisWindow", ""), LANVALIOLibrary("Repertoire"), SuppressMessage("Microsoft.Maintainability", "CA1501", Justification = "Reason for not fixing"), SuppressMessage("Microsoft.Maintainability", "CA1506", Justification = "Reason for not fixing")]
    public partial class RepertoireAnalysisWindow : System.Windows.Window
    {
        /// <summary>
        /// Data returns this same instance, which the constructor sets as the DataContext.
        /// </summary>
        RepertoireAnalysisViewModel m_data = new RepertoireAnalysisViewModel();

        public RepertoireAnalysisWindow()
        {
            InitializeComponent();
            // Bindings declared in the XAML resolve against this view model.
            this.DataContext = m_data;
        }

        public ToggleButton Play
        {
            get { return playButton; }
        }

        public Grid DataContents
        {
            get { return dataContents; }
        }

        public RepertoireAnalysisViewModel Data
        {
            get { return m_data; }
        }

        public ComboBox TargetList
        {
            get { return targetComboBox; }
        }
    }
}

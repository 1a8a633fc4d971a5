using System.ComponentModel;
using Home;
using System.Windows.Forms;
using Pridaren.Editors.Services;
using Home.Scripting;
using Home.Scripting.Attributes;
using System.Drawing.Design;
using SceneEditor;


namespace LanvalioApi.SceneEditor.Utilities
{
    /// <summary>Provides a synchronization object for the main Scene Editor thread, this is useful for forcing a delegate to be executed on the main Scene Editor thread, for more information about synchronization objects see: http://msdn.microsoft.com/en-us/library/system.componentmodel.isynchronizeinvoke.aspx</summary>
    [LANVALIOLibrary("Utilities")]
    [LanvalioTest("Tests/Synchronization_test.py")]
    [LanvalioAccess(LanvalioAccessType.External)]
    [LanvalioAuthor("dev_two@tools.example")]
    [LanvalioVersion("1.55")]
    [LanvalioRemark(RemarkSeverity.Info, "SynchronizationObject is an advanced class which you should only have to use if you are dealing with multithreading, in general you should rarely need to use this class")]
    [LanvalioExample("sync_object_example.py")]
    [LanvalioClassDoc("SynchronizationObject", "Provides a synchronization object for the main Scene Editor thread, this is useful for forcing a delegate to be executed on the main Scene Editor thread, for more information about synchronization objects see: http://msdn.microsoft.com/en-us/library/system.componentmodel.isynchronizeinvoke.aspx")]
    public static class SynchronizationObject
    {
        /// <summary>Gets the synchronization object</summary>
        [LanvalioVersion("1.55")]
        [LanvalioAccess(LanvalioAccessType.External)]
        [LanvalioMethodDoc("Get", "Gets the synchronization object")]
        [return: LanvalioReturnValueDoc("ISynchronizeInvoke", "The synchronization object")]
        public static System.ComponentModel.ISynchronizeInvoke Get()
        {
            // Resolved on every call instead of being cached; a missing IApplicationHostService
            // plugin makes this throw.
            IApplicationHostService appHost = LevelEditorApplication.Plugins.GetPlugin<IApplicationHostService>();
            // The main form implements ISynchronizeInvoke, so Invoke or BeginInvoke on it runs the
            // delegate on the thread that owns the form, the editor's UI thread. InvokeRequired
            // tells a caller whether marshalling is needed.
            return appHost.MainForm;
        }
    }
}

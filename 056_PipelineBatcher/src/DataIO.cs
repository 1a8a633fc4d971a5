/*
 * Loads and saves the whole Data object as XML in one fixed file beside the executable. After a
 * load it points each controller and the settings grid at the newly created objects.
 */
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;

namespace PipelineBatcher
{
    public class DataIO
    {
        public static string GetDefaultConfigFile()
        {
            FileInfo fi = new FileInfo( Application.ExecutablePath );
            // Joins the executable's folder and the file name with a backslash, so the config file
            // always lives next to the running program.
            return fi.Directory + @"\MayaBatcherConfig.xml";
        }

        /// <summary>
        /// data is passed by ref because deserialization creates a new Data that replaces the
        /// caller's. The controllers keep showing the old lists until ConnectLbDsToData is called
        /// for each one.
        /// </summary>
        public static void OnLoad( ref Data data, DataGuiController<AssetList> _assetsController, DataGuiController<PipelineList> _pipelinesController, DataGuiController<TaskList> _tasksController, PropertyGrid settingsEditor )
        {
            XmlSerializer serializer = new XmlSerializer( typeof( Data) );
            TextReader textReader = new StreamReader( GetDefaultConfigFile() );
            data = (Data) serializer.Deserialize( textReader );
            textReader.Close();

            _assetsController.ConnectLbDsToData( data.AssetLists );
            _pipelinesController.ConnectLbDsToData( data.PipelineLists );
            _tasksController.ConnectLbDsToData( data.TaskLists );
            settingsEditor.SelectedObject = data.Settings;
            // Selects the first task list so its tasks fill the grid. This needs at least one task
            // list in the loaded file, since SetSelected(0) on an empty list box throws.
            _tasksController._listBoxControl.SetSelected( 0, true );
        }

        public static void OnSave( Data data )
        {
            XmlSerializer serializer = new XmlSerializer( typeof( Data ) );
            // StreamWriter creates the file or overwrites any existing one.
            TextWriter textWriter = new StreamWriter( GetDefaultConfigFile() );
            serializer.Serialize( textWriter, data );
            textWriter.Close();
        }
    }
}

/*
 * Command client that imports localisation from the master localisation file, either for the
 * object last selected in the editor or for all objects, and reports progress and failures to the
 * output writer plugin. A state field is set to importing while an import runs and back to idle
 * afterwards, and CanDoCommand offers the commands only while idle. Each import checks that the
 * master file exists and hands it to a LocalisationConverter. Exceptions from the conversion are
 * caught, so the run still ends with idle state and a completion or failure line. Imports run
 * synchronously inside DoCommand.
 */
using System;
using System.Text;
using Belravel.Atf.Applications;
using System.IO;
using Belravel.Atf;
using Pridaren.Editors.Plugins;

using Home.Object;
using Home.Object.Localisation;

namespace Home.ObjectEditor
{
    public class LocalisationExportCommandClient : ICommandClient
    {
        /// <summary>
        /// Tags for the commands this client answers. CanDoCommand and DoCommand ignore any tag of
        /// another type.
        /// </summary>
        public enum Command
        {
            kImportLocalisation,
            kImportAllLocalisation,
        }

        private enum State
        {
            kIdle,
            kExporting,
            kImporting,
        }

        /// <summary>
        /// Starts idle. It is set to importing for the length of an import, so the commands are not
        /// offered again until that import ends.
        /// </summary>
        private State m_state;

        public static string s_kMasterFilename;

        public LocalisationExportCommandClient()
        {
            m_state = State.kIdle;
        }

        public bool CanDoCommand(object commandTag)
        {
            if (!(commandTag is Command))
            {
                return false;
            }

            Command command = (Command)commandTag;

            switch (command)
            {
                case Command.kImportAllLocalisation:
                    return (m_state == State.kIdle);

                case Command.kImportLocalisation:
                    // Single-object import also needs a last selected object, because that
                    // object's UUID is what gets converted.
                    return (ObjectEditorApplication.Editor.LastSelectedObject != null && m_state == State.kIdle);
            }

            return false;
        }

        public void DoCommand(object commandTag)
        {
            if (!(commandTag is Command))
            {
                return;
            }

            Command command = (Command)commandTag;

            switch (command)
            {
                case Command.kImportLocalisation:
                    ImportLocalisation();
                    break;

                case Command.kImportAllLocalisation:
                    ImportAllLocalisation();
                    break;
            }
        }

        /// <summary>
        /// Opens the master localisation document when its file exists, or creates a new one at the
        /// same URI, then adds the object folder to it and writes it back. The state reads
        /// exporting while this runs.
        /// </summary>
        private void ExportLocalisation()
        {
            m_state = State.kExporting;

            LocalisationDocument masterDoc = null;
            if (File.Exists(ObjectManager.MasterLocalisationUri.LocalPath))
            {
                masterDoc = LocalisationDocument.Open(ObjectManager.MasterLocalisationUri);
            }
            else
            {
                masterDoc = LocalisationDocument.CreateNew(ObjectManager.MasterLocalisationUri);
            }

            masterDoc.AddObjectDirectory(ObjectManager.ObjectFolder);
            masterDoc.Write();
            m_state = State.kIdle;
        }

        private void ImportLocalisation()
        {
            var output = ObjectEditorApplication.Editor
                .Plugins.GetPlugin<IOutputWriter>();

            m_state = State.kImporting;

            IObjectDef currentlySelectedObjectDefintion = ObjectEditorApplication.Editor.LastSelectedObject;


            output.Write(OutputMessageType.Info, ApplicationLocalisation.Instance.GetPhrase("LocalisationImportStarted") + currentlySelectedObjectDefintion.Uuid.ToString() + "\n");
            bool result = false;
            if (currentlySelectedObjectDefintion != null)
            {
                if (File.Exists(ObjectManager.MasterLocalisationUri.LocalPath))
                {
                    // The converter is built from the master file's local path and is asked to
                    // convert only the selected object's UUID.
                    LocalisationConverter converter = new LocalisationConverter(ObjectManager.MasterLocalisationUri.LocalPath);
                    // The two file-system exception catches come before the general one because C#
                    // requires a more specific catch clause to come first. All three write only
                    // the exception message and leave result false.
                    try
                    {
                        converter.Convert(currentlySelectedObjectDefintion.Uuid);
                        result = true;
                    }
                    catch (FileNotFoundException fnfe )
                    {
                        output.Write(OutputMessageType.Error, string.Format("{0}\n", fnfe.Message));
                    }
                    catch (DirectoryNotFoundException dnfe)
                    {
                        output.Write(OutputMessageType.Error, string.Format("{0}\n", dnfe.Message));
                    }
                    catch (Exception ex)
                    {
                        output.Write(OutputMessageType.Error, string.Format("{0}\n", ex.Message));
                    }
                }
                else
                {
                    // A missing master file shows an error naming the expected path. Result stays
                    // false, so the failure line is written to the output as well.
                    NoMasterFileError();
                }
            }

            // Success is recorded only when the conversion returns without throwing. Every other
            // path, including a missing master file, ends in the failure message.
            if (result)
                output.Write(OutputMessageType.Info, ApplicationLocalisation.Instance.GetPhrase("LocalisationImportComplete") + "\n");
            else
                output.Write(OutputMessageType.Error, ApplicationLocalisation.Instance.GetPhrase("LocalisationImportFailed") + "\n");
            m_state = State.kIdle;
        }

        private void ImportAllLocalisation()
        {
            m_state = State.kImporting;

            var output = ObjectEditorApplication.Editor
                .Plugins.GetPlugin<IOutputWriter>();

            output.Write(OutputMessageType.Info, ApplicationLocalisation.Instance.GetPhrase("LocalisationImportStarted")
                + ApplicationLocalisation.Instance.GetPhrase("AllObjects") + "\n");

            bool result = false;

            if (File.Exists(ObjectManager.MasterLocalisationUri.LocalPath))
            {
                LocalisationConverter converter = new LocalisationConverter(ObjectManager.MasterLocalisationUri.LocalPath);

                try
                {
                    // Unlike the single-object import, no object id is passed here. The error
                    // handling matches the single-object path.
                    converter.ConvertAll();
                    result = true;
                }
                catch (FileNotFoundException fe)
                {
                    output.Write(OutputMessageType.Error, string.Format("{0}\n", fe.Message));
                }
                catch (DirectoryNotFoundException de)
                {
                    output.Write(OutputMessageType.Error, string.Format("{0}\n", de.Message));
                }
                catch (Exception ex)
                {
                    output.Write(OutputMessageType.Error, string.Format("{0}\n", ex.Message));
                }
            }
            else
            {
                NoMasterFileError();
            }

            if (result)
                output.Write(OutputMessageType.Info, ApplicationLocalisation.Instance.GetPhrase("LocalisationImportComplete") + "\n" );
            else
                output.Write(OutputMessageType.Error, ApplicationLocalisation.Instance.GetPhrase("LocalisationImportFailed") + "\n");

            // Reset even after a failure, because exceptions were caught above; otherwise both
            // commands would stay unavailable.
            m_state = State.kIdle;
        }

        private void NoMasterFileError()
        {
            string caption = ApplicationLocalisation.Instance.GetPhrase("Error");
            // The localised text goes on the first line and the master file's local path on the
            // next.
            string message = string.Format("{0}\n{1}", ApplicationLocalisation.Instance.GetPhrase("MasterLocalisationFileMissing"), ObjectManager.MasterLocalisationUri.LocalPath) ;
            Home.Editors.Reporting.Error.Show(message, caption);
        }

        /// <summary>
        /// This client changes nothing in the command state here.
        /// </summary>
        public void UpdateCommand(object commandTag, Belravel.Atf.Applications.CommandState state)
        {

        }
    }
}

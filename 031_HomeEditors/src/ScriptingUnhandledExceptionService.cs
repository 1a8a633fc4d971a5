/*
 * Routes unhandled exceptions either to the Python scripting service or to a modal error dialog.
 * Init looks up the main form and the scripting service, then subscribes to both the UI-thread and
 * the app-domain unhandled-exception events. The UI-thread handler and HandleException use
 * IsScriptingException to sort each exception. Scripting exceptions go to the Python service when
 * it is present, and all others go to ShowExceptionDialog. App-domain exceptions always go to the
 * dialog.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;
using Belravel.Atf.Applications;
using PythonService = Pridaren.Editors.Services.PythonService;

namespace Home.Editors
{
    public class ScriptingUnhandledExceptionService : PluginBase
    {
        private Form m_mainForm;
        private PythonService m_scriptingService;

        protected override bool Init(PluginDictionary plugins)
        {
            m_mainForm = plugins.GetPlugin<IControlHostService>().MainForm;
            m_scriptingService = plugins.GetPlugin<PythonService>();

            Application.ThreadException += Application_ThreadException;
            System.AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            return true;
        }

        public bool IsScriptingException(Exception exception)
        {
            // The exception counts as coming from script code if its stack trace contains a frame
            // from Microsoft.Scripting or its source is IronPython.
            if (exception.StackTrace.Contains("Microsoft.Scripting") || (exception.Source == "IronPython"))
            {
                return true;
            }

            return false;
        }

        private void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            var lastException = e.Exception;

            if ( IsScriptingException(lastException ) && (m_scriptingService != null))
            {
                m_scriptingService.HandleException(lastException);
                return;
            }

            ShowExceptionDialog(lastException);
        }

        /// <summary>
        /// Reports an exception the editor caught as this service reports unhandled ones.
        /// </summary>
        public void HandleException(Exception exception)
        {
            if (IsScriptingException(exception) && (m_scriptingService != null))
            {
                m_scriptingService.HandleException(exception);
                return;
            }

            ShowExceptionDialog(exception);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception, so its ToString text becomes the message
            // shown. For an Exception, that text includes the type and the stack trace.
            ShowExceptionDialog(new Exception(e.ExceptionObject.ToString()));
        }

        private void ShowExceptionDialog(Exception exception)
        {
            DialogResult dialogResult = DialogResult.None;

            try
            {
                var dialog = new UnhandledExceptionDialog { ExceptionTextBox = { Text = exception.Message } };
                dialogResult = dialog.ShowDialog(m_mainForm);
            }
            finally
            {
                // This check runs in finally. If ShowDialog throws, the result stays at None, so
                // only an explicit No answer exits with code 1.
                if (dialogResult == DialogResult.No)
                {
                    Environment.Exit(1);
                }
            }
        }
    }
}

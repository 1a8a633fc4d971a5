/*---------------------------------------------------------------------------------------
*  PLEASE PLACE ALL INCLUDES AND NAMESPACES INSIDE THE '#if' DIRECTIVE TO AVOID CONFLICTS
*---------------------------------------------------------------------------------------*/
#if LanvalioScripting_EXPORT_DLL
using System;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using System.Threading;
using System.Text;

using Home.Editors.RepertoireEditor.Scripting.Properties;

using Belravel.Atf;
using Belravel.Atf.Applications;

namespace Home.Editors.RepertoireEditor.Scripting.Interface
{
    /// <summary>
    /// Handles unhandled exceptions in Windows Forms and the Common Language Runtime (CLR)
    /// This service will differentiate exceptions caused by the python scripting service and report it as a small message box in the output window
    /// Other exceptions will be handled in a dialog
    /// An IInitializable service that handles unhandled exceptions in Windows Forms and the Common Language Runtime (CLR)
    /// </summary>
    [Export(typeof(RepertoireScriptingUnhandledExceptionService))]
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RepertoireScriptingUnhandledExceptionService : IInitializable, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="scriptingService">The scripting service to use for handling script exceptions</param>
        [ImportingConstructor]
        public RepertoireScriptingUnhandledExceptionService(PythonService scriptingService)
        {
            this.m_scriptingService = scriptingService;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mainForm">The mainform of the hosting application</param>
        [Obsolete("Prefer using IMainWindow instead of System.Windows.Forms.Form")]
        public RepertoireScriptingUnhandledExceptionService(Form mainForm)
        {
            this.m_mainForm = mainForm;
        }

        void IPartImportsSatisfiedNotification.OnImportsSatisfied()
        {
            if (m_mainWindow != null)
            {
                m_dialogOwner = m_mainWindow.DialogOwner;
                return;
            }

            if (m_mainForm != null)
            {
                m_dialogOwner = m_mainForm;
            }
        }

        #region IInitializable Interface

        /// <summary>
        /// Performs implementation-specific initialization of object
        /// Intercepts the unhandled exception
        /// </summary>
        public void Initialize()
        {
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }
        #endregion

        private bool IsScriptingException(Exception exception)
        {
            if (exception.StackTrace.Contains("Microsoft.Scripting") || 
                exception.StackTrace.Contains("_Scripting_") || exception.Source == "IronPython")
            {
                return true;
            }
            return false;
        }

        #region EventHandlers
        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Exception exception = e.Exception;
            
            // Determine if this is a scripting exception and use the scripting service to report it
            if (IsScriptingException(exception) && m_scriptingService != null)
            {
                m_scriptingService.HandleException(exception);
            }
            else
            {
                ShowExceptionDialog(exception);
            }
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception exception = new Exception(e.ExceptionObject.ToString());
            ShowExceptionDialog(exception);
        }
        #endregion

        // a workaround for the repertoire editor
        private void ShowExceptionDialog(Exception exception)
        {
            // Dev builds get whole stack trace
            bool isDev = Home.Core.Config.Instance.Profile == Home.Core.Config.ProfileType.Dev;

            DialogResult dialogResult = DialogResult.None;
            try
            {
                // The message box will have the stack trace as details
                UnhandledExceptionDialog dialog = new UnhandledExceptionDialog();
                
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("Message : {0}", exception.Message);
                if (isDev)
                {
                    sb.AppendFormat("Trace : {0}", exception.StackTrace);
                }
                dialog.ExceptionTextBox.Text = sb.ToString();
                dialog.Icon = Properties.Resources.RepertoireEditor;

                // Show the dialog
                dialogResult = dialog.ShowDialog(this.m_dialogOwner);

                if (m_userFeedbackService != null)
                {
                    m_userFeedbackService.ShowFeedbackForm();
                }
            }
            finally
            {
                if (dialogResult == DialogResult.No)
                {
                    Environment.Exit(1);
                }
            }
        }

        #region Private Members
        private readonly PythonService m_scriptingService;
        [Import(AllowDefault = true)]
        private IMainWindow m_mainWindow;
        [Import(AllowDefault = true)]
        private Form m_mainForm;
        [Import(AllowDefault = true)]
        private IUserFeedbackService m_userFeedbackService;

        private IWin32Window m_dialogOwner;
        #endregion
    }
}
#endif // LanvalioScripting_EXPORT_DLL

/*
 * Plugs help commands and a property-error handler into the editor's command framework. Init
 * registers three DOM annotation interfaces for all types, the three help commands with this
 * object as their client, an image and the error handler, then defers to the base Init. The
 * framework then asks CanDoCommand whether a tag is handled and calls DoCommand to run it.
 * DoCommand either opens the About box or asks the optional context help plugin for a named help
 * page.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.PropertyEditing;
using Belravel.Atf.DragDrop;
using Pridaren.Editors.Services;
using Pridaren.Editors.Plugins;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Games.Editors;
using Pridaren.Games.Editors.DisplayProxies;

namespace EditorShell
{
    public class EditorShell : CommandPlugin, ICommandClient
    {
        #region Command plugin overrides

        protected override bool Init(PluginDictionary plugins)
        {
            // Registered against the base of all complex types, so these annotation interfaces are
            // available for every DOM type.
            DomInterfaceRegistry.RegisterInterface<AnnotationHierarchical>(DomComplexType.BaseOfAllTypes);
            DomInterfaceRegistry.RegisterInterface<AnnotationListable>(DomComplexType.BaseOfAllTypes);
            DomInterfaceRegistry.RegisterInterface<AnnotationProperties>(DomComplexType.BaseOfAllTypes);

            m_commandService = plugins.GetPlugin<ICommandService>();

            // The three help commands CanDoCommand and DoCommand accept: About, F1 and ALT+F1.
            CommandServices.RegisterCommand(m_commandService, StandardCommand.HelpAbout, CommandVisibility.Menu, this);
            CommandServices.RegisterCommand(m_commandService, StandardCommand.HelpContents, CommandVisibility.Menu, this);
            CommandServices.RegisterCommand(m_commandService, StandardCommand.HelpIndex, CommandVisibility.Menu, this);

            IImageService imageService = plugins.GetPlugin<IImageService>();
            // The same resource is passed for all three image arguments under the name PS3Viewer.
            imageService.RegisterImage("PS3Viewer", SceneEditor.Properties.Resources.PS3Viewer, SceneEditor.Properties.Resources.PS3Viewer, SceneEditor.Properties.Resources.PS3Viewer);

            // Set default handler for working with property editor errors
            PropertyUtils.PropertyError += new EventHandler<PropertyErrorEventArgs>(PropertyUtils_PropertyError);

            return base.Init(plugins);
        }

        /// <summary>
        /// Shows the inner exception's message when there is one, so a wrapping exception reports
        /// its cause; otherwise it shows the exception's own message. Cancel is set on the event
        /// args in both cases.
        /// </summary>
        private void PropertyUtils_PropertyError(object sender, PropertyErrorEventArgs e)
        {
            if (e.Exception.InnerException != null)
            {
                Home.Editors.Reporting.Error.Show(e.Exception.InnerException.Message);
            }
            else
            {
                Home.Editors.Reporting.Error.Show(e.Exception.Message);
            }
            e.Cancel = true;
        }

        protected override void OnAfterInitialization(PluginDictionary plugins)
        {
        }

        /// <summary>
        /// Returns true only for About, Contents and Index; any other StandardCommand, or a tag of
        /// another type, gives false.
        /// </summary>
        public override bool CanDoCommand(object commandTag)
        {
            bool retVal = false;
            if (commandTag is StandardCommand)
            {
                switch ((StandardCommand)commandTag)
                {
                    case StandardCommand.HelpAbout:
                    case StandardCommand.HelpContents: // F1
                    case StandardCommand.HelpIndex: // ALT+F1
                        retVal = true;
                        break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Handles the same three commands CanDoCommand accepts; any other tag is ignored.
        /// </summary>
        public override void DoCommand(object commandTag)
        {
            if (commandTag is StandardCommand)
            {
                DomDocument doc = DomDocument.ActiveDocument;
                switch ((StandardCommand)commandTag)
                {
                    case StandardCommand.HelpAbout:
                        ShowHelpAbout();
                        break;
                    case StandardCommand.HelpContents: // F1
                        LoadOnlineHelp();
                        break;
                    case StandardCommand.HelpIndex: // ALT+F1
                        LoadOnlineHelpSceneEditor();
                        break;
                }
            }
        }

        public override void UpdateCommand(object commandTag, CommandState state)
        {
        }

        #endregion

        #region help menu

        private void ShowHelpAbout()
        {
            Home.Editors.AboutBox.AboutBox box = new Home.Editors.AboutBox.AboutBox
            (
                "SceneEditor",
                "Home Development Kit",
                Home.Core.Config.Instance.LanvalioVersion
            );
            // ShowDialog keeps the box modal, so the command returns only after it is closed.
            box.ShowDialog();
        }

        private void LoadOnlineHelp()
        {
            // The help plugin is optional; when it is not loaded TryGetPlugin yields null and F1
            // does nothing.
            Home.Editors.Help.ContextSensitiveHelpPlugin helpLinkPlugin = this.Plugins.TryGetPlugin<Home.Editors.Help.ContextSensitiveHelpPlugin>();
            
            if (helpLinkPlugin != null)
            {
                helpLinkPlugin.TryLoadHelpForNamedControl("GeneralEditorHelp");
            }
        }

        private void LoadOnlineHelpSceneEditor()
        {
            // Same lookup as LoadOnlineHelp; only the help name passed differs.
            Home.Editors.Help.ContextSensitiveHelpPlugin helpLinkPlugin = this.Plugins.TryGetPlugin<Home.Editors.Help.ContextSensitiveHelpPlugin>();

            if (helpLinkPlugin != null)
            {
                helpLinkPlugin.TryLoadHelpForNamedControl("SceneEditorHelp");
            }
        }

        #endregion

        /// <summary>
        /// Set in Init and used there to register the help commands.
        /// </summary>
        private ICommandService m_commandService;
    }
}

/*
 * Main editor shell plugin. At initialisation it adds the editing, command, document and
 * drop-conversion plugins to the plugin dictionary. It registers the hierarchy, list and property
 * annotation interfaces on the base of all DOM complex types, and registers itself as the handler
 * for the three Help menu commands. It also routes property-editing errors to an error dialog.
 * Help About opens an about box, while the other two Help commands ask the context-sensitive help
 * plugin, when one is found, to load a named help topic.
 */
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Editors.Plugins;
using Pridaren.Editors.Services;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.PropertyEditing;
using System;
using System.Reflection;
using System.Windows.Forms;
using StandardSelectionCommands = Pridaren.Dom.Editors.StandardSelectionCommands;

namespace Shared
{
    public class EditorShell : CommandPlugin, ICommandClient
    {
        /// <summary>
        /// Defaults to the name of the assembly containing this class, not the entry program's
        /// assembly.
        /// </summary>
        private string m_title = Assembly.GetExecutingAssembly().GetName().Name.ToString();

        private ICommandService m_commandService;

        protected override bool Init(PluginDictionary plugins)
        {
            plugins.Add(new StandardAddCommands());
            plugins.Add(new Home.ObjectEditor.Commands.ObjectStdEditCommands());
            plugins.Add(new StandardSelectionCommands());
            plugins.Add(new Home.ObjectEditor.Commands.ObjectScriptsCommands());
            plugins.Add(new Home.ObjectEditor.Commands.ObjectEditorFileCommands());
            plugins.Add(new Home.ObjectEditor.Commands.ObjectCommands());
            plugins.Add(new Home.ObjectEditor.ObjectDocumentService());
            plugins.Add(new PathDropConverter());
            plugins.Add(new TypeDropConverter());

            // Registering on the base of all complex types attaches these three interfaces to
            // every complex type derived from it, rather than one type at a time.
            DomInterfaceRegistry.RegisterInterface<AnnotationHierarchical>(DomComplexType.BaseOfAllTypes);
            DomInterfaceRegistry.RegisterInterface<AnnotationListable>(DomComplexType.BaseOfAllTypes);
            DomInterfaceRegistry.RegisterInterface<AnnotationProperties>(DomComplexType.BaseOfAllTypes);

            m_commandService = plugins.GetPlugin<ICommandService>();
            
            // The three Help commands CanDoCommand and DoCommand answer, as menu-only commands.
            CommandServices.RegisterCommand(
                m_commandService,
                StandardCommand.HelpAbout,
                CommandVisibility.Menu,
                this);
            CommandServices.RegisterCommand(m_commandService, StandardCommand.HelpContents, CommandVisibility.Menu, this);
            CommandServices.RegisterCommand(m_commandService, StandardCommand.HelpHelpTopics, CommandVisibility.Menu, this);

            // PropertyError is reached through the type name, so this handler receives errors from
            // any property editing that raises it, not only editing owned by this plugin.
            PropertyUtils.PropertyError +=
                new EventHandler<Belravel.Atf.Controls.PropertyEditing.PropertyErrorEventArgs>(PropertyUtils_PropertyError);

            // The base initialisation runs last, after the plugins, interfaces, commands and error
            // handler above are in place.
            return base.Init(plugins);
        }

        public string AboutBoxTitle 
        {
            get 
            { 
                return m_title;
            }

            set
            {
                m_title = value;
            }
        }

        /// <summary>
        /// Answers true only for the three Help commands registered in Init. Any other tag,
        /// including one that is not a StandardCommand, returns false.
        /// </summary>
        public override bool CanDoCommand(object commandTag)
        {
            bool canDoCommand = false;
            if (commandTag is StandardCommand)
            {
                switch ((StandardCommand)commandTag)
                {
                    case StandardCommand.HelpAbout:
                        canDoCommand = true;
                        break;
                    case StandardCommand.HelpContents:
                        canDoCommand = true;
                        break;
                    case StandardCommand.HelpHelpTopics:
                        canDoCommand = true;
                        break;
                }
            }

            return canDoCommand;
        }

        public override void DoCommand(object commandTag)
        {
            if (commandTag is StandardCommand)
            {
                DomDocument activeDocument = DomDocument.ActiveDocument;
                switch ((StandardCommand)commandTag)
                {
                    case StandardCommand.HelpAbout:
                        {
                            this.ShowHelpAbout();
                        }
                        break;
                    case StandardCommand.HelpContents:
                        {
                            this.LoadOnlineHelp();
                        }
                        break;
                    case StandardCommand.HelpHelpTopics:
                        {
                            this.LoadOnlineHelpObjectEditor();
                        }
                        break;
                }
            }
        }

        void ShowHelpAbout()
        {
            // The about box gets fixed product strings plus a version read from the core config.
            var help = new Home.Editors.AboutBox.AboutBox("ObjectEditor", "Home Development Kit", Home.Core.Config.Instance.LanvalioVersion);
            help.ShowDialog();
        }

        void LoadOnlineHelp()
        {
            var helpService
                = Plugins.TryGetPlugin<Home.Editors.Help.ContextSensitiveHelpPlugin>();

            // Help is optional: when no help plugin is found, nothing is loaded and no error is
            // shown.
            if (helpService != null)
            {
                helpService.TryLoadHelpForNamedControl("GeneralEditorHelp");
            }
        }
        void LoadOnlineHelpObjectEditor()
        {
            var helpService
                = Plugins.TryGetPlugin<Home.Editors.Help.ContextSensitiveHelpPlugin>();

            if (helpService != null)
            {
                // Same lookup as LoadOnlineHelp, but it asks for the object-editor topic instead
                // of the general one.
                helpService.TryLoadHelpForNamedControl("ObjectEditorHelp");
            }
        }
        /// <summary>
        /// Reports the message of the wrapped inner exception, or of the exception itself when
        /// none is wrapped, then marks the event cancelled.
        /// </summary>
        void PropertyUtils_PropertyError(object sender, Belravel.Atf.Controls.PropertyEditing.PropertyErrorEventArgs e)
        {
            Home.Editors.Reporting.Error.Show((e.Exception.InnerException ?? e.Exception).Message);
            e.Cancel = true;
        }

        /// <summary>
        /// Nothing here changes the state of the registered commands.
        /// </summary>
        public override void UpdateCommand(object commandTag, Belravel.Atf.Applications.CommandState state)
        {
        }
    }
}

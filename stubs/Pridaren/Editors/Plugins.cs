// Stand-in for the outside Pridaren framework: the plug-in model (IPlugin, PluginDictionary, PluginBase, CommandPlugin, ApplicationPlugin). Written from this project's callers.
using System;
using System.Collections.Generic;

namespace Pridaren.Editors.Plugins
{
    /// <summary>
    /// A part of an editor application, set up once all parts are known.
    /// </summary>
    public interface IPlugin
    {
        bool Initialized { get; }

        /// <summary>
        /// Sets the plug-in up; false asks to be called again after the others.
        /// </summary>
        bool Initialize(PluginDictionary plugins);
    }

    /// <summary>
    /// The plug-ins of an application, found by type.
    /// </summary>
    public class PluginDictionary
    {
        private List<object> m_plugins = new List<object>();

        public void Add(object plugin)
        {
            if (plugin != null && !m_plugins.Contains(plugin))
            {
                m_plugins.Add(plugin);
            }
        }

        /// <summary>
        /// The first plug-in that is a T, or null.
        /// </summary>
        public T GetPlugin<T>() where T : class
        {
            foreach (object plugin in m_plugins)
            {
                T result = plugin as T;
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// The first plug-in of the type, or null.
        /// </summary>
        public object GetPlugin(Type type)
        {
            foreach (object plugin in m_plugins)
            {
                if (type.IsInstanceOfType(plugin))
                {
                    return plugin;
                }
            }
            return null;
        }

        public T TryGetPlugin<T>() where T : class
        {
            return GetPlugin<T>();
        }

        public IEnumerable<T> GetPlugins<T>() where T : class
        {
            List<T> result = new List<T>();
            foreach (object plugin in m_plugins)
            {
                if (plugin is T)
                {
                    result.Add((T)plugin);
                }
            }
            return result;
        }

        /// <summary>
        /// Initializes every plug-in not yet initialized, again and again while that makes progress,
        /// including plug-ins added on the way; then tells the PluginBase ones that all are done.
        /// </summary>
        public void InitializeAll()
        {
            bool progress = true;
            while (progress)
            {
                progress = false;
                foreach (object item in m_plugins.ToArray())
                {
                    IPlugin plugin = item as IPlugin;
                    if (plugin != null && !plugin.Initialized && plugin.Initialize(this))
                    {
                        progress = true;
                    }
                }
            }
            foreach (object item in m_plugins.ToArray())
            {
                PluginBase plugin = item as PluginBase;
                if (plugin != null)
                {
                    plugin.AfterInitialization(this);
                }
            }
        }
    }

    /// <summary>
    /// A plug-in that does its set-up in Init.
    /// </summary>
    public abstract class PluginBase : IPlugin
    {
        private bool m_initialized;
        private PluginDictionary m_plugins;

        public bool Initialized
        {
            get { return m_initialized; }
        }

        public PluginDictionary Plugins
        {
            get { return m_plugins; }
        }

        public bool Initialize(PluginDictionary plugins)
        {
            m_plugins = plugins;
            m_initialized = Init(plugins);
            return m_initialized;
        }

        protected virtual bool Init(PluginDictionary plugins)
        {
            return true;
        }

        internal void AfterInitialization(PluginDictionary plugins)
        {
            OnAfterInitialization(plugins);
        }

        /// <summary>
        /// Called once every plug-in is initialized.
        /// </summary>
        protected virtual void OnAfterInitialization(PluginDictionary plugins)
        {
        }
    }

    /// <summary>
    /// A plug-in that offers commands: the client of the commands it registers with the command
    /// service.
    /// </summary>
    public abstract class CommandPlugin : PluginBase, Belravel.Atf.Applications.ICommandClient
    {
        /// <summary>
        /// Called when the plug-in's commands get a new target.
        /// </summary>
        public virtual void ActivateTarget(Pridaren.Dom.Editors.CommandContext target)
        {
        }

        /// <summary>
        /// The command tags of a context menu that offers nothing.
        /// </summary>
        protected static readonly IEnumerable<object> EmptyCommandList = new object[0];

        /// <summary>
        /// The application's command service, once the plug-in is initialized.
        /// </summary>
        protected Belravel.Atf.Applications.ICommandService CommandService
        {
            get { return Plugins == null ? null : Plugins.GetPlugin<Belravel.Atf.Applications.ICommandService>(); }
        }

        /// <summary>
        /// Registers commands of one group of a menu, with this plug-in as their client: given
        /// as tag, menu text and description in turn.
        /// </summary>
        protected void RegisterCommands(object menuTag, object groupTag, params object[] commands)
        {
            for (int i = 0; CommandService != null && i + 2 < commands.Length; i += 3)
            {
                Belravel.Atf.Applications.CommandServices.RegisterCommand(CommandService, commands[i], menuTag, groupTag, (string)commands[i + 1], (string)commands[i + 2], this);
            }
        }

        public virtual bool CanDoCommand(object commandTag)
        {
            return false;
        }

        public virtual void DoCommand(object commandTag)
        {
        }

        /// <summary>
        /// Sets the text or check mark the command shows now; the registered ones by default.
        /// </summary>
        public virtual void UpdateCommand(object commandTag, Belravel.Atf.Applications.CommandState state)
        {
        }

        /// <summary>
        /// The command tags of the context menu over the clicked object.
        /// </summary>
        public virtual IEnumerable<object> GetPopupCommandTags(object target, object clicked)
        {
            return new object[0];
        }
    }

    /// <summary>
    /// The plug-in that sets up the application's own document types and editors.
    /// </summary>
    public abstract class ApplicationPlugin : PluginBase
    {
    }
}

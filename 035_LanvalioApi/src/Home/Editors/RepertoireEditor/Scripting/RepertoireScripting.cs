/*
 * Registers script-visible types with the Python service and sets up the objects that repertoire
 * scripts use. Initialize loads the executing assembly and two scripting assemblies through
 * LoadAssemblyTypes, which imports each eligible type and records it by assembly in
 * RegisteredTypes; the help, test and documentation code later read that dictionary. Initialize
 * then exposes System.Drawing.Point, initialises the repertoire editor and publishes MenuManager
 * and Documentation objects under those names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using LanvalioApi.RepertoireEditor;
using System.ComponentModel.Composition;
using Belravel.Atf.Direct2D;
using System.Windows.Forms;
using System.ComponentModel.Composition.Hosting;
using Home.Editors.RepertoireEditor.Scripting.Interface;
using Home.Scripting.Documentation;
using System.Reflection;
using Home.Scripting;

namespace Home.Editors.RepertoireEditor.Scripting
{
    [Export(typeof(IInitializable))]
    [Export(typeof(RepertoireScripting))]
    [PartCreationPolicy(CreationPolicy.Any)]
    public class RepertoireScripting : IInitializable
    {
        /// <summary>
        /// Maps each loaded assembly to the eligible types imported from it; an assembly with no
        /// eligible types gets no entry. Replacing the dictionary through the setter does not
        /// update objects, such as Documentation, that were handed the previous one.
        /// </summary>
        public Dictionary<Assembly, List<Type>> RegisteredTypes
        {
            get { return m_registeredTypes; }
            set { m_registeredTypes = value; }
        }

        [ImportingConstructorAttribute]
        public RepertoireScripting(
                PythonService scriptingService,
                IContextRegistry contextRegistry,
                IDocumentRegistry documentRegistry,
                CommandService commandService,
                ScriptingCommandClientATF3 commandClient,
                RepertoireFileCommands fileCommands,
                MainForm mainForm)
        {
            m_contextRegistry = contextRegistry;
            m_documentRegistry = documentRegistry;
            m_scriptingService = scriptingService;
            m_commandService = commandService;
            m_commandClient = commandClient;
            m_fileCommands = fileCommands;
            m_mainForm = mainForm;
            m_registeredTypes = new Dictionary<Assembly, List<Type>>();
        }

        public void LoadAssemblyTypes(Assembly assembly)
        {
            m_scriptingService.LoadAssembly(assembly);

            foreach (Type type in assembly.GetTypes())
            {
                if (ScriptingUtils.IsTypeEligible(type))
                {
                    // A generic type's CLR name carries a backtick and its arity, so List`1 is
                    // imported as List; a non-generic name passes through unchanged.
                    string[] names = type.Name.Split(new char[] { '`' });

                    m_scriptingService.ImportType(type.Namespace, names[0]);

                    // The list for an assembly is created on its first eligible type. Loading the
                    // same assembly twice appends its types again and leaves duplicates.
                    if (!RegisteredTypes.ContainsKey(assembly))
                    {
                        RegisteredTypes[assembly] = new List<Type>();
                    }

                    RegisteredTypes[assembly].Add(type);
                }
            }
        }

        public void Initialize()
        {
            if (m_scriptingService != null)
            {
                LoadAssemblyTypes(Assembly.GetExecutingAssembly());
                // These assemblies are loaded by name, so they are resolved from the program's
                // folder whatever the process's current directory.
                LoadAssemblyTypes(Assembly.Load("Home.Core.Scripting"));
                LoadAssemblyTypes(Assembly.Load("Home.Data.Scripting"));

                //Load up stuff for Points etc.
                m_scriptingService.LoadAssembly(typeof(System.Drawing.Point).Assembly);
                m_scriptingService.ImportType("System.Drawing", "Point");
            }

            // Runs whether or not the scripting service was present, handing the editor the
            // registries, file commands and main form.
            LanvalioApi.RepertoireEditor.RepertoireEditor.Initialise(m_contextRegistry, m_documentRegistry, m_fileCommands, m_mainForm);

            LanvalioApi.RepertoireEditor.UserInterface.MenuManager manager = new LanvalioApi.RepertoireEditor.UserInterface.MenuManager(m_commandClient, m_commandService);
            m_scriptingService.SetObject("MenuManager", manager);

            // Documentation is built after all assemblies are loaded and reads the same
            // dictionary, so it covers every type registered above.
            Home.Scripting.Documentation.Documentation documentation = new Home.Scripting.Documentation.Documentation(m_registeredTypes);
            m_scriptingService.SetObject("Documentation", documentation);
        }

        private IContextRegistry m_contextRegistry;
        private IDocumentRegistry m_documentRegistry;
        private CommandService m_commandService;
        private ScriptingCommandClientATF3 m_commandClient;
        private RepertoireFileCommands m_fileCommands;
        private MainForm m_mainForm;
        private Dictionary<Assembly, List<Type>> m_registeredTypes;

        private PythonService m_scriptingService;
    }
}

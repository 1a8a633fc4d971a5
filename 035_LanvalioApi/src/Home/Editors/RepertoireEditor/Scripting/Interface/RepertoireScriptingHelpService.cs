/*
 * Connects the Python service's help command to a help provider built from the types that
 * RepertoireScripting registered for scripts.
 */
using IronPython.Runtime;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Dom;
using Belravel.Atf.Rendering;
using System.ComponentModel.Composition;
using Home.Scripting.ServiceHelper;

namespace Home.Editors.RepertoireEditor.Scripting.Interface
{
    [Export(typeof(IInitializable))]
    [PartCreationPolicy(CreationPolicy.Any)]
    public class RepertoireScriptingHelpService : IInitializable
    {
        [Import(AllowDefault = true)]
        PythonService m_scriptingService = null;
        RepertoireScripting m_scripting;

        private HelpServiceProvider m_helpServiceProvider;

        [ImportingConstructor]
        public RepertoireScriptingHelpService(
                PythonService scriptingService,
                RepertoireScripting scripting)
        {
            m_scriptingService = scriptingService;
            m_scripting = scripting;
        }

        public void Initialize()
        {
            // Help is wired only when both services were supplied; otherwise this class attaches
            // no handler. The provider gets the same RegisteredTypes dictionary that
            // RepertoireScripting.LoadAssemblyTypes fills, with the types grouped by assembly.
            if (m_scriptingService != null && m_scripting != null)
            {
                m_helpServiceProvider = new HelpServiceProvider(m_scripting.RegisteredTypes);
                m_scriptingService.OnHelpCommand += m_helpServiceProvider.HandleHelpCommand;
            }
        }
    }
}

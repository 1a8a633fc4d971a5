/*
 * Abstract base for output wrappers, which passes the editor module to BaseModule and adds
 * nothing.
 */
#region Namespaces

using Home.Editors.RepertoireEditor;
using Belravel.Atf.Dom;

#endregion

namespace LanvalioApi.RepertoireEditor.Outputs
{
    public abstract class BaseOutput : BaseModule
    {
        public BaseOutput(Module module)
            : base(module)
        {
        }
    }
}

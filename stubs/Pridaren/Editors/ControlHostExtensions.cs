// Stand-in for the outside Pridaren framework: the control host's registration by control group, which the older editors call. Written from this project's callers.
using System.Windows.Forms;

namespace Belravel.Atf.Applications
{
    public static class PridarenControlHostExtensions
    {
        /// <summary>
        /// Registers the control in the group, named after the control; the client is told when
        /// it is activated or closed.
        /// </summary>
        public static void RegisterControl(this IControlHostService service, Control control, StandardControlGroup group, object client)
        {
            string name = string.IsNullOrEmpty(control.Name) ? control.GetType().Name : control.Name;
            service.RegisterControl(control, new ControlInfo(name, name, group), client as IControlHostClient);
        }
    }
}

// Stand-in for the outside Pridaren framework: the editing context the document editors are, the document service's active document, and settings registered as a descriptor collection. Written from this project's callers.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Pridaren.Dom.Editors
{
    /// <summary>
    /// An editor whose controls are activated and deactivated by the control host.
    /// </summary>
    public interface CommandContext
    {
        void Activate(Control control);

        void Deactivate(Control control);
    }
}

namespace Pridaren.Editors.Services
{
    public interface IDocumentService
    {
        IDocument ActiveDocument { get; set; }
    }

    public static class SettingsServiceExtensions
    {
        public static void RegisterSettings(this ISettingsService service, Guid owner, PropertyDescriptorCollection settings)
        {
            PropertyDescriptor[] descriptors = new PropertyDescriptor[settings.Count];
            settings.CopyTo(descriptors, 0);
            service.RegisterSettings(owner, descriptors);
        }

        public static void RegisterUserSettings(this ISettingsService service, string name, PropertyDescriptorCollection settings)
        {
            PropertyDescriptor[] descriptors = new PropertyDescriptor[settings.Count];
            settings.CopyTo(descriptors, 0);
            service.RegisterUserSettings(name, descriptors);
        }
    }
}

// The program's own resources (no .resx shipped with the first commit): the main window icon, a blank placeholder.
using System.Drawing;
using System.Resources;

namespace Home.Editors.RepertoireEditor.Properties
{
    internal static class Resources
    {
        private static readonly ResourceManager s_resourceManager = new ResourceManager("Home.Editors.RepertoireEditor.Properties.Resources", typeof(Resources).Assembly);

        internal static Icon RepertoireIcon
        {
            get { return (Icon)s_resourceManager.GetObject("RepertoireIcon"); }
        }
    }
}

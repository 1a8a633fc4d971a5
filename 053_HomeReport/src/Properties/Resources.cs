/*
 * Returns the HR32x32 icon by name from the running assembly's HomeReport.Properties.Resources
 * resource set, through one shared ResourceManager.
 */
using System.Drawing;
using System.Reflection;
using System.Resources;

namespace HomeReport.Properties
{
    /// <summary>
    /// The resources of Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager ms_resourceManager = new ResourceManager("HomeReport.Properties.Resources", Assembly.GetExecutingAssembly());

        internal static Icon HR32x32
        {
            get { return (Icon)ms_resourceManager.GetObject("HR32x32"); }
        }
    }
}

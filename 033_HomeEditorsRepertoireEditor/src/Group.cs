using Belravel.Atf.Dom;

namespace Home.Editors.RepertoireEditor
{
    /// <summary>
    /// A group of modules on a canvas, one level between a module and its circuit. The circuit
    /// schema declares no group type, so no node adapts to it.
    /// </summary>
    public class Group : DomNodeAdapter
    {
    }
}

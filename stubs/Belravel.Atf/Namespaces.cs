// Stand-in for the outside Belravel.Atf framework: namespaces the callers import but take no type from
// (Rendering.Dom, Rendering.Controls, Direct2D, Input, NativeLibs, DragDrop, VersionControl,
// Controls.PropertyEditing.Controls). Each holds one internal marker so that the imports resolve.
namespace Belravel.Atf.Rendering.Dom
{
    internal static class NamespaceMarker
    {
    }
}

namespace Belravel.Atf.Rendering.Controls
{
    internal static class NamespaceMarker
    {
    }
}

namespace Belravel.Atf.Direct2D
{
    internal static class NamespaceMarker
    {
    }
}

namespace Belravel.Atf.Input
{
    internal static class NamespaceMarker
    {
    }
}

namespace Belravel.Atf.NativeLibs
{
    internal static class NamespaceMarker
    {
    }
}

namespace Belravel.Atf.DragDrop
{
    internal static class NamespaceMarker
    {
    }
}

namespace Belravel.Atf.VersionControl
{
    internal static class NamespaceMarker
    {
    }
}

namespace Belravel.Atf.Controls.PropertyEditing.Controls
{
    internal static class NamespaceMarker
    {
    }
}

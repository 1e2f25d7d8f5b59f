// Stand-in for Rg.Plugins.Popup (not served on NuGet): ContactView imports
// Rg.Plugins.Popup.Extensions but calls none of its extension methods. A referenced assembly
// exposes a namespace only if it holds a type, hence this empty marker.
namespace Rg.Plugins.Popup.Extensions
{
    internal static class NamespaceMarker
    {
    }
}

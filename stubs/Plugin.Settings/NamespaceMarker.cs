// Stand-in for Plugin.Settings (not served on NuGet): TrackViewModel imports the namespace but uses
// nothing in it. A referenced assembly exposes a namespace only if it holds a type, hence this
// empty marker.
namespace Plugin.Settings
{
    internal static class NamespaceMarker
    {
    }
}

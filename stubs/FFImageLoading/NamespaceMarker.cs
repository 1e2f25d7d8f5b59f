// Stand-in for FFImageLoading (not served on NuGet): OpenUrlService imports FFImageLoading.Helpers
// but uses nothing in it. A referenced assembly exposes a namespace only if it holds a type, hence
// this empty marker.
namespace FFImageLoading.Helpers
{
    internal static class NamespaceMarker
    {
    }
}

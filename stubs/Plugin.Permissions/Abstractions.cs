// Stand-in for Plugin.Permissions.Abstractions (not served on NuGet): the permission and status
// values the app checks.
namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Storage
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Granted
    }
}

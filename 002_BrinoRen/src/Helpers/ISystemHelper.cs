/*
 * A contract that returns a default font name and a temporary directory path.
 */
namespace BrinoRen.Helpers
{
    public interface ISystemHelper
    {
        string GetDefaultSystemFont();
        string GetTemporaryDirectory();
    }
}

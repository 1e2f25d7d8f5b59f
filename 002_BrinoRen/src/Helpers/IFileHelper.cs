/*
 * A contract that maps a file name to a local file path string.
 */
namespace BrinoRen.Helpers
{
    public interface IFileHelper
    {
        string GetLocalFilePath(string filename);
    }
}

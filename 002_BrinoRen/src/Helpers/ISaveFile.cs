/*
 * A contract that saves bytes under a file name asynchronously and opens a saved file.
 */
using System.Threading.Tasks;

namespace BrinoRen.Helpers
{
    public interface ISaveFile
    {
        Task SaveFiles(string filename, byte[] bytes);
        void OpenFile(string filePath, string filename);
    }
}

/*
 * A contract that exposes a version string and three awaited prompts, each taking a title, a
 * message and button labels as plain strings.
 */
using System.Threading.Tasks;

namespace BrinoRen.Helpers
{
    public interface IForceUpdate
    {
        string Version { get; }
        Task UpdateApp(string title, string message, string yes, string no);
        Task IsUpdating(string title, string message, string back);
        Task UpdateAppNotForce(string title, string message, string yes, string no);
    }
}

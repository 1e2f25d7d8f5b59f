/*
 * Fetches version information as one item, with no arguments.
 */
using System.Threading.Tasks;
using BrinoRen.Models.GetVersion;

namespace BrinoRen.Services.GetVersion
{
    public interface IGetVersionService
    {
        Task<GetVersionItem> GetVersionAsync();
    }
}

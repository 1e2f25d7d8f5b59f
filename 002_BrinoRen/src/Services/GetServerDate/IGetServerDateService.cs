/*
 * Fetches the server's date as one item, with no arguments.
 */
using System.Threading.Tasks;
using BrinoRen.Models.GetServerDate;

namespace BrinoRen.Services.GetServerDate
{
    public interface IGetServerDateService
    {
        Task<GetServerDateItem> GetServerDateAsync();
    }
}

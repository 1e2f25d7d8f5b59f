/*
 * Fetches the current online banking status in one asynchronous call with no arguments.
 */
using System.Threading.Tasks;
using BrinoRen.Models.OnlineBanking;

namespace BrinoRen.Services.GetOnlineBankingStatusService
{
    public interface IGetOnlineBankingStatusService
    {
        Task<OnlineBankingStatus> GetOnlineBankingStatusAsync();
    }
}

/*
 * Fetches the list of seat templates in one asynchronous call.
 */
using System.Threading.Tasks;
using BrinoRen.Models.GetSeatTemplate;

namespace BrinoRen.Services.GetSeatTemplate
{
    public interface IGetSeatTemplateService
    {
        Task<SeatTemplateList> GetSeatTemplateAsync();
    }
}

/*
 * Looks up a booked ticket by reference and name, or from history by reference and block ID.
 */
using System.Threading.Tasks;
using BrinoRen.Models.GetSearch;

namespace BrinoRen.Services.SearchTicket
{
    public interface ISearchTicket
    {
        Task<SearchItem> SearchTicketAsync(string refNo, string name, string type);
        Task<SearchItem> SearchTicketHistoryAsync(string refNo,string blockId, string type);
    }
}

/*
 * Lists trips between two places over a start and end date; the two-way form also takes a route
 * type.
 */
using System.Threading.Tasks;
using BrinoRen.Models.GetTripList;

namespace BrinoRen.Services.GetTripList
{
    public interface IGetTripListService
    {
        Task<TripList> GetTripListAsync(string startDate,string endDate, string frm, string to);
        Task<TripList> GetTwoWayTripListAsync(string startDate, string endDate, string routeType, string frm, string to);
    }
}

/*
 * Fetches a trip's details by trip ID; the two-way form also takes a route type.
 */
using System.Threading.Tasks;
using BrinoRen.Models.SearchTrip;

namespace BrinoRen.Services.SearchTrip
{
    public interface ISearchTripService
    {
        Task<SearchTripInfo> SearchTripAsync(string tripID);
        Task<SearchTripInfo> SearchTwoWayTripAsync(string tripID, string routeType);
    }
}

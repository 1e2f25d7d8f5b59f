/*
 * Fetches the vehicles to track for a departure date and for departure and arrival locations.
 */
using System.Threading.Tasks;
using BrinoRen.Models.GetTrackList;

namespace BrinoRen.Services.GetTrackList
{
    public interface IGetTrackListService
    {
        Task<TrackVehiclesList> GetTrackListAsync(string DepartureDate, string DepartureLocation, string ArrivalLocation);
    }
}

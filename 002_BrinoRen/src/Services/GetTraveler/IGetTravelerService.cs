/*
 * Looks up a traveler by name, HpNo and departure date, all passed as strings.
 */
using System.Threading.Tasks;
using BrinoRen.Models.GetTraveler;

namespace BrinoRen.Services.GetTraveler
{
    public interface IGetTravelerService
    {
        Task<Traveler> GetTravelerAsync(string TravelerName, string HpNo, string DepartureDate);
    }
}

/*
 * Fetches the source and destination locations; the locator binds a mock version when mocks are
 * on.
 */
using System;
using System.Threading.Tasks;

namespace BrinoRen.Services.GetLocationSourceDestination
{
    public interface IGetLocationSourceDestinationService
    {
        Task<Models.GetLocationSourceDestination.LocationSourceDestinationList> GetLocationSourceDestinationListAsync();
    }
}

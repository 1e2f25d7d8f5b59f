/*
 * Fetches the location list; the locator may bind a mock implementation.
 */
using System;
using System.Threading.Tasks;

namespace BrinoRen.Services.GetLocationList
{
    public interface IGetLocationListService
    {
        Task<Models.GetLocationList.LocationList> GetLocationListAsync();
    }
}

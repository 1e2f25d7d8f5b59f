/*
 * Fetches the GPS password information in one asynchronous call with no arguments.
 */
using System;
using System.Threading.Tasks;
using BrinoRen.Models.GetGPSPassword;

namespace BrinoRen.Services.GetGPSPassword
{
    public interface IGetGPSPasswordService
    {
        Task<GPSPasswordInfo> GetGPSPasswordAsync();
    }
}

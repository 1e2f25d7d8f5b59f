/*
 * Releases seats for a block and reference with a given status and source, and returns the API
 * status.
 */
using System;
using System.Threading.Tasks;
using BrinoRen.Models.Base;

namespace BrinoRen.Services.ReleaseAndCancelSeat
{
    public interface IReleaseAndCancelSeatService
    {
        Task<ApiStatus> ReleaseSeatAsync(string blockID, string refNo, string status, string source);
    }
}

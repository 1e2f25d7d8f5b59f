/*
 * Updates the seats of a block and reference, and returns the update result.
 */
using System.Threading.Tasks;
using BrinoRen.Models.UpdateSeat;

namespace BrinoRen.Services.UpdateSeat
{
    public interface IUpdateSeatService
    {
        Task<UpdateSeatItem> UpdateSeatAsync(string blockID, string refNo);
    }
}

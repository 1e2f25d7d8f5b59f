/*
 * Adds a confirmation reference to the members inherited from ApiStatus.
 */
using BrinoRen.Models.Base;

namespace BrinoRen.Models.UpdateSeat
{
    public class UpdateSeatItem : ApiStatus
    {
        public string ConfirmRefNo { get; set; }
    }
}

/*
 * A seat confirmation answer: the ApiStatus fields plus a reference number and a list of seat
 * details.
 */
using System.Collections.Generic;
using BrinoRen.Models.Base;

namespace BrinoRen.Models.ConfirmSeat
{
    public class ConfirmSeatInfo : ApiStatus
    {
        public string ConfirmRefNo { get; set; }
        public List<SeatDetail> SeatDetails { get; set; }
    }
}

/*
 * Groups a passenger's details with the seats chosen on each leg.
 */
using System.Collections.Generic;
using BrinoRen.Models.Passenger;

namespace BrinoRen.Models.PurchaseItem
{
    public class DepartReturnPassengerItem
    {
        public List<DepartReturnSeatItem> DepartReturnSeatItem { get; set; }

        public PassengerInfo PassengerInfo { get; set; }
    }
}

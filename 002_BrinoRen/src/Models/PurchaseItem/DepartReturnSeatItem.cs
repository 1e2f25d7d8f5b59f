/*
 * Ties a leg and trip ID to the trip details and the seats chosen for it.
 */
using System.Collections.Generic;

namespace BrinoRen.Models.PurchaseItem
{
    public class DepartReturnSeatItem
    {
        public DepartReturnItem DepartReturnItem { get; set; }

        public string TripID { get; set; }

        /// <summary>
        /// Two different TripInfo types meet here, one from GetTripList and one from SearchTrip, so
        /// both are named in full to keep them apart.
        /// </summary>
        public BrinoRen.Models.GetTripList.TripInfo SelectedTripInfo { get; set; }

        public BrinoRen.Models.SearchTrip.TripInfo SearchTripInfo { get; set; }

        public List<SeatSelected> SeatSelected { get; set; }
    }
}

/*
 * Ties a leg to its trip ID and the TripInfo chosen from a trip list.
 */
using BrinoRen.Models.GetTripList;

namespace BrinoRen.Models.PurchaseItem
{
    public class DepartReturnTripItem
    {
        public DepartReturnItem DepartReturnItem { get; set; }

        public string TripID { get; set; }

        public TripInfo SelectedTripInfo { get; set; }
    }
}

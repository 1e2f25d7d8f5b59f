/*
 * Search result for a booked package: a one-way or two-way flag, its reference and lock IDs, and
 * each leg's trip details.
 */
using BrinoRen.Models.Base;

namespace BrinoRen.Models.GetSearch
{
    public class SearchItem : ApiStatus
    {
        public bool IsTwoWay { get; set; }
        public string PackageRefNo { get; set; }
        public string LockID { get; set; }
        public SearchItemTripInfo DepartInfo { get; set; }
        public SearchItemTripInfo ReturnInfo { get; set; }
    }
}

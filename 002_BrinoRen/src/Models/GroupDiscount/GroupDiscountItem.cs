/*
 * Carries group-discount rules: passenger counts and whole-number percentages, each given
 * separately for one-way and two-way trips.
 */
using BrinoRen.Models.Base;

namespace BrinoRen.Models.GroupDiscount
{
    public class GroupDiscountItem : ApiStatus
    {
        public int OneWayCount { get; set; }

        public int TwoWayCount { get; set; }

        public int OneWayPercentage { get; set; }

        public int TwoWayPercentage { get; set; }
    }
}

/*
 * Holds the grand total and discount of a booking, with string forms for display. TotalFee is cut
 * to one decimal when it is set, and both string properties format to two decimals. As a result
 * the displayed total always ends in a zero in its second decimal place.
 */
using System;

namespace BrinoRen.Models.PurchaseItem
{
    public class DepartReturnGrandTotal
    {
        public decimal _totalFee;

        public decimal _discountFee;

        public int Discount { get; set; }
        /// <summary>
        /// Stored as given, unlike TotalFee, so DiscountFeeString rounds it to two places only for
        /// display.
        /// </summary>
        public decimal DiscountFee
        {
            set
            {
                _discountFee = value;
            }

            // Return decimal DiscountFee
            get
            {
                return _discountFee;
            }
        }

        public decimal TotalFee
        {
            // Set TotalFee
            set
            {
                // Floors to one decimal place: 12.37 is stored as 12.3 and shown as "12.30". Floor
                // always moves downward, so -12.37 becomes -12.4 rather than -12.3.
                _totalFee = Math.Floor(value * 10) / 10;
            }

            // Return decimal TotalFee
            get
            {
                return _totalFee;
            }
        }

        public string DiscountFeeString
        {
            // Return string DiscountFee
            get
            {
                return $"{_discountFee:0.00}";
            }
        }

        public string TotalFeeString
        {
            // Return string TotalFee
            get
            {
                return $"{_totalFee:0.00}";
            }
        }
    }
}

/*
 * Carries the result of confirming a departure-and-return booking: a success flag, reference
 * strings, seat, trip and passenger data, and a cost breakdown. DepartReturnConfirmItem only
 * stores these values. DepartReturnCostItem recomputes every total and discount on each read from
 * five stored inputs, so changing a count, unit cost or discount at once changes all derived and
 * formatted values.
 */
using System.Collections.Generic;
using BrinoRen.Models.GetTripList;
using BrinoRen.Models.Passenger;
using BrinoRen.Models.ConfirmSeat;

namespace BrinoRen.Models.PurchaseItem {
    public class DepartReturnConfirmItem {
        public bool IsSuccess { get; set; }
        public string BlockID { get; set; }
        public string ConfirmationRef { get; set; }
        public string Destination { get; set; }
        public DepartReturnCostItem DepartReturnCostItem { get; set; }
        public DepartReturnItem DepartReturnItem { get; set; }
        public DepartReturnGrandTotal DepartReturnGrandTotal { get; set; }
        public List<SeatDetail> SeatDetail { get; set; }
        public TripInfo TripInfo { get; set; }
        public PassengerInfo PassengerInfo { get; set; }
    }

    /// <summary>
    /// Discount is a whole-number percentage applied equally to the adult and child unit prices,
    /// and nothing is cached.
    /// </summary>
    public class DepartReturnCostItem {
        public int _adultCount;

        public int AdultCount {
            get { return _adultCount; }
            set { _adultCount = value; }
        }

        public int _childCount;

        public int ChildCount {
            get { return _childCount; }
            set { _childCount = value; }
        }

        public decimal _adultCost;

        public decimal AdultCost {
            get { return _adultCost; }
            set { _adultCost = value; }
        }

        public decimal _childCost;

        public decimal ChildCost {
            get { return _childCost; }
            set { _childCost = value; }
        }

        public int _discount;
        public int Discount {
            get { return _discount; }
            set { _discount = value; }
        }

        public decimal AdultTotalCost {
            // The unit price is reduced before it is multiplied by the headcount. With 2 adults at
            // 50.00 and Discount 10, 50 * 90 / 100 = 45, giving 90. The arithmetic is decimal
            // because the cost operand is decimal.
            get { return _adultCount * (_adultCost * (100 - _discount) / 100); }
        }

        public decimal ChildTotalCost {
            get { return _childCount * (_childCost * (100 - _discount) / 100); }
        }

        public decimal TotalCost {
            get { return AdultTotalCost + ChildTotalCost; }
        }

        public decimal AdultTotalDiscount {
            // Mirrors AdultTotalCost using the discount share instead of the remainder, so the two
            // sum to AdultCount times AdultCost. The example above gives 10.
            get { return _adultCount * (_adultCost * _discount / 100); }
        }

        public decimal ChildTotalDiscount {
            get { return _childCount * (_childCost * _discount / 100); }
        }

        public decimal TotalDiscount {
            get { return AdultTotalDiscount + ChildTotalDiscount; }
        }

        public string AdultCostString {
            // The "0.00" format always shows two decimals, rounding extra digits, and uses the
            // current culture's decimal separator.
            get { return AdultCost.ToString("0.00"); }
        }

        public string ChildCostString {
            get { return ChildCost.ToString("0.00"); }
        }

        public string AdultTotalCostString {
            get { return AdultTotalCost.ToString("0.00"); }
        }

        public string ChildTotalCostString {
            get { return ChildTotalCost.ToString("0.00"); }
        }

        public string TotalCostString {
            get { return TotalCost.ToString("0.00"); }
        }

        public string TotalDiscountString {
            get { return TotalDiscount.ToString("0.00"); }
        }
    }
}

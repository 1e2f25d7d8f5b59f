/*
 * Holds one trip from a trip list: its ID, seat template codes for each deck, seating and discount
 * flags, price and route. The route, time and price properties are thin wrappers over public
 * fields, so setting the field or the property stores the same value. Among these wrappers only
 * TicketPrice changes the value when it is read. Two read-only properties produce display text:
 * the departure date reformatted, and the price joined to its currency.
 */
using System;
using System.Globalization;

namespace BrinoRen.Models.GetTripList
{
    public class TripInfo
    {
        public string _departureTime;

        public string _arrivalTime;

        public string _departureDate;

        public string _departureDateFormatted;

        public string _locationFrom;

        public string _locationTo;

        public string _destination;

        /// <summary>
        /// The raw price exactly as set. Reading TicketPrice rounds it, but this field keeps every
        /// digit.
        /// </summary>
        public decimal _ticketPrice;

        public string TripID { get; set; }

        public string SeatTemplateCode1_UpperDeck { get; set; }

        public string SeatTemplateCode2_LowerDeck { get; set; }

        public string Currency { get; set; }

        public bool AllowGroupDiscount { get; set; }

        public bool AllowSeat { get; set; }

        public int SeatAvailable { get; set; }

        public int Deck { get; set; }

        public string DepartureDate
        {
            set
            {
                _departureDate = value;
            }
            get
            {
                return _departureDate;
            }
        }

        public string DepartureTime
        {
            set
            {
                _departureTime = value;
            }
            get
            {
                return _departureTime;
            }
        }

        public string LocationFrom
        {
            set
            {
                _locationFrom = value;
            }
            get
            {
                return _locationFrom;
            }
        }

        public string LocationTo
        {
            set
            {
                _locationTo = value;
            }
            get
            {
                return _locationTo;
            }
        }

        public decimal TicketPrice
        {
            set
            {
                _ticketPrice = value;
            }

            // return value rounded to 2 decimal places
            get
            {
                // Math.Round on a decimal uses banker's rounding, so 10.125 becomes 10.12 and
                // 10.135 becomes 10.14. A value with fewer digits, such as 25.5, keeps its own
                // scale and is not padded to 25.50.
                return Math.Round(_ticketPrice, 2);
            }
        }

        public string ArrivalTime
        {
            set
            {
                _arrivalTime = value;
            }
            get
            {
                return _arrivalTime;
            }
        }

        public string DepartureDateFormatted
        {
            get
            {
                // The server's yyyy-MM-dd is read in the invariant culture, whatever the device's;
                // a missing or unreadable date is shown as it came.
                return DateTime.TryParse(_departureDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture) : _departureDate;
            }
        }

        public string PriceWithCurrency
        {
            get
            {
                // Formats with the current culture, so the decimal separator can differ by device.
                // For example, Currency MYR with price 25.5 gives "MYR 25.5", not "MYR 25.50". A
                // null Currency leaves a leading space.
                return $"{Currency} {TicketPrice}";
            }
        }
    }
}

/*
 * Holds the availability of one deck's seats, with one SeatAvailableExpired property for each seat
 * position. Each position is named RC_ plus four digits, where the first two run 01 to 12 and the
 * last two run 01 to 04. That gives 48 properties, using the same suffixes SeatTemplate uses for
 * its RC_ strings. SeatDeck says which deck the row describes.
 */
namespace BrinoRen.Models.GetSeat
{
    public class SeatStatus
    {
        /// <summary>
        /// A plain int, so a row whose deck was never set reads as 0.
        /// </summary>
        public int SeatDeck { get; set; }

        /// <summary>
        /// Each position is a reference, so any seat left unset reads as null and must be checked
        /// before its Seat_Available or ExpireDateTime is read.
        /// </summary>
        public SeatAvailableExpired RC_0101 { get; set; }

        public SeatAvailableExpired RC_0102 { get; set; }

        public SeatAvailableExpired RC_0103 { get; set; }

        public SeatAvailableExpired RC_0104 { get; set; }

        public SeatAvailableExpired RC_0201 { get; set; }

        public SeatAvailableExpired RC_0202 { get; set; }

        public SeatAvailableExpired RC_0203 { get; set; }

        public SeatAvailableExpired RC_0204 { get; set; }

        public SeatAvailableExpired RC_0301 { get; set; }

        public SeatAvailableExpired RC_0302 { get; set; }

        public SeatAvailableExpired RC_0303 { get; set; }

        public SeatAvailableExpired RC_0304 { get; set; }

        public SeatAvailableExpired RC_0401 { get; set; }

        public SeatAvailableExpired RC_0402 { get; set; }

        public SeatAvailableExpired RC_0403 { get; set; }

        public SeatAvailableExpired RC_0404 { get; set; }

        public SeatAvailableExpired RC_0501 { get; set; }

        public SeatAvailableExpired RC_0502 { get; set; }

        public SeatAvailableExpired RC_0503 { get; set; }

        public SeatAvailableExpired RC_0504 { get; set; }

        public SeatAvailableExpired RC_0601 { get; set; }

        public SeatAvailableExpired RC_0602 { get; set; }

        public SeatAvailableExpired RC_0603 { get; set; }

        public SeatAvailableExpired RC_0604 { get; set; }

        public SeatAvailableExpired RC_0701 { get; set; }

        public SeatAvailableExpired RC_0702 { get; set; }

        public SeatAvailableExpired RC_0703 { get; set; }

        public SeatAvailableExpired RC_0704 { get; set; }

        public SeatAvailableExpired RC_0801 { get; set; }

        public SeatAvailableExpired RC_0802 { get; set; }

        public SeatAvailableExpired RC_0803 { get; set; }

        public SeatAvailableExpired RC_0804 { get; set; }

        public SeatAvailableExpired RC_0901 { get; set; }

        public SeatAvailableExpired RC_0902 { get; set; }

        public SeatAvailableExpired RC_0903 { get; set; }

        public SeatAvailableExpired RC_0904 { get; set; }

        public SeatAvailableExpired RC_1001 { get; set; }

        public SeatAvailableExpired RC_1002 { get; set; }

        public SeatAvailableExpired RC_1003 { get; set; }

        public SeatAvailableExpired RC_1004 { get; set; }

        public SeatAvailableExpired RC_1101 { get; set; }

        public SeatAvailableExpired RC_1102 { get; set; }

        public SeatAvailableExpired RC_1103 { get; set; }

        public SeatAvailableExpired RC_1104 { get; set; }

        public SeatAvailableExpired RC_1201 { get; set; }

        public SeatAvailableExpired RC_1202 { get; set; }

        public SeatAvailableExpired RC_1203 { get; set; }

        /// <summary>
        /// The last of the 48 positions. The suffixes here mirror the RC_ suffixes in SeatTemplate,
        /// so adding or removing a position means making the same change there to keep both grids
        /// the same.
        /// </summary>
        public SeatAvailableExpired RC_1204 { get; set; }
    }
}

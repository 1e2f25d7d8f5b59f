/*
 * Models a deck's seat layout as a fixed grid of 48 properties, one per seat position, each
 * holding a SeatAvailable value. Names end in a four-digit code: the first two digits count groups
 * from 01 to 12, and the last two count positions 01 to 04 within a group. The class has no logic,
 * and each property stays null until it is assigned. Code reaches a seat only by its property
 * name, so adding or removing a position means adding or removing a property.
 */
namespace BrinoRen.Models.SearchTrip
{
    public class UpperLowerDeck
    {
        /// <summary>
        /// This is the first group. Positions 01 to 04 follow in order, and every later group
        /// repeats the same shape.
        /// </summary>
        public SeatAvailable RC_0101 { get; set; }
        public SeatAvailable RC_0102 { get; set; }
        public SeatAvailable RC_0103 { get; set; }
        public SeatAvailable RC_0104 { get; set; }

        public SeatAvailable RC_0201 { get; set; }
        public SeatAvailable RC_0202 { get; set; }
        public SeatAvailable RC_0203 { get; set; }
        public SeatAvailable RC_0204 { get; set; }

        public SeatAvailable RC_0301 { get; set; }
        public SeatAvailable RC_0302 { get; set; }
        public SeatAvailable RC_0303 { get; set; }
        public SeatAvailable RC_0304 { get; set; }

        public SeatAvailable RC_0401 { get; set; }
        public SeatAvailable RC_0402 { get; set; }
        public SeatAvailable RC_0403 { get; set; }
        public SeatAvailable RC_0404 { get; set; }

        public SeatAvailable RC_0501 { get; set; }
        public SeatAvailable RC_0502 { get; set; }
        public SeatAvailable RC_0503 { get; set; }
        public SeatAvailable RC_0504 { get; set; }

        public SeatAvailable RC_0601 { get; set; }
        public SeatAvailable RC_0602 { get; set; }
        public SeatAvailable RC_0603 { get; set; }
        public SeatAvailable RC_0604 { get; set; }

        public SeatAvailable RC_0701 { get; set; }
        public SeatAvailable RC_0702 { get; set; }
        public SeatAvailable RC_0703 { get; set; }
        public SeatAvailable RC_0704 { get; set; }
        
        public SeatAvailable RC_0801 { get; set; }
        public SeatAvailable RC_0802 { get; set; }
        public SeatAvailable RC_0803 { get; set; }
        public SeatAvailable RC_0804 { get; set; }

        public SeatAvailable RC_0901 { get; set; }
        public SeatAvailable RC_0902 { get; set; }
        public SeatAvailable RC_0903 { get; set; }
        public SeatAvailable RC_0904 { get; set; }

        public SeatAvailable RC_1001 { get; set; }
        public SeatAvailable RC_1002 { get; set; }
        public SeatAvailable RC_1003 { get; set; }
        public SeatAvailable RC_1004 { get; set; }

        public SeatAvailable RC_1101 { get; set; }
        public SeatAvailable RC_1102 { get; set; }
        public SeatAvailable RC_1103 { get; set; }
        public SeatAvailable RC_1104 { get; set; }

        /// <summary>
        /// This is the last group. No property exists past 1204, so a layout with more groups or
        /// positions cannot be held here.
        /// </summary>
        public SeatAvailable RC_1201 { get; set; }
        public SeatAvailable RC_1202 { get; set; }
        public SeatAvailable RC_1203 { get; set; }
        public SeatAvailable RC_1204 { get; set; }
    }
}

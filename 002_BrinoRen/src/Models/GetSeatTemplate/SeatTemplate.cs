/*
 * Describes one seat layout: its code, name and capacity, then 48 positions. Each position is a
 * pair of an Active_ flag and an RC_ string that share a four-digit suffix, where the first two
 * digits run 01 to 12 and the last two run 01 to 04. These are the same suffixes SeatStatus uses.
 * The flag and the string of a position are separate properties, set independently, and nothing in
 * this class ties one to the other.
 */
namespace BrinoRen.Models.GetSeatTemplate
{
    public class SeatTemplate
    {
        public string SeatTemplateCode { get; set; }

        public string SeatTemplateName { get; set; }

        /// <summary>
        /// Capacity arrives as a string, so it must be parsed before any count or comparison. An
        /// unset value reads as null.
        /// </summary>
        public string SeatCapacity { get; set; }

        /// <summary>
        /// Active_ flags are plain bools, so a position missing from the incoming data reads as
        /// false, while its RC_ string reads as null.
        /// </summary>
        public bool Active_0101 { get; set; }

        /// <summary>
        /// Each RC_ string belongs to the Active_ flag just above it with the same suffix. Keep
        /// them together in pairs when adding or removing positions, so that the flag and the text
        /// of a slot stay side by side.
        /// </summary>
        public string RC_0101 { get; set; }

        public bool Active_0102 { get; set; }

        public string RC_0102 { get; set; }

        public bool Active_0103 { get; set; }

        public string RC_0103 { get; set; }

        public bool Active_0104 { get; set; }

        public string RC_0104 { get; set; }

        public bool Active_0201 { get; set; }

        public string RC_0201 { get; set; }

        public bool Active_0202 { get; set; }

        public string RC_0202 { get; set; }

        public bool Active_0203 { get; set; }

        public string RC_0203 { get; set; }

        public bool Active_0204 { get; set; }

        public string RC_0204 { get; set; }

        public bool Active_0301 { get; set; }

        public string RC_0301 { get; set; }

        public bool Active_0302 { get; set; }

        public string RC_0302 { get; set; }

        public bool Active_0303 { get; set; }

        public string RC_0303 { get; set; }

        public bool Active_0304 { get; set; }

        public string RC_0304 { get; set; }

        public bool Active_0401 { get; set; }

        public string RC_0401 { get; set; }

        public bool Active_0402 { get; set; }

        public string RC_0402 { get; set; }

        public bool Active_0403 { get; set; }

        public string RC_0403 { get; set; }

        public bool Active_0404 { get; set; }

        public string RC_0404 { get; set; }

        public bool Active_0501 { get; set; }

        public string RC_0501 { get; set; }

        public bool Active_0502 { get; set; }

        public string RC_0502 { get; set; }

        public bool Active_0503 { get; set; }

        public string RC_0503 { get; set; }

        public bool Active_0504 { get; set; }

        public string RC_0504 { get; set; }

        public bool Active_0601 { get; set; }

        public string RC_0601 { get; set; }

        public bool Active_0602 { get; set; }

        public string RC_0602 { get; set; }

        public bool Active_0603 { get; set; }

        public string RC_0603 { get; set; }

        public bool Active_0604 { get; set; }

        public string RC_0604 { get; set; }

        public bool Active_0701 { get; set; }

        public string RC_0701 { get; set; }

        public bool Active_0702 { get; set; }

        public string RC_0702 { get; set; }

        public bool Active_0703 { get; set; }

        public string RC_0703 { get; set; }

        public bool Active_0704 { get; set; }

        public string RC_0704 { get; set; }

        public bool Active_0801 { get; set; }

        public string RC_0801 { get; set; }

        public bool Active_0802 { get; set; }

        public string RC_0802 { get; set; }

        public bool Active_0803 { get; set; }

        public string RC_0803 { get; set; }

        public bool Active_0804 { get; set; }

        public string RC_0804 { get; set; }

        public bool Active_0901 { get; set; }

        public string RC_0901 { get; set; }

        public bool Active_0902 { get; set; }

        public string RC_0902 { get; set; }

        public bool Active_0903 { get; set; }

        public string RC_0903 { get; set; }

        public bool Active_0904 { get; set; }

        public string RC_0904 { get; set; }

        public bool Active_1001 { get; set; }

        public string RC_1001 { get; set; }

        public bool Active_1002 { get; set; }

        public string RC_1002 { get; set; }

        public bool Active_1003 { get; set; }

        public string RC_1003 { get; set; }

        public bool Active_1004 { get; set; }

        public string RC_1004 { get; set; }

        public bool Active_1101 { get; set; }

        public string RC_1101 { get; set; }

        public bool Active_1102 { get; set; }

        public string RC_1102 { get; set; }

        public bool Active_1103 { get; set; }

        public string RC_1103 { get; set; }

        public bool Active_1104 { get; set; }

        public string RC_1104 { get; set; }

        public bool Active_1201 { get; set; }

        public string RC_1201 { get; set; }

        public bool Active_1202 { get; set; }

        public string RC_1202 { get; set; }

        public bool Active_1203 { get; set; }

        public string RC_1203 { get; set; }

        public bool Active_1204 { get; set; }

        /// <summary>
        /// The last of the 48 pairs. This set of suffixes must stay the same as the RC_ properties
        /// of SeatStatus, or code that matches a seat's status to its template slot by suffix would
        /// find a position on one side with no partner on the other.
        /// </summary>
        public string RC_1204 { get; set; }
    }
}

/*
 * Stores one purchased ticket as a SQLite row, with its date, time and purchase date kept as plain
 * strings.
 */
using SQLite;
using System;

namespace BrinoRen.Models.TicketItem
{
    public class TicketItem
    {
        /// <summary>
        /// As the primary key, each booking number must be unique within the table.
        /// </summary>
        [PrimaryKey]
        public string BookingNo { get; set; }
        public string ConfirmationNo { get; set; }
        public string LockID { get; set; }
        public string Destination { get; set; }
        public string Date { get; set; }
        public string DateFormatted
        {
            get
            {
                // Throws if Date is null or not in dd-MMM-yyyy form; the parsed value is then
                // rendered with the current culture's format, time included.
                return DateTime.ParseExact(Date, "dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString();
            }
        }
        public string Time { get; set; }
        public string SeatNo { get; set; }
        public decimal TicketPrice { get; set; }
        public string TransactionNo { get; set; }
        public decimal TotalPrice { get; set; }
        public string PurchaseDate { get; set; }

    }
}

/*
 * Describes one infant: its label, its date of birth as a DateTime, and the seat chosen for it.
 */
using System;
using BrinoRen.Models.PurchaseItem;

namespace BrinoRen.Models.InfantItem
{
    public class Infant
    {
        public string InfantLabel { get; set; }

        public DateTime InfantDob { get; set; }

        public SeatSelected InfantSeat { get; set; }
    }
}

/*
 * Describes one leg of a search: departure and return locations, passenger counts, infants and
 * departure date. Destination and InfantCount are worked out from the stored objects on each read.
 * Both therefore depend on Depart, Return and InfantDobList having been set first. The backing
 * fields are public, so they can also be set directly without going through the properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BrinoRen.Models.GetLocationList;
using BrinoRen.Models.InfantItem;

namespace BrinoRen.Models.PurchaseItem
{
    public class DepartReturnItem
    {
        public Location _depart;

        public Location _return;

        public string _destination;

        public List<Infant> _infantDobList;

        public int _infantCount;

        public string _departureDate;

        public string _departureDateFormatted;

        public Location Depart
        {
            set
            {
                _depart = value;
            }

            get
            {
                return _depart;
            }
        }

        public Location Return
        {
            set
            {
                _return = value;
            }

            get
            {
                return _return;
            }
        }

        public int AdultCount { get; set; }

        public int ChildCount { get; set; }

        public int TotalCount
        {
            get
            {
                // Adds adults and children only. Infants are counted separately through
                // InfantCount.
                return AdultCount + ChildCount;
            }
        }

        public string Destination
        {
            get
            {
                // Throws NullReferenceException if Depart or Return is still null. For locations
                // named A and B it yields "A To B".
                return _depart.LocationName + " To " + _return.LocationName;
            }
        }

        public List<Infant> InfantDobList
        {
            set
            {
                _infantDobList = value;
            }

            get
            {
                return _infantDobList;
            }
        }

        public int InfantCount
        {
            get
            {
                // Counts the list on each read, so it always matches InfantDobList, but it throws
                // if that list was never set.
                return _infantDobList.Count;
            }
        }

        public DateTime DepartDate { get; set; }

        public string DepartureDateFormatted
        {
            get
            {
                // The invariant culture keeps the month abbreviation the same on every device. An
                // unset DepartDate formats DateTime.MinValue.
                return DepartDate.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
            }
        }
    }
}

/*
 * Holds a tracking query's departure date string and its depart and return locations.
 */
using BrinoRen.Models.GetLocationList;

namespace BrinoRen.Models.TrackByTrip
{
    public class TrackByTripInfo
    {
        public string DepartDate { get; set; }
        /// <summary>
        /// The public backing field lets callers bypass Depart; the property adds no checks either
        /// way.
        /// </summary>
        public Location _depart;
        public Location Depart
        {
            get
            {
                return _depart;
            }
            set
            {
                _depart = value;
            }
        }
        public Location _return;
        public Location Return
        {
            get
            {
                return _return;
            }
            set
            {
                _return = value;
            }
        }
    }
}

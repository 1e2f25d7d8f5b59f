/*
 * A server answer that adds a GPS password string to the status fields.
 */
using BrinoRen.Models.Base;

namespace BrinoRen.Models.GetGPSPassword
{
    public class GPSPasswordInfo : ApiStatus
    {
        public string GPSPassword { get; set; }
    }
}

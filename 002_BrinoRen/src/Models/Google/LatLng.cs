/*
 * Holds a latitude and longitude pair as doubles.
 */
namespace BrinoRen.Models.Google
{
    public class LatLng
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}

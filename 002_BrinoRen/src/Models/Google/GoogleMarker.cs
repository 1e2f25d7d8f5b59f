/*
 * Describes a map marker: its position, title and snippet, plus public alpha and anchor fields
 * preset to 1.0 and 0.5.
 */
namespace BrinoRen.Models.Google
{
    public class GoogleMarker
    {
        public decimal _alpha = (decimal)1.0;

        public decimal _anchor = (decimal)0.5;

        public LatLng Position { get; set; }

        public string Title { get; set; }

        public string Snippet { get; set; }
    }
}

// Stand-in for Xamarin.Forms.Maps (not served on NuGet): the map view the contact page shows with
// the company's pin. Headless, nothing is drawn; the map keeps its pins.
using System.Collections.Generic;

namespace Xamarin.Forms.Maps
{
    public class Map : View
    {
        public IList<Pin> Pins { get; } = new List<Pin>();
    }

    public class Pin
    {
        public string Label { get; set; }
        public string Address { get; set; }
        public PinType Type { get; set; }
    }

    public enum PinType
    {
        Generic,
        Place
    }
}

/*
 * One route, given as the codes and names of its source and destination locations.
 */
namespace BrinoRen.Models.GetLocationSourceDestination
{
    public class LocationSourceDestination
    {
        public string SourceCode { get; set; }
        public string SourceName { get; set; }
        public string DestinationCode { get; set; }
        public string DestinationName { get; set; }
    }
}

/*
 * One location as a pair of code and display name.
 */
namespace BrinoRen.Models.GetLocationList
{
    public class Location
    {
        public string LocationCode { get; set; }
        public string LocationName { get; set; }
    }
}

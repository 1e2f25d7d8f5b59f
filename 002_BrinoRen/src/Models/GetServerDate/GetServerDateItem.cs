/*
 * Carries the server's current date as a string alongside the API status.
 */
using BrinoRen.Models.Base;

namespace BrinoRen.Models.GetServerDate
{
    public class GetServerDateItem : ApiStatus
    {
        public string TodayDate { get; set; }
    }
}

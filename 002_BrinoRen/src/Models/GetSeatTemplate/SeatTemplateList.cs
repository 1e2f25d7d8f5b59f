/*
 * Carries the list of seat templates along with the API status.
 */
using System.Collections.Generic;
using BrinoRen.Models.Base;

namespace BrinoRen.Models.GetSeatTemplate
{
    public class SeatTemplateList : ApiStatus
    {
        public List<SeatTemplate> SeatTemplates { get; set; }
    }
}

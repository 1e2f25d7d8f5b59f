/*
 * Carries an online banking value as a string together with the API status.
 */
using BrinoRen.Models.Base;

namespace BrinoRen.Models.OnlineBanking
{
    public class OnlineBankingStatus : ApiStatus
    {
        public string OnlineBanking { get; set; }
    }
}

using System;
using Xamarin.Forms;

namespace BrinoRen.Services.Hash
{
    /// <summary>
    /// Builds the plain text that services MD5-hash into the hashcode query value.
    /// </summary>
    public class GenerateHashService : IGenerateHashService
    {
        /// <summary>
        /// Generate Hush Value for Get Request Signature
        /// </summary>
        /// <param name="blockID">Only require when needed to generate hash after block seat </param>
        /// <param name="tripID">Only require when needed to generate hash after get trip end ponint</param>
        /// <returns>string hash</returns>
        public string GenerateHash(string blockID, string tripID)
        {
            //format client id + secret key + block id + current date (YYYYMMDD)
            if (blockID != "")
            {
                // A non-empty block id takes precedence over any trip id. A null id also lands
                // here, and concatenation treats null as empty.
                return GlobalSetting.Instance.ClientId + GlobalSetting.Instance.ClientSecret + blockID + TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.Now, "Asia/Kuala_Lumpur").ToString("yyyyMMdd");
            }
            else if (tripID != "")
            {
                return GlobalSetting.Instance.ClientId + GlobalSetting.Instance.ClientSecret + tripID + TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.Now, "Asia/Kuala_Lumpur").ToString("yyyyMMdd");
            }
            else
            {
                // The day is taken in Kuala Lumpur time, whatever the device's own zone, as eight
                // yyyyMMdd digits. The zone id must resolve on the device, otherwise the
                // conversion throws.
                return GlobalSetting.Instance.ClientId + GlobalSetting.Instance.ClientSecret + TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.Now, "Asia/Kuala_Lumpur").ToString("yyyyMMdd");
            }
        }
    }
}

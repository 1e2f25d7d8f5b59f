/*
 * Retrieves a traveler record that matches a name, a phone number and a departure date. The
 * request is signed like the other lookup services, with the MD5 digest of the client id, client
 * secret and Kuala Lumpur date. The search values are appended to GetTravelerEndPoint, and
 * RequestProvider.GetAsync maps the JSON onto Traveler, or an empty one on failure.
 */
using System;
using System.Threading.Tasks;
using BrinoRen.Models.GetTraveler;
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.Hash;
using BrinoRen.Services.RequestProvider;
using UriBuilder = System.UriBuilder;

namespace BrinoRen.Services.GetTraveler
{
    public class GetTravelerService : IGetTravelerService
    {
        #region Fields
        private readonly IRequestProvider _requestProvider;
        private readonly IMd5Encrypt _md5Encrypt;
        private readonly IGenerateHashService _generateHashService;
        private string _hash;
        private string _hashed;
        #endregion

        #region Constructor
        public GetTravelerService(IRequestProvider requestProvider, IMd5Encrypt md5Encrypt, IGenerateHashService generateHashService)
        {
            _requestProvider = requestProvider;
            _md5Encrypt = md5Encrypt;
            _generateHashService = generateHashService;
        }
        #endregion

        public async Task<Traveler> GetTravelerAsync(string TravelerName, string HpNo, string DepartureDate)
        {

                _hash = _generateHashService.GenerateHash(string.Empty, string.Empty);

                _hashed = await _md5Encrypt.HashMD5(_hash);

                var uri = new UriBuilder(GlobalSetting.Instance.GetTravelerEndPoint);

                var modifiedUri = uri.ToString();

                // TravelerName and HpNo pass through Uri.EscapeDataString, so "a b" is sent as
                // a%20b. A null in either throws ArgumentNullException before any request is made.
                // DepartureDate is appended verbatim.
                modifiedUri += "?operatorcode=" + GlobalSetting.Instance.ClientId + "&hashcode=" + _hashed + "&TravelerName=" + Uri.EscapeDataString(TravelerName) + "&HpNo=" + Uri.EscapeDataString(HpNo) + "&DepartureDate=" + DepartureDate;

                var result = await _requestProvider.GetAsync<Traveler>(modifiedUri);

                return result != null ? result : new Traveler();
        }

    }
}

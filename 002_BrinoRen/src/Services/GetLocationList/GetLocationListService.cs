/*
 * Fetches the list of locations from the configured endpoint, sending the ClientId and a hash code
 * in the query.
 */
using Com.OneSignal;
using System;
using System.Threading.Tasks;
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.Hash;
using BrinoRen.Services.RequestProvider;

namespace BrinoRen.Services.GetLocationList
{
    public class GetLocationListService : IGetLocationListService
    {
        private readonly IRequestProvider _requestProvider;
        private readonly IMd5Encrypt _md5Encrypt;
        private readonly IGenerateHashService _generateHashService;
        private string _hash, _hashed;

        public GetLocationListService(IRequestProvider requestProvider, IMd5Encrypt md5Encrypt, IGenerateHashService generateHashService)
        {
            _requestProvider = requestProvider;
            _md5Encrypt = md5Encrypt;
            _generateHashService = generateHashService;
        }
        /// <summary>
        /// The hashcode is the IMd5Encrypt result of IGenerateHashService with two empty inputs.
        /// Each call overwrites _hash and _hashed before the request is sent.
        /// </summary>
        public async Task<Models.GetLocationList.LocationList> GetLocationListAsync()
        {
            _hash = _generateHashService.GenerateHash("", "");
            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uriBuilder = new UriBuilder(GlobalSetting.Instance.GetLocationListEndPoint);
            var endPoint = $"{uriBuilder.ToString()}?operatorcode={GlobalSetting.Instance.ClientId}&hashcode={_hashed}";

            var result = await _requestProvider.GetAsync<Models.GetLocationList.LocationList>(endPoint, "");

            // A null response becomes a new LocationList from its parameterless constructor, so
            // callers always get an object. Exceptions from the request are not caught here.
            if (result != null)
                return result;
            else
                return new Models.GetLocationList.LocationList();
        }
    }
}

/*
 * Fetches the route pairs of source and destination locations from the configured endpoint, using
 * a signed query.
 */
using Com.OneSignal;
using System;
using System.Threading.Tasks;
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.Hash;
using BrinoRen.Services.RequestProvider;

namespace BrinoRen.Services.GetLocationSourceDestination
{
    public class GetLocationSourceDestinationService : IGetLocationSourceDestinationService
    {
        private readonly IRequestProvider _requestProvider;
        private readonly IMd5Encrypt _md5Encrypt;
        private readonly IGenerateHashService _generateHashService;
        private string _hash, _hashed;

        public GetLocationSourceDestinationService(IRequestProvider requestProvider, IMd5Encrypt md5Encrypt, IGenerateHashService generateHashService)
        {
            _requestProvider = requestProvider;
            _md5Encrypt = md5Encrypt;
            _generateHashService = generateHashService;
        }
        /// <summary>
        /// The query carries only operatorcode, taken from ClientId, and hashcode. The hashcode is
        /// the IMd5Encrypt result for a hash that IGenerateHashService builds from two empty
        /// inputs.
        /// </summary>
        public async Task<Models.GetLocationSourceDestination.LocationSourceDestinationList> GetLocationSourceDestinationListAsync()
        {
            _hash = _generateHashService.GenerateHash("", "");
            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uriBuilder = new UriBuilder(GlobalSetting.Instance.GetLocationSourceDestinationEndPoint);
            var endPoint = $"{uriBuilder.ToString()}?operatorcode={GlobalSetting.Instance.ClientId}&hashcode={_hashed}";

            // If GetAsync returns null, a new LocationSourceDestinationList from its parameterless
            // constructor is returned instead, so this method never returns null. Exceptions from
            // the request are not caught.
            var result = await _requestProvider.GetAsync<Models.GetLocationSourceDestination.LocationSourceDestinationList>(endPoint, "");

            if (result != null)
                return result;
            else
                return new Models.GetLocationSourceDestination.LocationSourceDestinationList();
        }
    }
}

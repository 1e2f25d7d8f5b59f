/*
 * Fetches the details of one trip, for one-way or return journeys, from SearchTripEndPoint. Both
 * methods key GenerateHash on the trip id and run HashMD5 on the result. They append the operator
 * code and digest, then add the trip id and route type. The reply is deserialized into
 * SearchTripInfo, or an empty one when the request fails.
 */
using System.Threading.Tasks;
using BrinoRen.Models.SearchTrip;
using UriBuilder = System.UriBuilder;
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.Hash;
using BrinoRen.Services.RequestProvider;

namespace BrinoRen.Services.SearchTrip
{
    public class SearchTripService : ISearchTripService
    {
        #region Fields
        private readonly IRequestProvider _requestProvider;
        private readonly IMd5Encrypt _md5Encrypt;
        private readonly IGenerateHashService _generateHashService;
        private string _hash;
        private string _hashed;
        #endregion

        #region Constructor
        public SearchTripService(IRequestProvider requestProvider, IMd5Encrypt md5Encrypt, IGenerateHashService generateHash)
        {
            _requestProvider = requestProvider;
            _md5Encrypt = md5Encrypt;
            _generateHashService = generateHash;
        }
        #endregion


        #region Search Trip Details
        public async Task<SearchTripInfo> SearchTripAsync(string tripID)
        {
            // The trip id is the second argument, so the signing string is client id + client
            // secret + tripID + the yyyyMMdd date. An empty tripID falls back to the base string
            // without it.
            _hash = _generateHashService.GenerateHash(string.Empty, tripID);

            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uri = new UriBuilder(GlobalSetting.Instance.SearchTripEndPoint);

            var modifiedUri = uri.ToString();

            modifiedUri += "?operatorcode=" + GlobalSetting.Instance.ClientId + "&hashcode=" + _hashed;

            // One-way searches send the literal text null as RouteTypeDR.
            modifiedUri += "&tripid=" + tripID + "&RouteTypeDR=null";

            var result = await _requestProvider.GetAsync<SearchTripInfo>(modifiedUri);

	        return result != null ? result : new SearchTripInfo();
        }
        #endregion

        /// <summary>
        /// Search trip id for two trip 
        /// </summary>
        /// <param name="tripID">trip id</param>
        /// <param name="routeType">route type of the return trip</param>
        /// <returns></returns>
        public async Task<SearchTripInfo> SearchTwoWayTripAsync(string tripID, string routeType)
        {
            _hash = _generateHashService.GenerateHash(string.Empty, tripID);

            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uri = new System.UriBuilder(GlobalSetting.Instance.SearchTripEndPoint);

            var modifiedUri = uri.ToString();

            modifiedUri += "?operatorcode=" + GlobalSetting.Instance.ClientId + "&hashcode=" + _hashed;

            // routeType replaces the literal null, and both values go in unescaped, so they must
            // already be URL-safe.
            modifiedUri += "&tripid=" + tripID + "&routetypeDR=" + routeType;

            var result = await _requestProvider.GetAsync<SearchTripInfo>(modifiedUri);

            return result != null ? result : new SearchTripInfo();
        }
    }
}

using System.Threading.Tasks;
using BrinoRen.Models.GetTripList;
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.Hash;
using BrinoRen.Services.RequestProvider;
using UriBuilder = System.UriBuilder;

namespace BrinoRen.Services.GetTripList
{
    /// <summary>
    /// Fetches trips for a date range and route, either one-way or with a return leg.
    /// </summary>
    public class GetTripListService : IGetTripListService
    {
         #region Fields
        private readonly IRequestProvider _requestProvider;
        private readonly IMd5Encrypt _md5Encrypt;
        private readonly IGenerateHashService _generateHashService;
        private string _hash;
        private string _hashed;
        #endregion

        #region Constructor
        public GetTripListService(IRequestProvider requestProvider, IMd5Encrypt md5Encrypt, IGenerateHashService generateHash)
        {
            _requestProvider = requestProvider;
            _md5Encrypt = md5Encrypt;
            _generateHashService = generateHash;
        }
        #endregion


        #region Get Trip List
        /// <summary>
        /// Get trip list from date range that user had fill in
        /// </summary>
        /// <param name="startDate">startdate which default is tomorrow date  </param>
        /// <param name="endDate">enddate which default is 30 days from req start date</param>
        /// <returns></returns>
        public async Task<TripList> GetTripListAsync(string startDate,string endDate, string frm, string to)
        {
             // The hash is the daily form with no trip id, so it is not tied to any particular
             // trip.
             _hash = _generateHashService.GenerateHash(string.Empty, string.Empty);

            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uri = new UriBuilder(GlobalSetting.Instance.GetTripListEndPoint);

            var modifiedUri = uri.ToString();

            modifiedUri += "?operatorcode=" + GlobalSetting.Instance.ClientId + "&hashcode=" + _hashed;

            // "null" is sent as literal text for RouteTypeDR to request one-way trips. Dates and
            // locations are appended unescaped.
            modifiedUri += "&startdate=" + startDate + "&enddate=" + endDate + "&RouteTypeDR=null"+ "&LocationFrom=" + frm + "&LocationTo=" + to;

            var result = await _requestProvider.GetAsync<TripList>(modifiedUri);

            // A null result from GetAsync is replaced by an empty trip list.
            return result != null ? result : new TripList();
        }



        /// <summary>
        /// Get trip list from date range that user had fill in for 2 Way Trip
        /// </summary>
        /// <param name="startDate">startdate which default is tomorrow date  </param>
        /// <param name="endDate">enddate which default is 30 days from req start date</param>
        /// <param name="routeType">If two way trip, this is indicated id for return trip</param>
        /// <returns></returns>
        public async Task<TripList> GetTwoWayTripListAsync(string startDate, string endDate, string routeType, string frm, string to)
        {
            // The return-leg listing uses the same daily hash. The route type does not enter the
            // signature.
            _hash = _generateHashService.GenerateHash(string.Empty, string.Empty);

            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uri = new UriBuilder(GlobalSetting.Instance.GetTripListEndPoint);

            var modifiedUri = uri.ToString();

            modifiedUri += "?operatorcode=" + GlobalSetting.Instance.ClientId + "&hashcode=" + _hashed;

            // routeType is sent in place of the literal "null", which selects the return leg.
            modifiedUri += "&startdate=" + startDate + "&enddate=" + endDate + "&routeTypeDR=" + routeType + "&LocationFrom=" + frm + "&LocationTo=" + to;

            var result = await _requestProvider.GetAsync<TripList>(modifiedUri);

            // A null result from GetAsync is replaced by an empty trip list.
            return result != null ? result : new TripList();
        }

        #endregion

    }
}

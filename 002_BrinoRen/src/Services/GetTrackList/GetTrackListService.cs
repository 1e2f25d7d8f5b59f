/*
 * Looks up tracked vehicles for a departure date and route. The request is signed with the MD5
 * digest of GenerateHash's base string. The operator code, the hash and the three search values
 * are appended to GetTrackByTripEndPoint, and the reply is deserialized into TrackVehiclesList.
 */
using System.Threading.Tasks;
using BrinoRen.Models.GetTrackList;
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.Hash;
using BrinoRen.Services.RequestProvider;
using UriBuilder = System.UriBuilder;

namespace BrinoRen.Services.GetTrackList
{
    public class GetTrackListService : IGetTrackListService
    {
        #region Fields
        private readonly IRequestProvider _requestProvider;
        private readonly IMd5Encrypt _md5Encrypt;
        private readonly IGenerateHashService _generateHashService;
        private string _hash;
        private string _hashed;
        #endregion

        #region Constructor
        public GetTrackListService(IRequestProvider requestProvider, IMd5Encrypt md5Encrypt, IGenerateHashService generateHashService)
        {
            _requestProvider = requestProvider;
            _md5Encrypt = md5Encrypt;
            _generateHashService = generateHashService;
        }
        #endregion
        public async Task<TrackVehiclesList> GetTrackListAsync(string DepartureDate, string DepartureLocation, string ArrivalLocation)
        {

            _hash = _generateHashService.GenerateHash(string.Empty, string.Empty);

            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uri = new UriBuilder(GlobalSetting.Instance.GetTrackByTripEndPoint);

            var modifiedUri = uri.ToString();

            // DepartureDate and both locations go in unescaped and in exactly the format the
            // caller supplies, so they must already be URL-safe.
            modifiedUri += "?operatorcode=" + GlobalSetting.Instance.ClientId + "&hashcode=" + _hashed + "&DepartureDate=" + DepartureDate +"&DepartureLocation=" + DepartureLocation + "&ArrivalLocation=" + ArrivalLocation;

            var result = await _requestProvider.GetAsync<TrackVehiclesList>(modifiedUri);

            // An empty TrackVehiclesList stands in for a failed or null reply.
            return result != null ? result : new TrackVehiclesList();
        }
    }
}

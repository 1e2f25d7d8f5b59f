/*
 * Requests seat availability for a trip, one-way or two-way, and maps the reply onto GetSeatAllow
 * or GetSeatNotAllow. Every method follows the same path. It hashes the client credentials with
 * the trip id and the current date, runs HashMD5 on that string, and appends the operator code and
 * digest to GetSeatEndPoint. It then adds the trip and passenger parameters and calls
 * RequestProvider.GetAsync. The Allow and NotAllow variants send identical URLs and differ only in
 * the type the JSON is deserialized into. Each call overwrites _hash and _hashed.
 */
using System.Threading.Tasks;
using BrinoRen.Models.GetSeat;
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.Hash;
using BrinoRen.Services.RequestProvider;
using UriBuilder = System.UriBuilder;

namespace BrinoRen.Services.GetSeat
{
    public class GetSeatService : IGetSeatService
    {
        #region Fields
        private readonly IRequestProvider _requestProvider;
        private readonly IMd5Encrypt _md5Encrypt;
        private readonly IGenerateHashService _generateHashService;
        private string _hash;
        private string _hashed;
        #endregion

        #region Constructor
        public GetSeatService(IRequestProvider requestProvider, IMd5Encrypt md5Encrypt, IGenerateHashService generateHash)
        {
            _requestProvider = requestProvider;
            _md5Encrypt = md5Encrypt;
            _generateHashService = generateHash;
        }
        #endregion


        #region GetSeat - Allow
        public async Task<GetSeatAllow> GetSeatAllowAsync(string tripID, int adultQty, int seatQty, string seatIdDeck, bool earlyBird)
        {
            // Passing tripID as the second argument makes GenerateHash append it to the signing
            // string, so the hashcode changes with both the trip id and the date. An empty tripID
            // falls back to the base string.
            _hash = _generateHashService.GenerateHash(string.Empty, tripID);

            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uri = new UriBuilder(GlobalSetting.Instance.GetSeatEndPoint);

            var modifiedUri = uri.ToString();

            modifiedUri += "?operatorcode=" + GlobalSetting.Instance.ClientId + "&hashcode=" + _hashed;

            // One-way requests send the literal text null for the route type and the block id
            // rather than leaving those parameters out.
            modifiedUri += "&RouteTypeDR=null&blockid=null";

            // seatIdDeck goes directly after the SeatQty digits with no separator, so it must be
            // empty or start with its own '&'. earlyBird renders as True or False. For example,
            // seatQty 2, an empty seatIdDeck and earlyBird true give ...&SeatQty=2&earlyBird=True.
            modifiedUri += $"&tripid={tripID}&adultQty={adultQty}&SeatQty={seatQty}{seatIdDeck}&earlyBird={earlyBird}";

            var result = await _requestProvider.GetAsync<GetSeatAllow>(modifiedUri);

            return result != null ? result : new GetSeatAllow();
        }
        #endregion

        #region GetSeat - Not Allow
        /// <summary>
        /// Sends the same request as GetSeatAllowAsync, but deserializes the JSON as
        /// GetSeatNotAllow.
        /// </summary>
        public async Task<GetSeatNotAllow> GetSeatNotAllowAsync(string tripID, int adultQty, int seatQty, string seatIdDeck, bool earlyBird)
        {
            _hash = _generateHashService.GenerateHash(string.Empty, tripID);

            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uri = new UriBuilder(GlobalSetting.Instance.GetSeatEndPoint);

            var modifiedUri = uri.ToString();

            modifiedUri += "?operatorcode=" + GlobalSetting.Instance.ClientId + "&hashcode=" + _hashed;

            modifiedUri += "&RouteTypeDR=null&blockid=null";

            modifiedUri += $"&tripid={tripID}&adultQty={adultQty}&SeatQty={seatQty}{seatIdDeck}&earlyBird={earlyBird}";


            var result = await _requestProvider.GetAsync<GetSeatNotAllow>(modifiedUri);

            return result != null ? result : new GetSeatNotAllow();
        }
        #endregion

        #region Two Way Trip

        /// <summary>
        /// In this two-way variant, blockID and routeType replace the literal nulls. The hash is
        /// still keyed only on tripID, because GenerateHash receives an empty block id.
        /// </summary>
        public async Task<GetSeatAllow> GetTwoWaySeatAllowAsync(string blockID, string tripID, string routeType, int adultQty, int seatQty, string seatIdDeck, bool earlyBird)
        {
            _hash = _generateHashService.GenerateHash(string.Empty, tripID);

            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uri = new UriBuilder(GlobalSetting.Instance.GetSeatEndPoint);

            var modifiedUri = uri.ToString();

            modifiedUri += "?operatorcode=" + GlobalSetting.Instance.ClientId + "&hashcode=" + _hashed;

            // None of these values are escaped, so the ids and route type must already be
            // URL-safe.
            modifiedUri += $"&blockid={blockID}&tripid={tripID}&routetypeDR={routeType}&adultQty={adultQty}&SeatQty={seatQty}{seatIdDeck}&earlyBird={earlyBird}";

            var result = await _requestProvider.GetAsync<GetSeatAllow>(modifiedUri);

            return result != null ? result : new GetSeatAllow();
        }

        public async Task<GetSeatNotAllow> GetTwoWaySeatNotAllowAsync(string blockID, string tripID, string routeType, int adultQty, int seatQty, string seatIdDeck, bool earlyBird)
        {
            _hash = _generateHashService.GenerateHash(string.Empty, tripID);

            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uri = new UriBuilder(GlobalSetting.Instance.GetSeatEndPoint);

            var modifiedUri = uri.ToString();

            modifiedUri += "?operatorcode=" + GlobalSetting.Instance.ClientId + "&hashcode=" + _hashed;

            modifiedUri += $"&blockid={blockID}&tripid={tripID}&routetypeDR={routeType}&adultQty={adultQty}&SeatQty={seatQty}{seatIdDeck}&earlyBird={earlyBird}";

            var result = await _requestProvider.GetAsync<GetSeatNotAllow>(modifiedUri);

            return result != null ? result : new GetSeatNotAllow();
        }
        #endregion

    }
}

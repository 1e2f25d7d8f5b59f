/*
 * Fetches the online banking status with a signed GET. GenerateHash builds a signing string from
 * the client id, the client secret and the current Kuala Lumpur date, and HashMD5 digests it. The
 * digest and ClientId form the query on GetOnlineBankingEndPoint, and RequestProvider.GetAsync
 * deserializes the JSON reply into OnlineBankingStatus.
 */
using System.Threading.Tasks;
using BrinoRen.Models.OnlineBanking;
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.RequestProvider;
using UriBuilder = System.UriBuilder;

namespace BrinoRen.Services.GetOnlineBankingStatus
{
    public class GetOnlineBankingStatusService : BrinoRen.Services.GetOnlineBankingStatusService.IGetOnlineBankingStatusService
    {
        #region Fields
        private readonly IRequestProvider _requestProvider;
        private readonly IMd5Encrypt _md5Encrypt;
        private readonly Hash.IGenerateHashService _generateHashService;
        private string _hash;
        private string _hashed;
        #endregion

        #region Constructor
        public GetOnlineBankingStatusService(IRequestProvider requestProvider, IMd5Encrypt md5Encrypt, Hash.IGenerateHashService generateHashService)
        {
            _requestProvider = requestProvider;
            _md5Encrypt = md5Encrypt;
            _generateHashService = generateHashService;
        }
        #endregion

        public async Task<OnlineBankingStatus> GetOnlineBankingStatusAsync()
        {
            // With both arguments empty, GenerateHash takes its base branch, so the signature
            // depends only on the client credentials and the day.
            _hash = _generateHashService.GenerateHash(string.Empty, string.Empty);

            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uri = new UriBuilder(GlobalSetting.Instance.GetOnlineBankingEndPoint);

            var modifiedUri = uri.ToString();

            modifiedUri += "?operatorcode=" + GlobalSetting.Instance.ClientId + "&hashcode=" + _hashed;

            var result = await _requestProvider.GetAsync<OnlineBankingStatus>(modifiedUri);

            // GetAsync yields null on any failure, so an empty model is returned instead and
            // callers never see null.
            return result != null ? result : new OnlineBankingStatus();
        }
    }
}

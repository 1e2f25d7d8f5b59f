/*
 * Reads the API's version number via a signed GET to GetVersionNameEndPoint. The operator code and
 * the MD5 digest of GenerateHash's base string form the query. The JSON reply is deserialized into
 * GetVersionItem.
 */
using System.Threading.Tasks;
using BrinoRen.Models.GetVersion;
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.Hash;
using BrinoRen.Services.RequestProvider;
using UriBuilder = System.UriBuilder;

namespace BrinoRen.Services.GetVersion
{
    public class GetVersionService : IGetVersionService
    {
        #region Fields
        private readonly IRequestProvider _requestProvider;
        private readonly IMd5Encrypt _md5Encrypt;
        private readonly IGenerateHashService _generateHashService;
        private string _hash;
        private string _hashed;
        #endregion

        #region Constructor
        public GetVersionService(IRequestProvider requestProvider, IMd5Encrypt md5Encrypt, IGenerateHashService generateHash)
        {
            _requestProvider = requestProvider;
            _md5Encrypt = md5Encrypt;
            _generateHashService = generateHash;
        }
        #endregion

        /// <summary>
        /// Task for get version number of api.
        /// </summary>
        /// <returns></returns>
        public async Task<GetVersionItem> GetVersionAsync()
        {
            _hash = _generateHashService.GenerateHash(string.Empty,string.Empty);

            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uri = new UriBuilder(GlobalSetting.Instance.GetVersionNameEndPoint);

            var modifiedUri = uri.ToString();

            modifiedUri += "?operatorcode=" + GlobalSetting.Instance.ClientId + "&hashcode=" + _hashed;

            // If the configured endpoint contains GetVersionNumber, RequestProvider uses its
            // 10-second timeout instead of 120 seconds.
            var result = await _requestProvider.GetAsync<GetVersionItem>(modifiedUri);

            // Callers never receive null, because a failed call yields a default GetVersionItem.
            return result != null ? result : new GetVersionItem();

        }
    } 
}

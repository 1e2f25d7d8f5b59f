/*
 * Fetches the server's date through a signed GET to GetServerDateEndPoint and maps the JSON onto
 * GetServerDateItem. The signature is the MD5 digest of GenerateHash's base string, which embeds
 * the device's current date converted to Kuala Lumpur time.
 */
using System.Threading.Tasks;
using BrinoRen.Models.GetServerDate;
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.Hash;
using BrinoRen.Services.RequestProvider;
using UriBuilder = System.UriBuilder;


namespace BrinoRen.Services.GetServerDate
{
    public class GetServerDateService : IGetServerDateService
    {
        #region Fields
        private readonly IRequestProvider _requestProvider;
        private readonly IMd5Encrypt _md5Encrypt;
        private readonly IGenerateHashService _generateHashService;
        private string _hash;
        private string _hashed;
        #endregion

        #region Constructor
        public GetServerDateService(IRequestProvider requestProvider, IMd5Encrypt md5Encrypt, IGenerateHashService generateHash)
        {
            _requestProvider = requestProvider;
            _md5Encrypt = md5Encrypt;
            _generateHashService = generateHash;
        }
        #endregion

        /// <summary>
        /// Task for get server date of api.
        /// </summary>
        /// <returns></returns>
        public async Task<GetServerDateItem> GetServerDateAsync()
        {
            _hash = _generateHashService.GenerateHash(string.Empty, string.Empty);

            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uri = new UriBuilder(GlobalSetting.Instance.GetServerDateEndPoint);

            var modifiedUri = uri.ToString();

            modifiedUri += "?operatorcode=" + GlobalSetting.Instance.ClientId + "&hashcode=" + _hashed;

            // RequestProvider shortens its timeout to 10 seconds only if this URI contains the
            // text GetServerDate, which depends on the configured endpoint.
            var result = await _requestProvider.GetAsync<GetServerDateItem>(modifiedUri);

            // A null from GetAsync, which means any failure, becomes an empty GetServerDateItem.
            return result != null ? result : new GetServerDateItem();

        }
    }
}

/*
 * Sends the booking mail request as a GET. The block ID is turned into a hash string and hashed
 * with MD5. That hash, the operator code, the block ID and the reference are then appended to the
 * configured endpoint as a query.
 */
using System.Threading.Tasks;
using BrinoRen.Models.Base;
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.Hash;
using BrinoRen.Services.RequestProvider;
using UriBuilder = System.UriBuilder;

namespace BrinoRen.Services.SendMail
{
    public class SendMailService : ISendMailService
    {
        #region Fields
        private readonly IRequestProvider _requestProvider;
        private readonly IMd5Encrypt _md5Encrypt;
        private readonly IGenerateHashService _generateHashService;
        /// <summary>
        /// These hold only the latest call's values and are rewritten on every call.
        /// </summary>
        private string _hash;
        private string _hashed;
        #endregion

        #region Constructor
        public SendMailService(IRequestProvider requestProvider, IMd5Encrypt md5Encrypt, IGenerateHashService generateHash)
        {
            _requestProvider = requestProvider;
            _md5Encrypt = md5Encrypt;
            _generateHashService = generateHash;
        }
        #endregion

        public async Task<ApiStatus> SendMailAsync(string blockID, string refNo)
        {
            // The trip ID is empty here, so only the block ID goes into the hash.
            _hash = _generateHashService.GenerateHash(blockID, string.Empty);

            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uri = new UriBuilder(GlobalSetting.Instance.SendMailEndPoint);

            // UriBuilder normalises the endpoint, for example adding a trailing slash to a bare
            // host, and the query is appended to that form.
            var modifiedUri = uri.ToString();

            modifiedUri += "?operatorcode=" + GlobalSetting.Instance.ClientId + "&hashcode=" + _hashed;

            modifiedUri += "&blockID=" + blockID + "&RefNo=" + refNo;

            var result = await _requestProvider.GetAsync<ApiStatus>(modifiedUri);

            // A null response becomes an empty ApiStatus, so callers never receive null.
            return result != null ? result : new ApiStatus();
        }
    }
}

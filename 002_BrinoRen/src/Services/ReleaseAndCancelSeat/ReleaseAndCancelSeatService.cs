/*
 * Releases or cancels a blocked seat with a signed GET to ReleaseAndCancelSeatEndPoint. The block
 * id feeds the hash, and the MD5 digest and operator code open the query. The block id, reference
 * number, status and source follow, and the reply is read as ApiStatus, or an empty one on
 * failure.
 */
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using BrinoRen.Models.Base;
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.Hash;
using BrinoRen.Services.RequestProvider;
using BrinoRen.Services.ReleaseAndCancelSeat;
using UriBuilder = System.UriBuilder;

namespace BrinoRen.Services.ReleaseAndCancelSeat
{
    public class ReleaseAndCancelSeatService : IReleaseAndCancelSeatService
    {
        #region Fields
        private readonly IRequestProvider _requestProvider;
        private readonly IMd5Encrypt _md5Encrypt;
        private readonly IGenerateHashService _generateHashService;
        private string _hash;
        private string _hashed;
        #endregion

        #region Constructor
        public ReleaseAndCancelSeatService(IRequestProvider requestProvider, IMd5Encrypt md5Encrypt, IGenerateHashService generateHash)
        {
            _requestProvider = requestProvider;
            _md5Encrypt = md5Encrypt;
            _generateHashService = generateHash;
        }
        #endregion

        public async Task<ApiStatus> ReleaseSeatAsync(string blockID, string refNo, string status, string source)
        {
            // Passing blockID first selects GenerateHash's block branch. If blockID is empty, both
            // checks fail and the base string is used, since tripID is empty too.
            _hash = _generateHashService.GenerateHash(blockID, string.Empty);

            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uri = new UriBuilder(GlobalSetting.Instance.ReleaseAndCancelSeatEndPoint);

            var modifiedUri = uri.ToString();

            modifiedUri += "?operatorcode=" + GlobalSetting.Instance.ClientId + "&hashcode=" + _hashed;

            // All four values are appended unescaped, so they must already be URL-safe.
            modifiedUri += "&blockID=" + blockID + "&RefNo=" + refNo + "&Status=" + status + "&Source=" + source;

            var result = await _requestProvider.GetAsync<ApiStatus>(modifiedUri);

            return result != null ? result : new ApiStatus();

        }
    }
}

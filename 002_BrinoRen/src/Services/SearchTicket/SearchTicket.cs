/*
 * Searches tickets through two signed GET endpoints, both returning SearchItem. One searches by
 * reference number and name, the other by reference number and block id. Each call hashes
 * GenerateHash's base string with MD5 and appends the digest and operator code to its endpoint. It
 * then adds the search fields and calls RequestProvider.GetAsync, falling back to an empty
 * SearchItem on failure.
 */
using System;
using System.Threading.Tasks;
using BrinoRen.Models.GetSearch;
using UriBuilder = System.UriBuilder;
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.Hash;
using BrinoRen.Services.RequestProvider;

namespace BrinoRen.Services.SearchTicket
{
    public class SearchTicket : ISearchTicket
    {
        #region Fields
        private readonly IRequestProvider _requestProvider;
        private readonly IMd5Encrypt _md5Encrypt;
        private readonly IGenerateHashService _generateHashService;
        private string _hash;
        private string _hashed;
        #endregion

        #region Constructor
        public SearchTicket(IRequestProvider requestProvider, IMd5Encrypt md5Encrypt, IGenerateHashService generateHash)
        {
            _requestProvider = requestProvider;
            _md5Encrypt = md5Encrypt;
            _generateHashService = generateHash;
        }
        #endregion

        public async Task<SearchItem> SearchTicketAsync(string refNo, string name, string type)
        {
            _hash = _generateHashService.GenerateHash(string.Empty, string.Empty);

            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uri = new UriBuilder(GlobalSetting.Instance.SearchTicketEndPoint);

            var modifiedUri = uri.ToString();

            modifiedUri += "?operatorcode=" + GlobalSetting.Instance.ClientId + "&hashcode=" + _hashed;

            // refNo and name are percent-escaped, so refNo "A B" is sent as RefNo=A%20B, and a
            // null in either throws ArgumentNullException. type is appended verbatim.
            modifiedUri += "&RefNo=" + Uri.EscapeDataString(refNo) + "&name=" + Uri.EscapeDataString(name) + "&Type=" + type;

            var result = await _requestProvider.GetAsync<SearchItem>(modifiedUri);

            return result != null ? result : new SearchItem();

        }

        public async Task<SearchItem> SearchTicketHistoryAsync(string refNo,string blockId, string type)
        {
            // The block id is not passed to GenerateHash here, so the signature is the base one,
            // unlike in ReleaseSeatAsync.
            _hash = _generateHashService.GenerateHash(string.Empty, string.Empty);

            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uri = new UriBuilder(GlobalSetting.Instance.SearchTicketHistoryEndPoint);

            var modifiedUri = uri.ToString();

            modifiedUri += "?operatorcode=" + GlobalSetting.Instance.ClientId + "&hashcode=" + _hashed;

            // Nothing in this query is escaped, so all three values must already be URL-safe.
            modifiedUri += "&RefNo=" + refNo + "&BlockId=" + blockId + "&Type=" + type;

            var result = await _requestProvider.GetAsync<SearchItem>(modifiedUri);

            return result != null ? result : new SearchItem();

        }
    }
}

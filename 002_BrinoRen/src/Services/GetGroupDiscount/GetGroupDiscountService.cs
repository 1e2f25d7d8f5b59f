/*
 * Retrieves the group discount settings as a single GroupDiscountItem from a configured endpoint.
 */
using Com.OneSignal;
using System;
using System.Threading.Tasks;
using BrinoRen.Models.GroupDiscount;
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.Hash;
using BrinoRen.Services.RequestProvider;

namespace BrinoRen.Services.GetGroupDiscount
{
    public class GetGroupDiscountService : IGetGroupDiscountService
    {
        private readonly IRequestProvider _requestProvider;
        private readonly IMd5Encrypt _md5Encrypt;
        private readonly IGenerateHashService _generateHashService;
        private string _hash, _hashed;

        public GetGroupDiscountService(IRequestProvider requestProvider, IMd5Encrypt md5Encrypt, IGenerateHashService generateHash)
        {
            _requestProvider = requestProvider;
            _md5Encrypt = md5Encrypt;
            _generateHashService = generateHash;
        }

        /// <summary>
        /// Builds the query like the other services. An empty-input hash from IGenerateHashService,
        /// run through IMd5Encrypt, becomes hashcode, and ClientId becomes operatorcode.
        /// </summary>
        public async Task<GroupDiscountItem> GetGroupDiscountAsync()
        {
            _hash = _generateHashService.GenerateHash("", "");
            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uriBuilder = new UriBuilder(GlobalSetting.Instance.GetGroupDiscountEndPoint);
            var endPoint = $"{uriBuilder.ToString()}?operatorcode={GlobalSetting.Instance.ClientId}&hashcode={_hashed}";

            var result = await _requestProvider.GetAsync<GroupDiscountItem>(endPoint, "");

            // If the provider returns null, a new GroupDiscountItem is returned instead, so
            // callers get an object holding the model's default values.
            if (result != null)
                return result;
            else
                return new GroupDiscountItem();
        }
    }
}

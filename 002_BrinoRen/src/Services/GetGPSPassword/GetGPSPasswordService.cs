/*
 * Fetches the GPS password record from a configured endpoint with a signed query string.
 */
using Com.OneSignal;
using System;
using System.Threading.Tasks;
using BrinoRen.Models.GetGPSPassword;
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.Hash;
using BrinoRen.Services.RequestProvider;

namespace BrinoRen.Services.GetGPSPassword
{
    public class GetGPSPasswordService : IGetGPSPasswordService
    {
        private readonly IRequestProvider _requestProvider;
        private readonly IMd5Encrypt _md5Encrypt;
        private readonly IGenerateHashService _generateHashService;
        private string _hash, _hashed;

        public GetGPSPasswordService(IRequestProvider requestProvider, IMd5Encrypt md5Encrypt, IGenerateHashService generateHashService)
        {
            _requestProvider = requestProvider;
            _md5Encrypt = md5Encrypt;
            _generateHashService = generateHashService;
        }

        /// <summary>
        /// The hashcode comes from IGenerateHashService with two empty inputs, passed through
        /// IMd5Encrypt. It is sent with the ClientId as operatorcode, and no other parameters are
        /// added.
        /// </summary>
        public async Task<GPSPasswordInfo> GetGPSPasswordAsync()
        {
            _hash = _generateHashService.GenerateHash("", "");
            _hashed = await _md5Encrypt.HashMD5(_hash);

            var uriBuilder = new UriBuilder(GlobalSetting.Instance.GetGPSPasswordEndPoint);
            var endPoint = $"{uriBuilder.ToString()}?operatorcode={GlobalSetting.Instance.ClientId}&hashcode={_hashed}";

            var result = await _requestProvider.GetAsync<GPSPasswordInfo>(endPoint, "");

            // A null response is replaced by an empty GPSPasswordInfo, so callers always get an
            // object back, though its fields may be unset.
            if (result != null)
                return result;
            else
                return new GPSPasswordInfo();
        }
    }
}

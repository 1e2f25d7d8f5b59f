/*
 * Builds GET requests that confirm a seat booking for a one-way trip, the departing leg of a
 * two-way trip, or its return leg, and returns the server's ConfirmSeatInfo. Each method follows
 * the same order. It derives a string from the block ID through IGenerateHashService and passes
 * that through IMd5Encrypt. It then puts the result in the query as hashcode, next to the
 * configured ClientId as operatorcode. The three methods differ only in their endpoint and in a
 * type or refno parameter.
 */
using Com.OneSignal;
using System;
using System.Threading.Tasks;
using BrinoRen.Models.ConfirmSeat;
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.Hash;
using BrinoRen.Services.RequestProvider;

namespace BrinoRen.Services.ConfirmSeat
{
    public class ConfirmSeatService : IConfirmSeatService
    {
        private readonly IRequestProvider _requestProvider;
        private readonly IMd5Encrypt _md5Encrypt;
        private readonly IGenerateHashService _generateHashService;
        /// <summary>
        /// Every call writes these afresh before use, so they only ever hold the most recent call's
        /// values, and no method reads them across calls.
        /// </summary>
        private string _hash, _hashed;

        public ConfirmSeatService(IRequestProvider requestProvider, IMd5Encrypt md5Encrypt, IGenerateHashService generateHash)
        {
            _requestProvider = requestProvider;
            _md5Encrypt = md5Encrypt;
            _generateHashService = generateHash;
        }

        /// <summary>
        /// Sends type=O to ConfirmSeatEndPoint. A null server result becomes an empty
        /// ConfirmSeatInfo, so callers get an object rather than null.
        /// </summary>
        public async Task<ConfirmSeatInfo> ConfirmSeatAsync(string blockID, int discount, string name, string contact, string email, int infantQty, string infantDob, bool earlyBird)
        {

            _hash = _generateHashService.GenerateHash(blockID, "");
            _hashed = await _md5Encrypt.HashMD5(_hash);

            // Uri.EscapeDataString throws on null, so a missing email is sent as the literal text
            // "null". Name and contact have no such guard and must not be null.
            if (email == null)
                email = "null";

            // blockID is inserted without escaping, so a value holding & or = would change which
            // parameters the server sees.
            var uriBuilder = new UriBuilder(GlobalSetting.Instance.ConfirmSeatEndPoint);
            // infantDob is added right after the infant count with no separator, so it must carry
            // its own "&name=" prefix if it is meant to be a separate parameter. For example, 1
            // and "&dob=x" give "InfantQty=1&dob=x". The passenger's name, contact and email are
            // URL encoded.
            var endPoint = $"{uriBuilder.ToString()}?operatorcode={GlobalSetting.Instance.ClientId}&hashcode={_hashed}"
                        + $"&blockID={blockID}&discount={discount}&PassengerName={Uri.EscapeDataString(name)}" + $"&ContactNo={Uri.EscapeDataString(contact)}"
                        + $"&Email={Uri.EscapeDataString(email)}" + $"&type=O" + $"&InfantQty={infantQty}{infantDob}" + $"&earlyBird={earlyBird.ToString()}";

            var result = await _requestProvider.GetAsync<ConfirmSeatInfo>(endPoint, "");

            if (result != null)
                return result;
            else
                return new ConfirmSeatInfo();
        }


        //2-way
        //for depart trip
        public async Task<ConfirmSeatInfo> ConfirmTwoWayDepartSeatAsync(string blockID, int discount, string name, string contact, string email, int infantQty, string infantDob, bool earlyBird)
        {

            _hash = _generateHashService.GenerateHash(blockID, "");
            _hashed = await _md5Encrypt.HashMD5(_hash);
            if (email == null)
                email = "null";

            var uriBuilder = new UriBuilder(GlobalSetting.Instance.ConfirmSeatEndPoint);
            var endPoint = $"{uriBuilder.ToString()}?operatorcode={GlobalSetting.Instance.ClientId}&hashcode={_hashed}"
                        + $"&blockID={blockID}&discount={discount}&PassengerName={Uri.EscapeDataString(name)}" + $"&ContactNo={Uri.EscapeDataString(contact)}"
                        + $"&Email={Uri.EscapeDataString(email)}" + $"&type=T" + $"&InfantQty={infantQty}{infantDob}" + $"&earlyBird={earlyBird.ToString()}";

            var result = await _requestProvider.GetAsync<ConfirmSeatInfo>(endPoint, "");

            if (result != null)
                return result;
            else
                return new ConfirmSeatInfo();
        }


        //2-way for return trip
        public async Task<ConfirmSeatInfo> ConfirmTwoWayReturnSeatAsync(string refNo, string blockID, int discount, string name, string contact, string email, int infantQty, string infantDob, bool earlyBird)
        {

            _hash = _generateHashService.GenerateHash(blockID, "");
            _hashed = await _md5Encrypt.HashMD5(_hash);

            if (email == null)
                email = "null";

            var uriBuilder = new UriBuilder(GlobalSetting.Instance.ConfirmReturnSeatEndPoint);
            var endPoint = $"{uriBuilder.ToString()}?operatorcode={GlobalSetting.Instance.ClientId}&hashcode={_hashed}"
                        + $"&refno={refNo}"
                        + $"&blockID={blockID}&discount={discount}&PassengerName={Uri.EscapeDataString(name)}" + $"&ContactNo={Uri.EscapeDataString(contact)}"
                        + $"&Email={Uri.EscapeDataString(email)}" + $"&InfantQty={infantQty}{infantDob}" + $"&earlyBird={earlyBird.ToString()}";

            var result = await _requestProvider.GetAsync<ConfirmSeatInfo>(endPoint, "");

            if (result != null)
                return result;
            else
                return new ConfirmSeatInfo();

        }
    }
}

/*
 * Builds payment signatures by joining the merchant key, the merchant code and the transaction
 * fields in a fixed order, then hashing the result with ISha1Encrypt.HashSha1. Unlike the lookup
 * services, it adds no date or client credentials. The signing string therefore depends only on
 * its inputs and the merchant settings.
 */
using BrinoRen.Services.Encrypt;
using BrinoRen.Services.RequestProvider;
using System.Threading.Tasks;

namespace BrinoRen.Services.Payment
{
    public class PaymentService : IPaymentService
    {
        #region Fields
        private readonly IRequestProvider _requestProvider;
        private readonly ISha1Encrypt _sha1Encrypt;
        private string _hash;
        private string _hashed;
        #endregion

        #region Constructor
        public PaymentService(IRequestProvider requestProvider,ISha1Encrypt sha1Encrypt)
        {
            _requestProvider = requestProvider;
            _sha1Encrypt = sha1Encrypt;
        }
        #endregion

        /// <summary>
        /// Generate Signature for Request Payment
        /// </summary>
        /// <returns></returns>
        public async Task<string> GenerateRequestSignature(string refNo, string amount, string currency)
        {
            // The order is MerchantKey, MerchantCode, refNo, amount, currency, with no separators.
            // amount is used exactly as passed, so "10.00" and "10" produce different signatures.
            _hash = GlobalSetting.Instance.MerchantKey + 
                    GlobalSetting.Instance.MerchantCode+
                    refNo + 
                    amount + 
                    currency;

            _hashed = await _sha1Encrypt.HashSha1(_hash);

            return _hashed;
        }


        /// <summary>
        /// Generate Signature for Response Payment
        /// </summary>
        /// <returns></returns>
        public async Task<string> GenerateResponseSignature(string paymentID, string refNo, string amount, string currency, string status)
        {
            // Uses the same scheme, with paymentID inserted after MerchantCode and status appended
            // last.
            _hash = GlobalSetting.Instance.MerchantKey +
                    GlobalSetting.Instance.MerchantCode +
                    paymentID +
                    refNo +
                    amount +
                    currency +
                    status;

            _hashed = await _sha1Encrypt.HashSha1(_hash);

            return _hashed;
        }

    }
}

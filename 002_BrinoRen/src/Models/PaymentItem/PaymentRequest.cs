/*
 * Assembles the fields of an outgoing payment request. Merchant code, merchant key, currency,
 * merchant email and backend URL are read from GlobalSetting.Instance on every get. They therefore
 * reflect whatever that singleton holds at the moment the request is read, not when it was built.
 * The other properties store what callers set but may substitute a default on read, so a getter
 * can return something other than the value that was set.
 */
namespace BrinoRen.Models.PaymentItem
{
    public class PaymentRequest
    {
        private string _userEmail;

        private string _prodDesc;

        private string _paymentID;

        private decimal _amount;

        private string _lang;

        private string _country;

        public string MerchantCode
        {
            get
            {
                return GlobalSetting.Instance.MerchantCode;
            }
        }

        public string MerchantKey
        {
            get
            {
                return GlobalSetting.Instance.MerchantKey;
            }
        }

        public string PaymentID
        {
            set
            {
                _paymentID = value;
            }

            get
            {
                // A PaymentID that was never set reads as an empty string rather than null.
                return _paymentID ?? "";
            }
        }

        public string Currency
        {
            get
            {
                return GlobalSetting.Instance.NorveVoCurrency;
            }
        }

        public string RefNo { get; set; }

        public decimal Amount
        {
            set
            {
                _amount = value;
            }

            get
            {
                return _amount;
            }
        }

        public string AmountString
        {
            get
            {
                // Always shows two decimals, rounding any extra digits: 12.5 gives "12.50" and
                // 3.456 gives "3.46". The decimal separator follows the current culture.
                return $"{_amount:0.00}";
            }
        }

        public string ProdDesc
        {
            set
            {
                _prodDesc = value;
            }

            get
            {
                // Only an empty string is replaced by the default description. A null ProdDesc
                // reads back as null.
                return (_prodDesc == "") ? "BrinoRen Ticket Payment" : _prodDesc;
            }
        }

        public string UserName { get; set; }

        public string UserEmail
        {
            set
            {
                _userEmail = value;
            }

            get
            {
                // A null or empty email falls back to the merchant email from the settings.
                return (_userEmail == "" || _userEmail == null) ? GlobalSetting.Instance.MerchantEmail : _userEmail;
            }
        }

        public string UserContact { get; set; }

        public string Remark { get; set; }

        public string Lang
        {
            set
            {
                _lang = value;
            }

            get
            {
                // Only the exact string "en" picks EnLang. Anything else, including null or "EN",
                // picks CnLang.
                return (_lang == "en") ? GlobalSetting.Instance.EnLang : GlobalSetting.Instance.CnLang;
            }
        }

        public string Country
        {
            set
            {
                _country = value;
            }

            get
            {
                // Reads back "MY" whatever was set, because the stored _country is never read.
                return "MY";
            }
        }

        public string BackendUrl
        {
            get
            {
                return GlobalSetting.Instance.NorveVoMerchantBackendUrl;
            }
        }
    }
}

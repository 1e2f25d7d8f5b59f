/*
 * One shared settings object, reached through Instance, holds the server addresses and the client
 * and merchant values. Every endpoint is a computed property, so it is rebuilt from the current
 * base address on each read rather than fixed at startup. Setting BookingBaseAddress or
 * GpsBaseAddress at run time therefore redirects every later call.
 */
namespace BrinoRen
{
    /// <summary>
    /// The app's settings: the booking server's and the GPS server's base addresses, the client
    /// credentials and the payment gateway's merchant values. Each endpoint is read from the
    /// booking base address, so changing it points every service at another server.
    /// </summary>
    public class GlobalSetting
    {
        /// <summary>
        /// Both base addresses start from this loopback address, so the app talks to a server on
        /// the same device until they are changed.
        /// </summary>
        public const string DefaultBaseAddress = "http://127.0.0.1:5080/";

        public static GlobalSetting Instance { get; } = new GlobalSetting();

        public string BookingBaseAddress { get; set; } = DefaultBaseAddress;
        public string GpsBaseAddress { get; set; } = DefaultBaseAddress;

        public string ClientId { get; set; } = "BRINOREN";
        public string ClientSecret { get; set; } = "BrinoRenLocalSecret";

        public string MerchantCode { get; set; } = "M00001";
        public string MerchantKey { get; set; } = "BrinoRenMerchantKey";
        public string MerchantEmail { get; set; } = "booking@brinoren.example";
        public string NorveVoCurrency { get; set; } = "MYR";
        /// <summary>
        /// Read on each access, so it follows any later change of BookingBaseAddress.
        /// </summary>
        public string NorveVoMerchantBackendUrl => BookingBaseAddress + "PaymentBackend";
        public string EnLang { get; set; } = "UTF-8";
        public string CnLang { get; set; } = "GB2312";
        public int NORVEVO88_REQUEST_CODE { get; set; } = 88;

        /// <summary>
        /// TrimEnd strips any trailing slashes before one is added, so the GPS base works with or
        /// without one.
        /// </summary>
        public string GpsHandlerEndPoint => GpsBaseAddress.TrimEnd('/') + "/webInterface/Handler.ashx";

        /// <summary>
        /// Nothing is trimmed or added here. A booking base with its final slash gives a clean path
        /// segment, but one without the slash runs straight into GetVersionNumber, and the same
        /// holds for every endpoint below.
        /// </summary>
        public string GetVersionNameEndPoint => BookingBaseAddress + "GetVersionNumber";
        public string GetLocationListEndPoint => BookingBaseAddress + "getLocationList";
        public string GetLocationSourceDestinationEndPoint => BookingBaseAddress + "getLocationSourceDestination";
        public string GetTripListEndPoint => BookingBaseAddress + "GetTripList";
        public string GetSeatTemplateEndPoint => BookingBaseAddress + "GetSeatTemplate";
        public string SearchTripEndPoint => BookingBaseAddress + "SearchTrip";
        public string GetGroupDiscountEndPoint => BookingBaseAddress + "GetGroupDiscount";
        public string GetSeatEndPoint => BookingBaseAddress + "GetSeat";
        public string ConfirmSeatEndPoint => BookingBaseAddress + "ConfirmSeat";
        public string ConfirmReturnSeatEndPoint => BookingBaseAddress + "ConfirmReturnSeat";
        public string ReleaseAndCancelSeatEndPoint => BookingBaseAddress + "ReleaseAndCancelSeat";
        public string UpdateSeatEndPoint => BookingBaseAddress + "UpdateSeat";
        public string SendMailEndPoint => BookingBaseAddress + "SendMail";
        public string SearchTicketEndPoint => BookingBaseAddress + "SearchTicket";
        public string SearchTicketHistoryEndPoint => BookingBaseAddress + "SearchTicketHistory";
        public string PrintPdfEndPoint => BookingBaseAddress + "PrintPdf";
        public string PrintPdfEndPoint2 => BookingBaseAddress + "PrintPdf2";
        public string GetServerDateEndPoint => BookingBaseAddress + "GetServerDate";
        public string GetTravelerEndPoint => BookingBaseAddress + "GetTraveler";
        public string GetTrackByTripEndPoint => BookingBaseAddress + "GetTrackByTrip";
        public string GetGPSPasswordEndPoint => BookingBaseAddress + "GetGPSPassword";
        public string GetCompanyProfileEndPoint => BookingBaseAddress + "GetCompanyProfile";
        public string GetOnlineBankingEndPoint => BookingBaseAddress + "GetOnlineBanking";
    }
}

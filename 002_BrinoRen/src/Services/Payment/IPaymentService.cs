/*
 * Builds the signatures for a payment request and a payment response from reference, amount,
 * currency and status.
 */
using System.Threading.Tasks;

namespace BrinoRen.Services.Payment
{
    public interface IPaymentService
    {
        Task<string> GenerateRequestSignature(string refNo, string amount, string currency);
        Task<string> GenerateResponseSignature(string paymentID, string refNo, string amount, string currency, string status);
    }
}

/*
 * Asks the server to send mail for a booking's block ID and reference.
 */
using System.Threading.Tasks;
using BrinoRen.Models.Base;

namespace BrinoRen.Services.SendMail
{
    public interface ISendMailService
    {
        Task<ApiStatus> SendMailAsync(string blockID, string refNo);
    }
}

/*
 * Sends GET requests with an optional token and POST requests with client credentials, with each
 * result typed as TResult.
 */
using System.Threading.Tasks;

namespace BrinoRen.Services.RequestProvider
{
    public interface IRequestProvider
    {
        Task<TResult> GetAsync<TResult>(string uri, string token = "");
        Task<TResult> PostAsync<TResult>(string uri, string data, string clientId, string clientSecret);
    }
}

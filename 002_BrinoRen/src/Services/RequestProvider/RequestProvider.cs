/*
 * Performs the app's HTTP calls and turns JSON replies into typed objects. GetAsync and PostAsync
 * each create a fresh HttpClient through CreateHttpClient and send one request. They pass the
 * response to HandleResponse, which throws for non-success codes, then deserialize the body with
 * shared Json.NET settings. GetAsync catches every exception and returns a default result, while
 * PostAsync lets errors propagate.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using BrinoRen.Exceptions;

namespace BrinoRen.Services.RequestProvider
{
    /// <summary>
    /// An HttpRequestException that records the status code of the failed response. The code-only
    /// constructor leaves the message null.
    /// </summary>
    public class HttpRequestExceptionEx : HttpRequestException
    {
        public HttpStatusCode HttpCode { get; }

        public HttpRequestExceptionEx(HttpStatusCode code) : this(code, null, null)
        {
        }

        public HttpRequestExceptionEx(HttpStatusCode code, string message) : this(code, message, null)
        {
        }

        public HttpRequestExceptionEx(HttpStatusCode code, string message, Exception inner) : base(message, inner)
        {
            HttpCode = code;
        }
    }

    internal class RequestProvider : IRequestProvider
    {
        private readonly JsonSerializerSettings _serializerSettings;

        public RequestProvider()
        {
            // Deserialization converts dates to local time and leaves a property untouched when
            // its JSON value is null. With StringEnumConverter, enums are read from their names.
            _serializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                DateTimeZoneHandling = DateTimeZoneHandling.Local,
                NullValueHandling = NullValueHandling.Ignore
            };

            _serializerSettings.Converters.Add(new StringEnumConverter());
        }

        public async Task<TResult> GetAsync<TResult>(string uri, string token = "")
        {
            using HttpClient httpClient = CreateHttpClient(token);

	        // The check runs on the whole URI, query included, with case-sensitive matching. A
	        // match gets a 10-second timeout and anything else gets 120 seconds. Timeout must be
	        // set before the client sends its first request.
	        if (uri.Contains("GetVersionNumber") || uri.Contains("getLocation") || uri.Contains("GetServerDate"))
		        httpClient.Timeout = TimeSpan.FromSeconds(10);
	        else
		        httpClient.Timeout = TimeSpan.FromSeconds(120);

            try
            {
                using HttpResponseMessage response = await httpClient.GetAsync(uri);

                await HandleResponse(response);

				string serialized = await response.Content.ReadAsStringAsync();

	            return await Task.Run(() => JsonConvert.DeserializeObject<TResult>(serialized, _serializerSettings));
            }

            catch (Exception)
            {

                // Every failure ends here: network error, timeout, a HandleResponse exception or
                // malformed JSON. Deserializing an empty string yields the default of TResult,
                // which is null for reference types, and the services shown replace that with
                // empty models.
                return await Task.Run(() => JsonConvert.DeserializeObject<TResult>("", _serializerSettings));
            }
            
        }

        public async Task<TResult> PostAsync<TResult>(string uri, string data, string clientId, string clientSecret)
        {
            using HttpClient httpClient = CreateHttpClient(string.Empty);
            // The timeout is a fixed 30 seconds. Unlike GetAsync, exceptions from HandleResponse
            // or deserialization reach the caller.
            httpClient.Timeout = TimeSpan.FromSeconds(30);

            var content = new StringContent(data);
            // data is sent as-is, so it must already be form-urlencoded to match this content
            // type.
            content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
            using HttpResponseMessage response = await httpClient.PostAsync(uri, content);

            await HandleResponse(response);

	        string serialized = await response.Content.ReadAsStringAsync();

	        return await Task.Run(() => JsonConvert.DeserializeObject<TResult>(serialized, _serializerSettings));
        }

        private HttpClient CreateHttpClient(string token = "")
        {
            var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // A null or empty token adds no Authorization header.
            if (!string.IsNullOrEmpty(token))
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }

            return httpClient;
        }

        /// <summary>
        /// A 403 or 401 becomes a ServiceAuthenticationException carrying the response body. Any
        /// other non-success code becomes an HttpRequestExceptionEx holding the code and the body.
        /// </summary>
        private async Task HandleResponse(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();

                if (response.StatusCode == HttpStatusCode.Forbidden ||
                    response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new ServiceAuthenticationException(content);
                }

                throw new HttpRequestExceptionEx(response.StatusCode, content);
            }
        }
    }
}

/*
 * Sends function calls to the JSON web service and unwraps its reply envelope. Both post methods
 * build the URL from Config.UriDefault, the service name and a fixed suffix. They wrap the
 * function name and parameters in HttpRequestEx and post that as a string inside an sJson field.
 * The reply is read as HttpResponseEx: PostAsync deserializes its inner Json into T, while
 * PostAsyncNotJson returns that inner string as it is.
 */
using EvvaZo.Exceptions;
using EvvaZo.Models;
using EvvaZo.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace EvvaZo.Utils
{
    public class HttpConnectEx
    {

        /// <summary>
        /// Built once on first use and reused for every request, so the Accept header is added only
        /// once.
        /// </summary>
        private HttpClient _httpClient;

        private HttpClient CreateHttpClient()
        {
            if (_httpClient == null)
            {
                _httpClient = new HttpClient();
                _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            }


            return _httpClient;
        }

        public async Task<string> PostAsyncNotJson(string uri, string funcao, object data)
        {
            // E.g. uri clientes.wso becomes Config.UriDefault followed by
            // clientes.wso/CallWebService/JSON/.
            uri = Config.UriDefault + uri + "/CallWebService/JSON/";
            var jsonRequest = new JObject();
            var httpClient = CreateHttpClient();

            var request = new HttpRequestEx(data, funcao);

            // The request is serialized first, so the body carries JSON text inside a JSON string,
            // as {"sJson":"{...}"}.
            jsonRequest["sJson"] = JsonConvert.SerializeObject(request);

            var content = new StringContent(jsonRequest.ToString());

            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            var response = await httpClient.PostAsync(uri, content);

            // Any non-success HTTP status is raised as LoginFailedException, whatever its cause.
            if (!response.IsSuccessStatusCode)
                throw new LoginFailedException();

            var serialized = await response.Content.ReadAsStringAsync();


            // Parsing runs on a thread-pool thread, and exceptions thrown inside surface at this
            // await.
            return await Task.Run(() =>
            {
                var jsonResponse = JsonConvert.DeserializeObject<HttpResponseEx>(serialized);
                if (jsonResponse.IsError())
                    throw new BadRequestException();

                // "{}" marks an empty result and yields null; any other inner text is returned as
                // it is.
                if (jsonResponse.Json != "{}")
                {
                    return jsonResponse.Json;
                }

                return null;
            });
            
        }

        public async Task<T> PostAsync<T>(string uri, string funcao, object data)
        {

            uri = Config.UriDefault + uri + "/CallWebService/JSON/";
            var jsonRequest = new JObject();
            var httpClient = CreateHttpClient();

            var request = new HttpRequestEx(data, funcao);

            jsonRequest["sJson"] = JsonConvert.SerializeObject(request);

            var content = new StringContent(jsonRequest.ToString());

            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            var response = await httpClient.PostAsync(uri, content);

            if (!response.IsSuccessStatusCode)
                throw new LoginFailedException();

            var serialized = await response.Content.ReadAsStringAsync();


            return await Task.Run(() =>
            {
                var jsonResponse = JsonConvert.DeserializeObject<HttpResponseEx>(serialized);
                if (jsonResponse.IsError())
                    throw new BadRequestException();

                if (jsonResponse.Json != "{}")
                {
                    // The inner Json is a second serialized document and is parsed again into T;
                    // "{}" gives default(T), which is null for lists.
                    return JsonConvert.DeserializeObject<T>(jsonResponse.Json);
                }

                return default(T);
            });
        }
    }
}

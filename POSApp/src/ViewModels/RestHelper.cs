/*
 * Sends a verification request body as JSON to a POS API path on the configured endpoint. The API
 * key, user token and version headers are added, plus any extra headers, and the response goes to
 * the callback.
 */
using Newtonsoft.Json;
using POSApp.Config;
using POSApp.Data.DataModels;
using RestSharp;
using System.Collections.Generic;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Sends a request body to a POS API path with the usual headers; the response goes to the
    /// callback.
    /// </summary>
    public static class RestHelper
    {
        public static void CallRHApi(VerifyMembershipIdControllerRequest apiRequest, RestCallback restCallback, string uri, Method method, IDictionary<string, string> headers)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(uri, method);
            // Only apiRequest.body is serialized and sent as the raw request body.
            var JsonBody = JsonConvert.SerializeObject(apiRequest.body);
            request.AddParameter("application/json", JsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // Extra headers follow the standard ones. A null dictionary adds none.
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    request.AddHeader(header.Key, header.Value);
                }
            }
            // Returns at once. The response arrives later in restCallback.prediction.
            client.ExecuteAsync(request, restCallback.prediction);
        }
    }
}

/*
 * Makes register requests to RestConfig.EndPoint with the API key, user token and POS version
 * headers: placing one share of a divided order, checking a credit voucher, and checking a manager
 * override PIN. The three methods differ in how they wait. The order placement reports through a
 * callback, the voucher check returns an awaitable task, and the PIN check blocks until the server
 * replies and reduces the JSON answer to true or false.
 */
using Newtonsoft.Json;
using POSApp.Config;
using POSApp.Data.DataModels;
using RestSharp;
using System;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess
    {
        /// <summary>
        /// Places one player's share of a divided order, paid with the share's tender.
        /// </summary>
        public static void PlaceDivideAndPayOrder(DividedPayment dividedPayment, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.PlaceDivideAndPayOrder, Method.POST);
            // The whole DividedPayment object is serialized as Newtonsoft serializes it, and that
            // JSON is the request body.
            var JsonBody = JsonConvert.SerializeObject(dividedPayment);
            request.AddParameter("application/json", JsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Checks that a credit voucher exists and covers the amount to charge.
        /// </summary>
        public static async System.Threading.Tasks.Task<IRestResponse> ValidateCreditVoucher(object body)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ValidateCreditVoucher, Method.POST);
            var JsonBody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", JsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // The request is awaited rather than blocking, so the caller gets the raw response and
            // must read its status and content itself.
            return await client.ExecuteTaskAsync(request);
        }

        /// <summary>
        /// Checks a PIN kept from an earlier prompt against the manager override check; true only
        /// when the server still accepts it.
        /// </summary>
        public bool? ValidatePassword(string pin, long? clubId = null)
        {
            // An empty or null PIN is rejected before any request is made. Although the return
            // type is bool?, every path in this method returns true or false, never null.
            if (string.IsNullOrEmpty(pin))
                return false;
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ValidateManagerOverridePin, Method.GET);
            // When clubId is null, it is left out of the query, and only the PIN is sent.
            if (clubId != null)
                request.AddParameter("clubId", clubId);
            request.AddParameter("pin", pin);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // Any status other than 200, or an empty body, counts as a rejected PIN, and that
            // includes network failures.
            var response = client.Execute(request);
            if (response.StatusCode != System.Net.HttpStatusCode.OK || string.IsNullOrEmpty(response.Content))
                return false;
            // Content that is not a JSON object makes JObject.Parse throw, so only a well-formed
            // object reaches the checks below.
            var result = Newtonsoft.Json.Linq.JObject.Parse(response.Content);
            var record = result.GetValue("record", StringComparison.OrdinalIgnoreCase) as Newtonsoft.Json.Linq.JObject;
            // Lookups ignore case, so "Record" and "record" both match. Traced:
            // {"Status":1,"Record":{"Valid":true}} gives true. A Status of 0, a missing Status, a
            // missing or null Record, or a Valid of false gives false.
            return (int?)result.GetValue("Status", StringComparison.OrdinalIgnoreCase) == 1
                && (bool?)record?.GetValue("Valid", StringComparison.OrdinalIgnoreCase) == true;
        }
    }
}

using Newtonsoft.Json;
using POSApp.Config;
using RestSharp;
using System;

namespace POSApp.Data.Repository
{
    /// <summary>
    /// Refund, payment reversal and voucher calls used while taking and returning payments.
    /// </summary>
    public partial class POSDataAccess
    {
        /// <summary>
        /// Refunds an order across several of its payments in one request.
        /// </summary>
        public static void MultiRefundPayment(object requestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var body = JsonConvert.SerializeObject(requestBody);
            RestRequest request = new RestRequest(RestConfig.MultiRefundPayment, Method.POST);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, r => { callback(r); });
        }

        /// <summary>
        /// Removes the tip saved on an order; the user who removes it goes along.
        /// </summary>
        public static void DeleteTip(long? orderId, string userId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteTip, Method.DELETE);
            request.AddParameter("orderId", orderId);
            request.AddParameter("userId", userId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Reverses (voids) the payments already taken for an order, e.g. when a split payment is
        /// abandoned.
        /// </summary>
        public static void ReversePayment(object requestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var body = JsonConvert.SerializeObject(requestBody);
            RestRequest request = new RestRequest(RestConfig.ReversePayment, Method.POST);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, r => { callback(r); });
        }

        /// <summary>
        /// Looks up several credit vouchers of a club by their numbers.
        /// </summary>
        public static void SearchMultipleCreditVoucherListData(object requestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var body = JsonConvert.SerializeObject(requestBody);
            RestRequest request = new RestRequest(RestConfig.SearchMultipleCreditVoucherListData, Method.POST);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, r => { callback(r); });
        }

        /// <summary>
        /// The expiration strategies of a club voucher type, found by id or, with id 0, by name.
        /// </summary>
        public static void SelectedVoucherTypeExpirationStrategy(long? clubVoucherTypeId, string voucherType, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SelectedVoucherTypeExpirationStrategy, Method.GET);
            request.AddParameter("clubVoucherTypeId", clubVoucherTypeId);
            request.AddParameter("voucherType", voucherType);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
    }
}

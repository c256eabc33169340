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
            return await client.ExecuteTaskAsync(request);
        }
    }
}

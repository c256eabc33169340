using POSApp.Config;
using RestSharp;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Blocking POS API reads for code that already runs on a worker thread.
    /// </summary>
    public static class RestServices
    {
        /// <summary>
        /// The details of one order (entity "Order") with its lines, payments and refunds, read
        /// from the endpoint the reprint screens use.
        /// </summary>
        public static IRestResponse GetOrderDetail(string entity, long id)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetOrderDetails2, Method.GET);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            return client.Execute(request);
        }
    }
}

using POSApp.Config;
using RestSharp;

namespace POSApp.DataAccessHelper
{
    /// <summary>
    /// Customer calls made while an order is paid.
    /// </summary>
    public static class CustomerDataAccess
    {
        /// <summary>
        /// Asks the server to delete the member's membership flags whose balance does not cover
        /// the order total. Nothing waits for the answer.
        /// </summary>
        public static RestRequestAsyncHandle DeleteMembershipFlagsWithNotEnoughBalance(double orderTotal, int memberId, long clubId)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteMembershipFlagsWithNotEnoughBalance, Method.POST);
            request.AddParameter("orderTotal", orderTotal, ParameterType.QueryString);
            request.AddParameter("memberId", memberId, ParameterType.QueryString);
            request.AddParameter("clubId", clubId, ParameterType.QueryString);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            return client.ExecuteAsync(request, response => { });
        }
    }
}

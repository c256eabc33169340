/*
 * Requests the price plans for one tee time on the POS account without blocking. The slot's
 * course, club, time, hole, interval, hole group and default flag go out as request parameters,
 * and the raw response goes to the callback unparsed.
 */
using System;
using POSApp.Config;
using RestSharp;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// The price plans the rate rules give a tee time on the POS account (no customer).
        /// </summary>
        public static void ApplyPriceRateRulesForPOSAccount(long courseId, long clubId, string reservedTime, int hole, int slotIntervalMinute, string holeGroup, bool isDefault, Action<IRestResponse> callback)
        {
            // A new client is built on each call, and the method returns before the response
            // arrives, so callers get results only through callback.
            var client = new RestClient(RestConfig.EndPoint);
            // With GET, RestSharp sends the AddParameter values below as query-string parameters.
            var request = new RestRequest(RestConfig.ApplyPriceRateRulesForPOSAccount, Method.GET);
            request.AddParameter("courseId", courseId);
            request.AddParameter("clubId", clubId);
            request.AddParameter("reservedTime", reservedTime);
            request.AddParameter("hole", hole);
            request.AddParameter("slotIntervalMinute", slotIntervalMinute);
            request.AddParameter("holeGroup", holeGroup);
            request.AddParameter("isDefault", isDefault);
            // The key and token are read from RestConfig on every call, so a changed token applies
            // to the next request.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
    }
}

/*
 * Sends one DELETE request to cancel a venue centre booking by id and hands the server's response
 * to the callback without waiting for it.
 */
using POSApp.Config;
using RestSharp;
using System;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// Cancels the venue centre booking with the given id.
        /// </summary>
        public static void CancelVenueCenter(long id, Action<IRestResponse> callback)
        {
            // The method returns at once, so the caller learns the outcome only inside callback.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CancelVenueCenter, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            // This request also sends the POS version header, which the tee pricing call does not.
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
    }
}

/*
 * Wraps backend REST endpoints for customer class lists, a membership-ID availability check, a
 * minimum-spend ledger lookup, notification mail and MailChimp list data. The three GET methods
 * each build their own request with query parameters. The four POST methods all go through
 * PostBody, which serializes the caller's object to JSON and sends it as the request body. Every
 * request carries the same API key, user token, POS version and JSON content-type headers from
 * RestConfig. Nothing is returned; the outcome reaches the caller only through the callback, after
 * the method has returned.
 */
using POSApp.Config;
using RestSharp;
using System;
using Newtonsoft.Json;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// Sends all four filters as parameters of a GET, so they are added to the query string of
        /// the RestConfig.GetCustomerClasses3 resource; isArchived is sent as its bool text.
        /// </summary>
        public static void GetCustomerClasses3(long customerId, long courseId, string searchTerm, bool isArchived, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomerClasses3, Method.GET);
            request.AddParameter("customerId", customerId);
            request.AddParameter("courseId", courseId);
            request.AddParameter("searchTerm", searchTerm);
            request.AddParameter("isArchived", isArchived);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // ExecuteAsync returns at once, and the callback gets the IRestResponse when the call
            // completes; transport failures arrive on that response rather than as an exception
            // from this method.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The server's answer about availability is only in the response body handed to the
        /// callback; this method does not read it.
        /// </summary>
        public static void CheckMembershipIdAvailableForCustomer(long clubId, string membershipId, long customerId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CheckMembershipIdAvailableForCustomer, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("membershipId", membershipId);
            request.AddParameter("customerId", customerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The rule ID is nullable and is passed to AddParameter unchanged, so what goes on the
        /// wire for a null ID depends on RestSharp.
        /// </summary>
        public static void GetMinimumLedger(long? customerMinimumSpendRuleId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMinimumLedger, Method.GET);
            request.AddParameter("customerMinimumSpendRuleId", customerMinimumSpendRuleId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Each of the four mail and MailChimp methods differs only in the resource path it hands
        /// to PostBody.
        /// </summary>
        public static void SendNotificationMail(object body, Action<IRestResponse> callback)
        {
            PostBody(RestConfig.SendNotificationMail, body, callback);
        }

        public static void SendActivityNotificationMail(object data, Action<IRestResponse> callback)
        {
            PostBody(RestConfig.SendActivityNotificationMail, data, callback);
        }

        public static void MailChimpLists(object body, Action<IRestResponse> callback)
        {
            PostBody(RestConfig.MailChimpLists, body, callback);
        }

        public static void MailChimpListCategories(object body, Action<IRestResponse> callback)
        {
            PostBody(RestConfig.MailChimpListCategories, body, callback);
        }

        /// <summary>
        /// Shared POST path for the four methods above: a new client per call, the body as JSON,
        /// then the same four headers as the GET methods.
        /// </summary>
        private static void PostBody(string resource, object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(resource, Method.POST);
            // Newtonsoft serializes a null body to the text null, so that text, not an empty body,
            // is what gets posted.
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
    }
}

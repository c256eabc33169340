/*
 * Wraps calls to the remote POS web API for inventory audits, customer minimum-spend rules, tip
 * suggestions, reservation resources, dependent blocks and tee bookings. Every method follows one
 * pattern: it builds a RestRequest from a resource path and HTTP verb taken from RestConfig,
 * attaches the configured key, user-token and (for most calls) POS-version headers, sends query
 * parameters or a JSON body, and starts an asynchronous send. Results never come back as return
 * values; each reply reaches the caller only through the supplied callback. Most methods create
 * their own RestClient against RestConfig.EndPoint, two hand the request to Utility.RequestAPI,
 * and no state is shared between calls.
 */
using Newtonsoft.Json;
using POSApp.Config;
using POSApp.Data.DataModels;
using RestSharp;
using System;
using System.Net;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        #region ICould API Service. 
        /// <summary>
        /// Fetches the products that have not yet been counted for one inventory audit of a club.
        /// It sends a GET with ClubId and InventoryAuditId as query values and returns at once,
        /// before any response exists.
        /// </summary>
        public static void GetNotCountedProductsForInventoryAudit(long? ClubId, int? InventoryAuditId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetNotCountedProductsForInventoryAudit, Method.GET);
            request.AddParameter("ClubId", ClubId);
            // A null audit id is sent as 0 rather than left out, so the server always receives the
            // parameter; for example, a null InventoryAuditId yields InventoryAuditId=0 in the
            // query string.
            request.AddParameter("InventoryAuditId", InventoryAuditId ?? 0);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            // ExecuteAsync returns immediately, and the callback runs later when the response
            // arrives, possibly on another thread. Network failures are reported inside the
            // IRestResponse rather than thrown, so the callback has to check the response status
            // itself.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Removes one customer minimum-spend rule by its id using an HTTP DELETE; the outcome is
        /// seen only in the callback.
        /// </summary>
        public static void DeleteCustomerMinimumSpendRule(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteCustomerMinimumSpendRule, Method.DELETE);
            // On a DELETE this default-type parameter goes into the query string, so an id of 42
            // is sent as id=42 and no request body is sent.
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);

            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sends the rule as JSON to the same RestConfig.SaveCustomerMinimumSpendRule path used for
        /// saving, so updating depends on what the body contains and not on a separate endpoint.
        /// The body is typed as object, so any serializable shape is accepted without compile-time
        /// checking.
        /// </summary>
        public static void UpdateCustomerMinimumSpendRule(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveCustomerMinimumSpendRule, Method.POST);
            // Newtonsoft serializes the object with default settings; a null requestBody becomes
            // the JSON text null rather than raising an error here.
            string json = JsonConvert.SerializeObject(requestBody);
            // With ParameterType.RequestBody the first argument serves as the body's content type,
            // and the serialized string becomes the raw POST body.
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // Content-Type is also set explicitly as a header, alongside the content type already
            // given with the body parameter.
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Restores an archived customer with a PUT carrying a JSON body. Unlike most methods here,
        /// it builds no RestClient and does not set the base address; it passes the prepared
        /// request to Utility.RequestAPI.
        /// </summary>
        public static void UnArchiveCustomer(object body, Action<IRestResponse> callback)
        {
            var request = new RestRequest(RestConfig.UnArchiveCustomer, Method.PUT);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // Sending, and any handling of the response before the callback sees it, happen inside
            // Utility.RequestAPI.
            Utility.RequestAPI(request, callback);
        }

        /// <summary>
        /// Posts a tip suggestion as JSON and, like UnArchiveCustomer, leaves sending to
        /// Utility.RequestAPI instead of creating a client here.
        /// </summary>
        public static void SaveTipSuggestion(object requestBody, Action<IRestResponse> callback)
        {
            // The body is serialized before the request exists; since RestSharp only reads
            // parameters when the request is sent, the order of the header and body steps makes no
            // difference.
            string json = JsonConvert.SerializeObject(requestBody);
            var request = new RestRequest(RestConfig.SaveTipSuggestion, Method.POST);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            Utility.RequestAPI(request, callback);
        }

        /// <summary>
        /// Lists tip suggestions for a club and location with a GET; both ids are nullable and are
        /// passed to AddParameter unchanged, with no fallback value like the one used for audit
        /// ids.
        /// </summary>
        public static void GetTipSuggestionList(
            long? clubid, long? locationId, Action<IRestResponse> callback
        )
        {
            // A fresh RestClient is made on every call, so nothing such as cookies or base-address
            // changes carries over between calls.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTipSuggestionList, Method.GET);
            request.AddParameter("clubId", clubid);
            request.AddParameter("locationId", locationId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Deletes one tip suggestion by id through the RestConfig.DeleteTipSuggetion path; the
        /// nullable id is passed through without any substitution.
        /// </summary>
        public static void DeleteTipSuggestionById(long? id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteTipSuggetion, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);

            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Requests the resource types for a club with a GET, sending ClubId as a query value.
        /// </summary>
        public static void GetResourceType(long? ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetResourceType, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches the products to reconcile for one inventory audit. It follows the same query
        /// shape as the not-counted and loss/gain lookups, including sending 0 when no audit id is
        /// given.
        /// </summary>
        public static void GetReconcileProductsForInventoryAudit(long? ClubId, int? InventoryAuditId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetReconcileProductsForInventoryAudit, Method.GET);
            request.AddParameter("ClubId", ClubId);
            // A null InventoryAuditId becomes 0 here, the same as in the other two audit lookups.
            request.AddParameter("InventoryAuditId", InventoryAuditId ?? 0);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches the loss and gain products for an audit, with the same ClubId and
        /// InventoryAuditId query pair and the same null-to-0 rule as its sibling audit lookups.
        /// </summary>
        public static void GetLossGainProductsForInventoryAudit(long? ClubId, int? InventoryAuditId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetLossGainProductsForInventoryAudit, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddParameter("InventoryAuditId", InventoryAuditId ?? 0);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves a resource type by posting the serialized body. This request carries the key and
        /// user-token headers but not the POS-version header that most other calls here add.
        /// </summary>
        public static void SaveResourceType(
            object body, Action<IRestResponse> callback
        )
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveResourceType, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            // As in the other JSON posts, the content type is given both with the body parameter
            // and as an explicit header.
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes a resource type by id with a DELETE; the id travels in the query string, for
        /// example id=7.
        /// </summary>
        public static void DeleteResourceType(long Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteResourceType, Method.DELETE);
            request.AddParameter("id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts the policy settings of a resource type as JSON. Like SaveResourceType, it sends
        /// only the key and user-token headers.
        /// </summary>
        public static void SaveResourceTypePolicies(
            object body
        , Action<IRestResponse> callback
        )
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveResourceTypePolicies, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Lists dependent blocks for a club, optionally narrowed to one reservation resource.
        /// clubId is required by the signature, while the resource id may be null.
        /// </summary>
        public static void GetDependentBlocks(long clubId, long? reservationResourceId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetDependentBlocks, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("reservationResourceId", reservationResourceId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes one dependent block by id; the id goes in the query string.
        /// </summary>
        public static void DeleteDependentBlocks(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteDependentBlocks, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // A JSON Content-Type header is set even though this DELETE sends no body.
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves dependent blocks as a JSON POST; like the other resource-type saves, it sends only
        /// the key and user-token headers.
        /// </summary>
        public static void SaveDependentBlocks(
            object body
        , Action<IRestResponse> callback
        )
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveDependentBlocks, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts the counted quantities of an inventory audit as JSON, with the full set of three
        /// configured headers plus Content-Type.
        /// </summary>
        public static void SaveCountedAudit(
            object requestBody
        , Action<IRestResponse> callback
        )
        {
            // The client is created before serialization, but nothing is sent until ExecuteAsync,
            // so the order of these steps has no effect on the request.
            var client = new RestClient(RestConfig.EndPoint);
            string json = JsonConvert.SerializeObject(requestBody);
            var request = new RestRequest(RestConfig.SaveCountedAudit, Method.POST);
            request.AddParameter("application/json", json, ParameterType.RequestBody);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Runs a product search for an inventory audit by posting the search criteria as a JSON
        /// body. This search, and the other audit searches below, use POST even though they only
        /// read data, so the criteria go in the body rather than the URL.
        /// </summary>
        public static void SearchProductsForInventoryAudit(
            object body
        , Action<IRestResponse> callback
        )
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SearchProductsForInventoryAudit, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches the reservation resources of a club with a GET, sending ClubId as a query value.
        /// </summary>
        public static void GetResource(long? ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetResource, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves a reservation resource by posting its serialized form with all three configured
        /// headers.
        /// </summary>
        public static void SaveResource(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveResource, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Searches among the not-counted products of an audit, posting the criteria as JSON to its
        /// own endpoint.
        /// </summary>
        public static void SearchProductsForNotCounted(
            object body
        , Action<IRestResponse> callback
        )
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SearchProductsForNotCounted, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Searches the products to be reconciled, with the same JSON-post shape as the other audit
        /// searches and differing only in the endpoint.
        /// </summary>
        public static void SearchProductsForReconcile(
            object body
        , Action<IRestResponse> callback
        )
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SearchProductsForReconcile, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes a reservation resource by id, sent as a query value on a DELETE.
        /// </summary>
        public static void DeleteResource(long Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteResource, Method.DELETE);
            request.AddParameter("id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches resources together with their types for a club in a single GET.
        /// </summary>
        public static void GetResourcesAndType(long? ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetResourcesAndType, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Creates tee bookings for a reservation. Unlike the other save methods, this one takes a
        /// typed TeeBookingRequestBody, so the JSON shape follows that model's serialized
        /// properties.
        /// </summary>
        public static void AddReservationTeeBookings(TeeBookingRequestBody teeBookingRequestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddReservationTeeBookings, Method.POST);
            string json = JsonConvert.SerializeObject(teeBookingRequestBody);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts an updated tee booking to its own update endpoint. The parameter is a plain
        /// object, so the caller decides the JSON shape.
        /// </summary>
        public static void UpdateReservationTeeBooking(object teeBookingRequestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateReservationTeeBookings, Method.POST);
            string json = JsonConvert.SerializeObject(teeBookingRequestBody);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Searches the gain and loss products of an audit by posting the search criteria as JSON.
        /// </summary>
        public static void SearchProductsForGainLoss(
            object body
        , Action<IRestResponse> callback
        )
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SearchProductsForGainLoss, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Searches products while an audit is being counted, posting the criteria as JSON to its
        /// own endpoint.
        /// </summary>
        public static void SearchProductsForInventoryAuditCount(
            object body
        , Action<IRestResponse> callback
        )
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SearchProductsForInventoryAuditCount, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Asks the server for the price of a tee booking. Every argument becomes a query parameter
        /// on a GET, and the price comes back only in the callback's response body. This request
        /// carries no POS-version header.
        /// </summary>
        public static void GetResevationTeeBookingPrice(int customerId
                                                    , long courseId
                                                    , long clubId
                                                    , string reservedTime
                                                    , TimeSpan EndTime
                                                    , int hole
                                                    , string reservationResourceId
                                                    , int teebookingId
                                                    , int rackRateId
                                                    , int classRuleId
                                                    , Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetResevationTeeBookingPrice, Method.GET);
            // The query names are spelled exactly as the server expects to receive them
            // (customerid and teebookingid in lower case), independently of the C# parameter
            // names, so renaming arguments here does not change the query.
            request.AddParameter("customerid", customerId);
            request.AddParameter("courseId", courseId);
            request.AddParameter("clubId", clubId);
            // reservedTime is already a string and is passed through unchanged, so its format is
            // whatever the caller supplies.
            request.AddParameter("reservedTime", reservedTime);
            // The TimeSpan is turned into text by its default string form, so an end time of two
            // thirty in the afternoon is sent as 14:30:00.
            request.AddParameter("endTime", EndTime);
            request.AddParameter("hole", hole);
            request.AddParameter("teebookingid", teebookingId);
            // reservationResourceId is a string here, not a number as in GetDependentBlocks, so it
            // is sent exactly as given.
            request.AddParameter("reservationResourceId", reservationResourceId);
            request.AddParameter("rackRateId", rackRateId);
            request.AddParameter("classRuleId", classRuleId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);

            // A JSON Content-Type header is added even though this GET has no body.
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion
    }
}

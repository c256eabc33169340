/*
 * Holds the customer and membership calls of the data layer, each a static method that builds one
 * RestSharp request against RestConfig.EndPoint and fires it asynchronously. GET methods turn
 * their arguments into query parameters. Most POST methods serialize an untyped object with
 * Newtonsoft and send it as the JSON body. Calls keep no shared state between them; each makes a
 * fresh client and request. Headers come from RestConfig, with two exceptions:
 * CustomerLoyaltyAdjustment adds no POS version header, and
 * GetMemberListForMultipleMemberAdjustment takes its user token from the caller. Results are never
 * parsed here; the callback receives the raw IRestResponse.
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
        /// Posts the caller's object as JSON to the loyalty adjustment resource, with the response
        /// going straight to the callback.
        /// </summary>
        public static void CustomerLoyaltyAdjustment(object body, Action<IRestResponse> callback)
        {
            // A new RestClient is made on every call, so nothing such as cookies or connection
            // settings carries from one request to the next through this class.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CustomerLoyaltyAdjustment, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            // The serialized JSON is attached as the request body with content type
            // application/json, instead of being sent as form or query fields.
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            // Only the API key, user token and content type are set here; unlike the other calls
            // in this class, no POS version header is added.
            request.AddHeader("Content-Type", "application/json");
            // ExecuteAsync does not block; the callback runs once the server answers or the call
            // fails, with the failure described on the response.
            client.ExecuteAsync(request, callback);
        }
    
        /// <summary>
        /// Same JSON POST pattern as the other sub-account calls; only the resource path from
        /// RestConfig differs.
        /// </summary>
        public static void AddSearchSubAccountDetailsPopup(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddSearchSubAccountDetailsPopup, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts sub-account details as a JSON body; the shape of the object is whatever the caller
        /// built, since the parameter is typed as object.
        /// </summary>
        public static void AddSubAccountDetails(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddSubAccountDetails, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Identical request shape to AddSubAccountDetails, sent to the separate popup resource.
        /// </summary>
        public static void AddSubAccountDetailsPopup(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddSubAccountDetailsPopup, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sends the new membership as JSON; any ID the server assigns is only in the response body
        /// given to the callback.
        /// </summary>
        public static void CreateNewMembership(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CreateNewMembership, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Edits go through POST, not PUT, with the full object serialized as the body.
        /// </summary>
        public static void EditSubAccountDetails(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditSubAccountDetails, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Three query parameters on a GET; memberShipId is a string here while other calls take
        /// numeric membership IDs, so the caller must pass the textual form the server expects.
        /// </summary>
        public static void GetAllMinimumSpenRuleMembershipHistory(long customerId, long courseId, string memberShipId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetAllMinimumSpenRuleMembershipHistory, Method.GET);
            request.AddParameter("customerId", customerId);
            request.AddParameter("courseId", courseId);
            request.AddParameter("memberShipId", memberShipId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Paged GET: for clubId 5, page 2, pageSize 20 and searchText golf the query string
        /// carries clubId=5, page=2, pageSize=20 and searchText=golf on the
        /// RestConfig.GetCampaignHistory resource.
        /// </summary>
        public static void GetCampaignHistory(long clubId, int page, int pageSize, string searchText, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCampaignHistory, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("searchText", searchText);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Takes the same four parameters as GetCampaignHistory and sends them to the separate
        /// RestConfig.GetCampaignHistory1 resource.
        /// </summary>
        public static void GetCampaignHistory1(long clubId, int page, int pageSize, string searchText, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCampaignHistory1, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("searchText", searchText);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Single numeric membership ID as a query parameter; the class list comes back in the raw
        /// response.
        /// </summary>
        public static void GetClassesByMembershipId(long membershipId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetClassesByMembershipId, Method.GET);
            request.AddParameter("membershipId", membershipId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Two-filter form of the customer class lookup; the GetCustomerClasses2 and
        /// GetCustomerClasses3 variants use other resources and more filters.
        /// </summary>
        public static void GetCustomerClasses(long customerId, long courseId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomerClasses, Method.GET);
            request.AddParameter("customerId", customerId);
            request.AddParameter("courseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// customerId is nullable here, so a lookup can be made by customer group and course
        /// without a specific customer; the group and course IDs are always sent.
        /// </summary>
        public static void GetCustomerClasses2(long customerGroupId, long courseId, long? customerId, bool isArchived, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomerClasses2, Method.GET);
            request.AddParameter("customerGroupId", customerGroupId);
            request.AddParameter("courseId", courseId);
            request.AddParameter("customerId", customerId);
            request.AddParameter("isArchived", isArchived);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches the dashboard data for one customer, with the customer ID as the only query
        /// parameter.
        /// </summary>
        public static void GetCustomerProfileDashboardData(long customerId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomerProfileDashboardData, Method.GET);
            request.AddParameter("customerId", customerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The only call here with no parameters; only the headers and the resource path from
        /// RestConfig define the request.
        /// </summary>
        public static void GetFrequency(Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetFrequency, Method.GET);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Every filter is nullable and is added even when null; page and pageSize as int? let the
        /// caller leave paging to the server.
        /// </summary>
        public static void GetInvoiceForMember(long? membershipId, string fromDate, string toDate, int? page, int? pageSize, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetInvoiceForMember, Method.GET);
            request.AddParameter("membershipId", membershipId);
            request.AddParameter("fromDate", fromDate);
            request.AddParameter("toDate", toDate);
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Overload on the same resource as the one above that also sends searchTerm and
        /// isPaymentDue; C# picks between them by argument list, so the string first argument
        /// selects this one.
        /// </summary>
        public static void GetInvoiceForMember(string searchTerm, long? membershipId, string fromDate, string toDate, int? page, int? pageSize, int? isPaymentDue, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetInvoiceForMember, Method.GET);
            request.AddParameter("searchTerm", searchTerm);
            request.AddParameter("membershipId", membershipId);
            request.AddParameter("fromDate", fromDate);
            request.AddParameter("toDate", toDate);
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("isPaymentDue", isPaymentDue);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Dates travel as strings, so their format is whatever the caller passes; filterOnDate is
        /// an int? flag sent as a query parameter alongside them.
        /// </summary>
        public static void GetInvoiceForMembershipHistory(string searchTerm, long membershipId, long clubId, string startDate, string endDate, int? page, int? pageSize, int? filterOnDate, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetInvoiceForMembershipHistory, Method.GET);
            request.AddParameter("searchTerm", searchTerm);
            request.AddParameter("membershipId", membershipId);
            request.AddParameter("clubId", clubId);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("filterOnDate", filterOnDate);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Unlike the invoice-for-member calls, page and pageSize here are plain ints, so they are
        /// always sent with a value.
        /// </summary>
        public static void GetInvoicesListDetails(string searchText, long clubId, string fromDate, string toDate, int page, int pageSize, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetInvoicesListDetails, Method.GET);
            request.AddParameter("searchText", searchText);
            request.AddParameter("clubId", clubId);
            request.AddParameter("fromDate", fromDate);
            request.AddParameter("toDate", toDate);
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Template list for one club, selected by clubId alone.
        /// </summary>
        public static void GetListOfTemplates(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetListOfTemplates, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// POST with a JSON body whose user-token header comes from the apiUserToken argument
        /// instead of RestConfig, so a token other than the configured one can be used for this
        /// call.
        /// </summary>
        public static void GetMemberListForMultipleMemberAdjustment(object body, string apiUserToken, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMemberListForMultipleMemberAdjustment, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            // Swapping this back to RestConfig.APIUserTokenValue would change which user the
            // server sees for this request.
            request.AddHeader(RestConfig.APIUserTokenKey, apiUserToken);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Both the group ID and the role string are sent as query parameters, with the ID left
        /// nullable.
        /// </summary>
        public static void GetMembershipGroupDetail(long? membershipGroupId, string membershipGroupRole, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMembershipGroupDetail, Method.GET);
            request.AddParameter("membershipGroupId", membershipGroupId);
            request.AddParameter("membershipGroupRole", membershipGroupRole);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The primary membership is identified by string here, paired with a numeric course ID.
        /// </summary>
        public static void GetMembershipHistorySitterDetail(long courseId, string primaryMembershipId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMembershipHistorySitterDetail, Method.GET);
            request.AddParameter("courseId", courseId);
            request.AddParameter("primaryMembershipId", primaryMembershipId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Widest filter set in this class, ten query parameters; apart from searchTerm, every
        /// value is a nullable ID, a string or a nullable int, and all are added whatever their
        /// value.
        /// </summary>
        public static void GetMembershipLedgerListByClubId(string searchTerm, long? membershipId, long? clubId, string courseMembershipGroupType, string entityType, int? page, int? pageSize, string startDate, string endDate, int? filterOnDate, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMembershipLedgerListByClubId, Method.GET);
            request.AddParameter("searchTerm", searchTerm);
            request.AddParameter("membershipId", membershipId);
            request.AddParameter("clubId", clubId);
            request.AddParameter("courseMembershipGroupType", courseMembershipGroupType);
            request.AddParameter("entityType", entityType);
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddParameter("filterOnDate", filterOnDate);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Lists the memberships of one customer, selected by customerId.
        /// </summary>
        public static void GetMembershipsByCustomerId(long customerId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMembershipsByCustomerId, Method.GET);
            request.AddParameter("customerId", customerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// membershipId is required and clubId is optional; both go on the query string.
        /// </summary>
        public static void GetRecurringBillingItemsHistory(long membershipId, long? clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetRecurringBillingItemsHistory, Method.GET);
            request.AddParameter("membershipId", membershipId);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sub-member lookup keyed only by the primary membership ID string.
        /// </summary>
        public static void GetSubmemberDetails(string primaryMembershipId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetSubmemberDetails, Method.GET);
            request.AddParameter("primaryMembershipId", primaryMembershipId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The only POST here without a JSON body: the wallet ID is added as a plain parameter,
        /// while the Content-Type header still says application/json.
        /// </summary>
        public static void RemoveThisCardtoAutoPayData(long customerWalletId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.RemoveThisCardtoAutoPayData, Method.POST);
            // With no ParameterType given, RestSharp treats this as a GetOrPost parameter, so on a
            // POST it is not part of a JSON body.
            request.AddParameter("customerWalletId", customerWalletId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Campaign payload goes as JSON; any send status returned by the server is only visible to
        /// the callback.
        /// </summary>
        public static void SendCampaignData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SendCampaignData, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Customer updates post the whole caller-built object as JSON, so fields the caller leaves
        /// out are simply absent from the body.
        /// </summary>
        public static void UpdateCustomer(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateCustomer, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The invoice ID is nullable and goes on the query string under the name id.
        /// </summary>
        public static void GetInvoiceDetails(long? id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetInvoiceDetails, Method.GET);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Paged search where type narrows what kind of membership data is searched; clubId is
        /// required while page and pageSize may be null.
        /// </summary>
        public static void SearchMembershipDataV2(long clubId, string searchText, string type, int? page, int? pageSize, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SearchMembershipDataV2, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("searchText", searchText);
            request.AddParameter("type", type);
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
    }
}

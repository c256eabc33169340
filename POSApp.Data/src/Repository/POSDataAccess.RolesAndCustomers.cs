/*
 * Wraps calls to a remote REST service covering membership and event charge checks, customer
 * groups, roles, changelogs, missed orders and customer searches. Each static method builds a new
 * RestClient for RestConfig.EndPoint and a RestRequest for a route held in RestConfig. It then
 * adds query parameters or a JSON body, attaches the API key, user token and POS version headers,
 * and sends the request with ExecuteAsync. Results reach the caller only through the supplied
 * callback, which RestSharp invokes with the IRestResponse; no method here inspects status or
 * content. No state is kept between calls beyond the values read from RestConfig, so the methods
 * can be called in any order. Two methods return the RestRequestAsyncHandle so callers can abort
 * the request.
 */
using FileHelpers;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
using RestSharp;
using System;
using System.Threading;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// Asks the service whether a membership is valid for a given charge amount. clubId,
        /// membershipId and amount are GET parameters, which RestSharp appends to the query string
        /// of the RestConfig.MembershipValidity route; the method returns at once and the answer
        /// arrives only via the callback.
        /// </summary>
        public static void CheckMembershipValidity(long clubId, string membershipId, decimal amount, Action<IRestResponse> callback)
        {
            // A fresh client is built on every call, with the base address read from
            // RestConfig.EndPoint at that moment, so a changed endpoint takes effect on the next
            // request; no client is pooled or reused across calls in this file.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MembershipValidity, Method.GET);
            // The key is sent as lower-case "membershipid" while clubId is camel-cased; keys go
            // out exactly as written, so they must match what the service expects.
            request.AddParameter("clubId", clubId);
            request.AddParameter("membershipid", membershipId);
            // The raw decimal is added here, whereas the member-account charge check below passes
            // the amount through ToCurrency first.
            request.AddParameter("amount", amount);
            // These three identification headers (API key, user token, POS version) are repeated
            // in every method here, with names and values read from RestConfig each time a request
            // is built.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // The JSON content type header is set even on GET requests that carry no body.
            request.AddHeader("Content-Type", "application/json");
            // Returns immediately without waiting; the callback receives the IRestResponse when
            // the call ends and may run on a different thread than the caller. Transport failures
            // are reported through the response's status and error fields rather than thrown from
            // here, and because the handle is discarded the caller cannot abort this request.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same shape as the validity check, but aimed at the
        /// MembershipAbilityToChargeToMemberAccount route.
        /// </summary>
        public static void CheckMembershipAbilityToChargeToMemberAccount(long clubId, string membershipId, decimal amount, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MembershipAbilityToChargeToMemberAccount, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("membershipid", membershipId);
            // The amount is passed through ToCurrency from POSApp.Common before being added, so
            // this endpoint receives that method's result instead of the decimal itself; keep it
            // in step with what the service parses.
            request.AddParameter("amount", amount.ToCurrency());
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Event counterpart of the member-account check: the eventId string replaces the
        /// membership id under the key "eventid", and the amount goes in unconverted, as in the
        /// validity check.
        /// </summary>
        public static void CheckEventAbilityToChargeToEventAccount(long clubId, string eventId, decimal amount, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CheckAbilityToEventCharge, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("eventid", eventId);
            request.AddParameter("amount", amount);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// POST with a JSON body: the caller's object is serialized whole, so its property names
        /// and shape define the payload; the method adds no fields and does no validation.
        /// </summary>
        public static void DeleteGroup(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteGroup, Method.POST);
            // Newtonsoft's default settings are used; a null body becomes the literal text null,
            // which is still posted.
            var data = JsonConvert.SerializeObject(body);
            // With ParameterType.RequestBody, RestSharp treats the first argument as the body's
            // content type rather than a parameter name, so the serialized string is sent verbatim
            // as the request body.
            request.AddParameter("application/json", data, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the given object as JSON to the AddCustomerToGroupMember route; the body is built
        /// the same way as in DeleteGroup.
        /// </summary>
        public static void AddCustomerToGroupMember(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddCustomerToGroupMember, Method.POST);
            var data = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", data, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// CustomersGroupId is nullable and is handed to AddParameter as it is, with no check that
        /// a value is present.
        /// </summary>
        public static void GetCustomerGroupMembers(long? CustomersGroupId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomerGroupMembers, Method.GET);
            request.AddParameter("CustomersGroupId", CustomersGroupId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Although this is a lookup, it sends the filter object as a JSON POST body rather than as
        /// query parameters.
        /// </summary>
        public static void GetCustomers(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomers, Method.POST);
            var data = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", data, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Paged lookup of missed orders. fromDate and toDate are strings forwarded unparsed, so
        /// their format is whatever the caller supplies; page and pageSize pass through without
        /// bounds checks.
        /// </summary>
        public static void GetMissedOrders(long clubId, string searchText, string fromDate, string toDate, string type, int page, int pageSize, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMissedOrders, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("searchText", searchText);
            request.AddParameter("fromDate", fromDate);
            request.AddParameter("toDate", toDate);
            request.AddParameter("type", type);
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Unlike most methods here, this returns the RestRequestAsyncHandle from ExecuteAsync,
        /// which lets the caller abort the roles request while it is pending.
        /// </summary>
        public static RestRequestAsyncHandle GetRoles(long? CourseId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetRoles, Method.GET);
            request.AddParameter("CourseId", CourseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource source = new CancellationTokenSource();  
           // The handle only allows the request to be stopped; the callback is still the only
           // route for the result.
           return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// adminUserId is added before clubId; both are GET query values, and the order does not
        /// change which key carries which value.
        /// </summary>
        public static void GetAdditionalRoles(long clubId, long adminUserId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetAdditionalRoles, Method.GET);
            request.AddParameter("adminUserId", adminUserId);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// AddRole, AddRoleSettings and EditRole share one pattern: serialize Body to JSON and POST
        /// it to their own RestConfig route.
        /// </summary>
        public static void AddRole(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddRole, Method.POST);
            var data = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", data, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts role settings; the Body object fully decides the payload.
        /// </summary>
        public static void AddRoleSettings(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddRoleSettings, Method.POST);
            var data = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", data, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The edit is sent with POST rather than PUT, so only the RestConfig.EditRole route
        /// distinguishes it from AddRole.
        /// </summary>
        public static void EditRole(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditRole, Method.POST);
            var data = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", data, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uses the DELETE verb, with the role id added as a plain parameter named "id", against
        /// RestConfig.DeleteRoleDetails.
        /// </summary>
        public static void DeleteRole(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteRoleDetails, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches the event instruction list by POSTing the caller's criteria object as JSON.
        /// </summary>
        public static void GetEventInstructionList(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetInstructionListEventData, Method.POST);
            var data = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", data, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Serializes the account object and POSTs it to RestConfig.SaveBasysData; whatever fields
        /// the object holds are sent as they are.
        /// </summary>
        public static void SaveBasysAccount(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveBasysData, Method.POST);
            var data = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", data, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// DELETE with a nullable parameter keyed "ID" in upper case; a null value is not screened
        /// out before sending.
        /// </summary>
        public static void DeleteCustomerFromGroup(long? ID, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteCustomerFromGroup, Method.DELETE);
            request.AddParameter("ID", ID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Builds a GET for no-show revenue. date, courseId and teebookingId go in as ordinary
        /// parameters, while the two optional ids use AddQueryParameter with an explicit string
        /// conversion.
        /// </summary>
        public static void NoShowRevenueOrder(DateTime date, long courseId, long teeBookingId, long? CurrentPinLockAdminUserId, long? CurrentTerminalId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.NoShowRevenueOrder, Method.GET);
            request.AddParameter("date", date);
            request.AddParameter("courseId", courseId);
            request.AddParameter("teebookingId", teeBookingId);
            // When the nullable has a value it is converted to its string form, e.g. 42 becomes
            // "42"; when it is empty, null is passed in its place.
            request.AddQueryParameter("CurrentPinLockAdminUserId", CurrentPinLockAdminUserId.HasValue ? CurrentPinLockAdminUserId.Value.ToString() : null);
            request.AddQueryParameter("CurrentTerminalId", CurrentTerminalId.HasValue ? CurrentTerminalId.Value.ToString() : null);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Paged changelog for one record, identified by recordId and the free-text recordType;
        /// pageIndex and pageSize are long here, unlike the int paging in the customer searches.
        /// </summary>
        public static void RecordChangelog(long? recordId, string recordType, long pageIndex, long pageSize, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.RecordChangelog, Method.GET);
            request.AddParameter("recordId", recordId);
            request.AddParameter("recordType", recordType);
            request.AddParameter("pageIndex", pageIndex);
            request.AddParameter("pageSize", pageSize);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Inventory changelog lookup that, unlike RecordChangelog, POSTs its criteria as a JSON
        /// body.
        /// </summary>
        public static void GetRecordChangelogforInventry(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetRecordChangelogforInventry, Method.POST);
            var data = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", data, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Paged customer listing for a group. No Content-Type header is added, and the headers are
        /// set before the parameters; the order does not matter because RestSharp assembles the
        /// request only when it executes.
        /// </summary>
        public static void GetAllCustomers(long customersGroupId, string searchString, int pageIndex, int pageSize, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetAllCustomers, Method.GET);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("customersGroupId", customersGroupId);
            request.AddParameter("searchString", searchString);
            request.AddParameter("pageIndex", pageIndex);
            request.AddParameter("pageSize", pageSize);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Takes only clubId, and no Content-Type header is added here either.
        /// </summary>
        public static void GetCustomerToMerge(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomergeToMerge, Method.GET);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("clubId", clubId);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Despite the singular method name, the request goes to RestConfig.GetAllCustomer and is
        /// keyed only by customersGroupId.
        /// </summary>
        public static void GetCustomer(long customersGroupId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetAllCustomer, Method.GET);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("customersGroupId", customersGroupId);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Paged event communication list keyed by eventId, with page index and size passed through
        /// unchecked.
        /// </summary>
        public static void GetEventCommunicationList(long eventId, int pageIndex, int pageSize, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetEventComunicationData, Method.GET);
            request.AddParameter("eventId", eventId);
            request.AddParameter("pageIndex", pageIndex);
            request.AddParameter("pageSize", pageSize);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Customer search against RestConfig.Customerdata. The argument names differ from the keys
        /// sent: searchTextBoxVar goes out as "searchText" and currentPage as "page".
        /// </summary>
        public static void SearchCustomer2(string searchTextBoxVar, long courseId, string sorting, int currentPage, int pageSize, string order, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.Customerdata, Method.GET);
            request.AddParameter("searchText", searchTextBoxVar);
            request.AddParameter("courseId", courseId);
            request.AddParameter("sorting", sorting);
            request.AddParameter("page", currentPage);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("order", order);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same request as SearchCustomer2 plus a showOnlyMembers flag, so both variants hit the
        /// same route and differ only by that extra key.
        /// </summary>
        public static void SearchCustomer3(string searchTextBoxVar, long courseId, string sorting, int currentPage, int pageSize, string order, bool showOnlyMembers, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.Customerdata, Method.GET);
            request.AddParameter("searchText", searchTextBoxVar);
            request.AddParameter("courseId", courseId);
            request.AddParameter("sorting", sorting);
            request.AddParameter("page", currentPage);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("order", order);
            // A bool added through AddParameter is sent in its string form, so the service
            // receives True or False.
            request.AddParameter("showOnlyMembers", showOnlyMembers);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Third search variant on the same Customerdata route. It adds isDeleted instead of
        /// showOnlyMembers and returns the async handle, so a caller can abort a pending search
        /// before issuing another.
        /// </summary>
        public static RestRequestAsyncHandle SearchCustomerTask(string searchTextBoxVar, long courseId, string sorting, int currentPage, int pageSize, string order, bool isDeleted, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.Customerdata, Method.GET);
            request.AddParameter("searchText", searchTextBoxVar);
            // isDeleted is added before the other keys; parameter order affects only the order of
            // the query string, not the values.
            request.AddParameter("isDeleted", isDeleted);
            request.AddParameter("courseId", courseId);
            request.AddParameter("sorting", sorting);
            request.AddParameter("page", currentPage);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("order", order);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource source = new CancellationTokenSource();
           // As in GetRoles, the returned handle is the caller's only way to cancel this search.
           return client.ExecuteAsync(request, callback);
        }

    }
}

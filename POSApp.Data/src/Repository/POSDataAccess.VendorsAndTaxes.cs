/*
 * Sends requests to a back-end REST service for vendors, purchase invoices, tax types and groups,
 * tee-booking bulk actions, calendar events and golf-league check-ins. Every method follows one
 * pattern: it creates a fresh RestClient on RestConfig.EndPoint, builds a RestRequest for a
 * resource path taken from RestConfig, adds query or JSON-body data, attaches the same four
 * headers, and starts the call with ExecuteAsync. No method waits for or parses the response. Each
 * returns as soon as the request is started and hands the raw IRestResponse to the caller's
 * callback, which must do any status checking and deserialization. The class keeps no state
 * between calls.
 */
using Newtonsoft.Json;
using POSApp.Config;
using RestSharp;
using System;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// Paged vendor list for one club, filtered by searchtext. currentpage and pagesize are
        /// passed through unchanged, so whether pages count from zero or one is decided by the
        /// server.
        /// </summary>
        public static void GetVendors(long? clubId, string searchtext,int currentpage,int? pagesize, Action<IRestResponse> callback)
        {
            // A new client is built per call rather than reused, so the endpoint is read again
            // from RestConfig each time a request is made.
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.Vendors, Method.GET);
            // For a GET, RestSharp turns each of these parameters into a query-string pair named
            // exactly as written. The casing here, such as "Page" and "PageSize", is therefore
            // what the server receives.
            request.AddParameter("clubId", clubId);
            request.AddParameter("searchTerm", searchtext);
            request.AddParameter("Page", currentpage);
            request.AddParameter("PageSize", pagesize);
            // The three RestConfig headers carry the API key, the user token value and the POS
            // version. Content-Type is set to JSON on every request, including GETs that send no
            // body.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // ExecuteAsync returns at once and the callback runs later with the response. Failed
            // or timed-out calls are reported through the response rather than thrown here, so
            // callers should check the response status.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Unfiltered vendor list for a club. It uses the same resource as the paged overload but
        /// sends only clubId, leaving paging and search to the server's defaults.
        /// </summary>
        public static void GetVendors(long? clubId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.Vendors, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Builds exactly the same request as the two-argument GetVendors overload: same resource,
        /// same clubId parameter, same headers. Only the method name differs.
        /// </summary>
        public static void GetVendorsForInvoice(long? clubId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.Vendors, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Vendor search against the separate SearchVendors resource. It sends clubId and
        /// searchTerm with no paging values.
        /// </summary>
        public static void SearchVendors(long? clubId, string searchTerm,Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SearchVendors, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("searchTerm", searchTerm);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Paged purchase-invoice list for a date range. The dates are strings sent as given, so
        /// the caller must format them the way the server parses them. Paging uses lowercase "page"
        /// and "pageSize", unlike GetVendors.
        /// </summary>
        public static void GetPurchaseInvoice(long? clubId, string startDate,string endDate,int currentpage, int? pagesize, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetPurchaseInvoice, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddParameter("page", currentpage);
            request.AddParameter("pageSize", pagesize);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Tax list for a club. Unlike the vendor calls, clubId is a non-nullable long here, so a
        /// club id must always be supplied.
        /// </summary>
        public static void GetTaxesList(long clubId,Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTaxesList, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// POSTs requestBody as JSON to the SaveTaxType resource. Newtonsoft serializes whatever
        /// object is passed, anonymous types included, and a null body is sent as the JSON literal
        /// null.
        /// </summary>
        public static void SaveTaxType(object requestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            string JsonBody = JsonConvert.SerializeObject(requestBody);
            var request = new RestRequest(RestConfig.SaveTaxType, Method.POST);
            // Registering the body under the name "application/json" with
            // ParameterType.RequestBody makes RestSharp send the string as the raw request body
            // instead of as a form field.
            request.AddParameter("application/json", JsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// POSTs requestBody as JSON to the CreateGroupList resource. As with SaveTaxType, the body
        /// is typed as object, so its shape is entirely the caller's responsibility.
        /// </summary>
        public static void CreateGroupList(object requestBody,Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            string JsonBody = JsonConvert.SerializeObject(requestBody);
            var request = new RestRequest(RestConfig.CreateGroupList, Method.POST);
            request.AddParameter("application/json", JsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sends the group id by GET to the ValidateDeleteTaxGroup resource. It issues no DELETE
        /// itself.
        /// </summary>
        public static void ValidateDeleteTaxGroup(long id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ValidateDeleteTaxGroup, Method.GET);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Sends an HTTP DELETE for the tax group id. Nothing here requires ValidateDeleteTaxGroup
        /// to have run first; the two are independent requests, so any check-before-delete order
        /// must be kept by the caller.
        /// </summary>
        public static void DeleteTaxGroup(long id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteTaxGroup, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// GET to the ValidateDeleteTaxType resource with the tax type id. It is the tax-type
        /// counterpart of ValidateDeleteTaxGroup.
        /// </summary>
        public static void ValidateDeleteTaxType(long id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ValidateDeleteTaxType, Method.GET);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// HTTP DELETE for a tax type id. Like DeleteTaxGroup, it does not itself call the matching
        /// validate method.
        /// </summary>
        public static void DeleteTaxType(long id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteTaxType, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Tax group list for a club, sent as a GET with a required, non-nullable clubId.
        /// </summary>
        public static void GetTaxesGroupLists(long clubId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTaxesGroupLists, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Unpaged search on the same GetPurchaseInvoice resource used for listing. It adds
        /// searchTerm to the date range and sends no page or pageSize, so the server decides how
        /// many rows come back.
        /// </summary>
        public static void SearchPurchaseInvoiceData(long? clubId, string searchTerm, string startDate, string endDate, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetPurchaseInvoice, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("searchTerm", searchTerm);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// POSTs Body, serialized with Newtonsoft, as the raw JSON body to the
        /// AddPurchaseInvoiceDetails resource. No fields are checked before sending.
        /// </summary>
        public static void AddPurchaseInvoiceData(object Body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddPurchaseInvoiceDetails, Method.POST);
            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Tax management report for a club over a date range. Unlike every other method in this
        /// class, it returns the RestRequestAsyncHandle from ExecuteAsync, so the caller keeps a
        /// reference to the request while it is pending, for example to abort it before starting
        /// another.
        /// </summary>
        public static RestRequestAsyncHandle GetTaxManagementReportData(long clubId, string startDate, string endDate, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTaxManagementReportDetails, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // The handle is the only way a caller can cancel this request once it has been
            // started.
            RestRequestAsyncHandle handle = client.ExecuteAsync(request, callback);
            return handle;
        }

        /// <summary>
        /// Paged variant of SearchPurchaseInvoiceData. It sends the same query plus page and
        /// pageSize, with the same lowercase names as GetPurchaseInvoice.
        /// </summary>
        public static void SearchPurchaseInvoiceData(long? clubId, string searchTerm, string startDate, string endDate, int currentpage, int? pagesize, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetPurchaseInvoice, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("searchTerm", searchTerm);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddParameter("page", currentpage);
            request.AddParameter("pageSize", pagesize);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// POSTs requestBody as JSON to the TeeBookingMultipleCheckin resource. Here the body is
        /// serialized before the client is created; the two steps do not depend on each other, so
        /// the order has no effect.
        /// </summary>
        public static void TeeBookingMultipleCheckin(object requestBody, Action<IRestResponse> callback)
        {
            string JsonBody = JsonConvert.SerializeObject(requestBody);
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookingMultipleCheckin, Method.POST);
            request.AddParameter("application/json", JsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Bulk tee-booking cancel, sent as a POST with a JSON body rather than an HTTP DELETE.
        /// Everything the server needs must therefore be in the body.
        /// </summary>
        public static void TeeBookingMultipleCancel(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookingMultipleCancel, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same request shape as TeeBookingMultipleCancel but aimed at the
        /// TeeBookingMultipleCancelv2 resource. Callers choose the endpoint by choosing the method.
        /// </summary>
        public static void TeeBookingMultipleCancelV2(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookingMultipleCancelv2, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// POSTs body as JSON to the MultipleNoShowRevenue resource. It also sends the pin-lock
        /// admin user id and terminal id as separate values outside the body.
        /// </summary>
        public static void MultipleNoShowRevenue(object body, long? CurrentPinLockAdminUserId, long? CurrentTerminalId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MultipleNoShowRevenue, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            // AddQueryParameter puts these values in the URL even though this is a POST with a
            // JSON body. When an id has no value, ?.ToString() yields null rather than an empty
            // string.
            request.AddQueryParameter("CurrentPinLockAdminUserId", CurrentPinLockAdminUserId?.ToString());
            request.AddQueryParameter("CurrentTerminalId", CurrentTerminalId?.ToString());
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Bulk tee-booking delete, sent as a POST with a JSON body to the TeeBookingMultipleDelete
        /// resource rather than as an HTTP DELETE.
        /// </summary>
        public static void TeeBookingMultipleDelete(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookingMultipleDelete, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// HTTP DELETE for a calendar event id. The id is nullable, and a null value is passed to
        /// RestSharp unchanged.
        /// </summary>
        public static void DeleteCalendarEvent(long? id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteCalendarEvent, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Golf-league check-in details for one event on one date. checkinDate is a string sent as
        /// the "CheckinDate" parameter, so its format is up to the caller.
        /// </summary>
        public static void GetGolfLeagueCheckinsDetails(long eventId, string checkinDate, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGolfLeagueCheckinsDetails, Method.GET);
            request.AddParameter("eventId", eventId);
            request.AddParameter("CheckinDate", checkinDate);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Check-in details from the separate GetGolfLeagueCheckinsDetails2 resource. It is keyed
        /// by eventId and a nullable eventScheduleId instead of a date.
        /// </summary>
        public static void GetGolfLeagueCheckinsDetails2(long eventId, long? eventScheduleId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGolfLeagueCheckinsDetails2, Method.GET);
            request.AddParameter("eventId", eventId);
            request.AddParameter("eventScheduleId", eventScheduleId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Fetches the golf-league check-in list with a POST, so its request data travels in the
        /// JSON body instead of the query string.
        /// </summary>
        public static void GetGolfLeagueCheckinsList(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGolfLeagueCheckinsList, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// POSTs body as JSON to the SaveGolfLeagueCheckinsDetails resource. The callback receives
        /// the raw response, so success must be judged from its status there.
        /// </summary>
        public static void SaveGolfLeagueCheckinsDetails(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveGolfLeagueCheckinsDetails, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
    }
}

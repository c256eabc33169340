/*
 * Wraps individual endpoints of the POS REST API for lottery, voucher type departments, tee
 * shotgun bookings, purchase orders, bulk imports and several other features, as static methods
 * that keep no state between calls. Each method builds one RestSharp request from a route held in
 * RestConfig and adds the API key and user token headers, plus the POS version header in most
 * methods. Object bodies are serialized to JSON with Newtonsoft. The request is then sent
 * asynchronously, either through a new RestClient or, in two methods, through Utility.RequestAPI.
 * Header values and routes are read from RestConfig at the moment of each call, so those settings
 * must be in place before any method here runs. Callers get results only through their callback.
 */
using POSApp.Config;
using POSApp.Data.DataModels;
using RestSharp;

namespace POSApp.Data.Repository
{
    /// <summary>
    /// Partial class of <see cref="POSDataAccess"/>.
    ///
    /// Defines the data-access surface used by the POS layer.
    /// All methods delegate to the POS REST API and expose the
    /// raw <see cref="IRestResponse"/> to the callback
    /// so callers can handle errors or timeouts themselves.
    /// </summary>
    public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// Submits a credit book multiple distribution payment.
        /// </summary>
        /// <param name="body">Request body to be serialized to JSON.</param>
        /// <param name="callback">Invoked with the raw API response.</param>
        public static void CreditbookmultipledistributionPayment(object body, System.Action<IRestResponse> callback)
        {
            // A new RestClient bound to RestConfig.EndPoint is built on every call and nothing is
            // cached, so a changed endpoint setting takes effect on the next request without any
            // reset.
            var client = new RestSharp.RestClient(RestConfig.EndPoint);

            var request = new RestSharp.RestRequest(RestConfig.CreditBookmultipledistributionPayment, RestSharp.Method.POST);
            // Newtonsoft default settings are used, so property names come from the body's runtime
            // type or its JSON attributes. A null body serializes to the text null, and that text
            // is posted as the body.
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            // With ParameterType.RequestBody, RestSharp uses the parameter name as the body's
            // content type, so "application/json" labels the raw JSON string as the request body
            // instead of creating a form field.
            request.AddParameter("application/json", json, RestSharp.ParameterType.RequestBody);
            // The API key, user token and POS version headers are read from RestConfig when this
            // line runs; the same group of headers is repeated in nearly every method below.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // The method returns as soon as the request is queued, before any response arrives;
            // the handle RestSharp returns is discarded here, so the request cannot be cancelled
            // from the caller's side.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Gets list of roles (with active flag) for a given course sub-department.
        /// </summary>
        /// <param name="courseID">Course identifier (optional).</param>
        /// <param name="subDepartmentID">Sub-department identifier.</param>
        /// <param name="callback">Invoked with the raw API response.</param>
        /// <returns>
        /// The <see cref="RestSharp.RestRequestAsyncHandle"/> for the request.
        /// </returns>
        public static RestSharp.RestRequestAsyncHandle GetActiveRolesforSubDept(long? courseID, long subDepartmentID, System.Action<IRestResponse> callback)
        {
            var client = new RestSharp.RestClient(RestConfig.EndPoint);
            // For a GET request, RestSharp sends untyped AddParameter values as query-string
            // pairs, so the two ids below travel in the URL, not in a body.
            var request = new RestSharp.RestRequest(RestConfig.GetActiveRolesforSubDept, RestSharp.Method.GET);
            // courseID is nullable and goes to RestSharp unchecked; whatever a null value produces
            // on the wire is left to RestSharp and the server.
            request.AddParameter("courseID", courseID);
            request.AddParameter("subDepartmentID", subDepartmentID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            // Unlike the other methods in this class, the RestRequestAsyncHandle is returned,
            // which lets the caller abort the pending request, for example when the screen that
            // asked for the roles is closed.
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves/activates roles for a given club's sub-department.
        /// </summary>
        /// <param name="clubId">Club identifier used to build the route segment.</param>
        /// <param name="body">Request body to be serialized to JSON.</param>
        /// <param name="callback">Invoked with the raw API response.</param>
        public static void SaveSubDepartmentRoleActive(long clubId, object body, System.Action<IRestResponse> callback)
        {
            var client = new RestSharp.RestClient(RestConfig.EndPoint);

            // The PUT route comes from RestConfig and is treated as a template; the two
            // AddUrlSegment calls below fill placeholders in it by name.
            var request = new RestSharp.RestRequest(RestConfig.SaveSubDepartmentRoleActive, RestSharp.Method.PUT);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            // Replaces a {ClubId} placeholder in the route; with clubId 42 the segment becomes 42.
            // If the configured route has no such placeholder, the club id is not sent at all,
            // because it is not added anywhere else.
            request.AddUrlSegment("ClubId", clubId.ToString());
            // Fills a placeholder named SaveActiveUserRoleforSubDept with exactly that same text,
            // so after substitution the path carries this word as a fixed segment.
            request.AddUrlSegment("SaveActiveUserRoleforSubDept", "SaveActiveUserRoleforSubDept");
            request.AddParameter("application/json", json, RestSharp.ParameterType.RequestBody);
            // No POS version header is added in this method, unlike the GET counterpart above.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Edits a punch card.
        /// </summary>
        /// <param name="body">Request body to be serialized to JSON.</param>
        /// <param name="callback">Invoked with the raw API response.</param>
        public static void EditPunchCard(object body, System.Action<IRestResponse> callback)
        {
            var client = new RestSharp.RestClient(RestConfig.EndPoint);

            // The body is typed as object, so its shape is entirely up to the caller; nothing here
            // validates it before it is serialized and posted.
            var request = new RestSharp.RestRequest(RestConfig.PunchCardEdit, RestSharp.Method.POST);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, RestSharp.ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            // Like SaveSubDepartmentRoleActive, this request carries no POS version header.
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #region Voucher Type Department Management

        /// <summary>
        /// Gets the list of Voucher Type Department options for a club and voucher type.
        /// </summary>
        public static void GetVoucherTypeDepartmentLoadList(long? clubId, long? voucherTypeId, string voucherType, System.Action<IRestResponse> callback)
        {
            RestSharp.RestClient client = new RestSharp.RestClient(RestConfig.EndPoint);

            // The request is created without a method and Method is set on the next line; the
            // effect is the same as passing Method.GET to the constructor, as other methods do.
            RestSharp.RestRequest request = new RestSharp.RestRequest(RestConfig.GetVoucherTypeDepartmentLoadList);
            request.Method = RestSharp.Method.GET;
            // clubId and voucherTypeId are both nullable here and are passed on unchecked;
            // together with voucherType they become query-string parameters of the GET.
            request.AddParameter("clubId", clubId);
            request.AddParameter("voucherTypeId", voucherTypeId);
            request.AddParameter("voucherType", voucherType);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Gets the existing list of Voucher Type Department mappings for a club and voucher type.
        /// </summary>
        public static void GetVoucherTypeDepartmentGetExistingList(long? clubId, long voucherTypeId, string voucherType, System.Action<IRestResponse> callback)
        {
            RestSharp.RestClient client = new RestSharp.RestClient(RestConfig.EndPoint);

            RestSharp.RestRequest request = new RestSharp.RestRequest(RestConfig.GetVoucherTypeDepartmentGetExistingList);
            request.Method = RestSharp.Method.GET;
            // Same query parameters as the load-list call, except that voucherTypeId is a required
            // long here, so an existing-mapping lookup always carries a concrete voucher type id.
            request.AddParameter("clubId", clubId);
            request.AddParameter("voucherTypeId", voucherTypeId);
            request.AddParameter("voucherType", voucherType);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves Voucher Type Department mappings.
        /// </summary>
        public static void SaveVoucherTypeDepartment(object requestBody, System.Action<IRestResponse> callback)
        {
            // The body is serialized before the request exists. This method creates no RestClient;
            // choosing the client and endpoint is left to Utility.RequestAPI.
            var requestJson = Newtonsoft.Json.JsonConvert.SerializeObject(requestBody);
            var request = new RestSharp.RestRequest(RestConfig.SaveVoucherTypeDepartment);
            request.Method = RestSharp.Method.POST;
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // No explicit Content-Type header is added here; the JSON content type comes only from
            // the body parameter's name.
            request.AddParameter("application/json", requestJson, RestSharp.ParameterType.RequestBody);
            // Sending is delegated together with the caller's callback, so whatever
            // Utility.RequestAPI does with the response decides what the callback receives.
            Utility.RequestAPI(request, callback);
        }

        /// <summary>
        /// Deletes a Voucher Type Department by Id.
        /// </summary>
        public static void DeleteVoucherTypeDepartmentById(long? id, System.Action<IRestResponse> callback)
        {
            var client = new RestSharp.RestClient(RestConfig.EndPoint);
            // The DELETE route comes from RestConfig; the id goes as a plain parameter rather than
            // as a URL segment.
            var request = new RestSharp.RestRequest(RestConfig.DeleteVoucherTypeDepartment);
            request.Method = RestSharp.Method.DELETE;
            // id is nullable and is passed unchecked, so a null id still results in a request
            // being sent.
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);

            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves defaults configuration.
        /// </summary>
        /// <param name="Body">Request body to be serialized to JSON.</param>
        public static void SaveDefaults(object Body, System.Action<IRestResponse> callback)
        {
            // The parameter is named Body with a capital letter; it is serialized as-is, so any
            // object the caller passes becomes the saved defaults payload.
            RestSharp.RestClient client = new RestSharp.RestClient(RestConfig.EndPoint);

            RestSharp.RestRequest request = new RestSharp.RestRequest(RestConfig.SaveDefaults, RestSharp.Method.POST);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, RestSharp.ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves lottery data.
        /// </summary>
        /// <param name="body">Request body to be serialized to JSON.</param>
        public static void SaveLotteryData(object body, System.Action<IRestResponse> callback)
        {
            // This POST sends the API key and user token but no POS version header, as do the
            // other lottery list and schedule calls below.
            RestSharp.RestClient client = new RestSharp.RestClient(RestConfig.EndPoint);

            RestSharp.RestRequest request = new RestSharp.RestRequest(RestConfig.SaveLotteryData, RestSharp.Method.POST);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, RestSharp.ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Gets the lottery list.
        /// </summary>
        public static void GetLotteryList(long? courseId, System.Action<IRestResponse> callback)
        {
            var client = new RestSharp.RestClient(RestConfig.EndPoint);
            // courseId is nullable and becomes the only query parameter; no version header is
            // sent.
            var request = new RestSharp.RestRequest(RestConfig.GetLotteryList, RestSharp.Method.GET);
            request.AddParameter("courseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes a lottery schedule by id.
        /// </summary>
        public static void DeleteLotterySchedule(long id, System.Action<IRestResponse> callback)
        {
            RestSharp.RestClient client = new RestSharp.RestClient(RestConfig.EndPoint);
            // A DELETE whose id travels as a parameter named Id; the Content-Type header is added
            // even though no body is attached.
            RestSharp.RestRequest request = new RestSharp.RestRequest(RestConfig.DeleteLotterySchedule, RestSharp.Method.DELETE);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Gets lottery data for a given date and course.
        /// </summary>
        public static void GetLotteryData(System.DateTime dt, long courseId, System.Action<IRestResponse> callback)
        {
            var client = new RestSharp.RestClient(RestConfig.EndPoint);
            var request = new RestSharp.RestRequest(RestConfig.GetLotteryData, RestSharp.Method.GET);
            // Only the date part is sent: the custom format drops the time of day and zero-pads
            // month and day, so a value in month 3 on day 5 yields a string ending in -03-05. The
            // '-' characters are literals, not culture separators.
            request.AddParameter("date", dt.ToString("yyyy-MM-dd"));
            request.AddParameter("courseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Awards a lottery request to a tee booking.
        /// </summary>
        public static void AwardLotteryRequests(object requestBody, System.Action<IRestResponse> callback)
        {
            // The payload is serialized first and then posted to the AwardLotteryToTeeBooking
            // route; the route name and method name differ, but this is the only call here that
            // uses that route.
            var requestJson = Newtonsoft.Json.JsonConvert.SerializeObject(requestBody);
            var client = new RestSharp.RestClient(RestConfig.EndPoint);
            var request = new RestSharp.RestRequest(RestConfig.AwardLotteryToTeeBooking, RestSharp.Method.POST);
            request.AddParameter("application/json", requestJson, RestSharp.ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Customer Class Type Billing Schedule

        /// <summary>
        /// Gets billing schedule data for a customer class type.
        /// </summary>
        public static void GetCustomerClassTypeBillingScheduleData(long customerClassTypeId, System.Action<IRestResponse> callback)
        {
            var client = new RestSharp.RestClient(RestConfig.EndPoint);
            // The customer class type id is sent as a query parameter; this GET adds no
            // Content-Type header, which matters little since it carries no body.
            var request = new RestSharp.RestRequest(RestConfig.GetCustomerClassTypeBillingSchedule, RestSharp.Method.GET);
            request.AddParameter("customerClassTypeId", customerClassTypeId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Tee Shot Gun Booking

        /// <summary>
        /// Adds a TeeShotGun booking.
        /// </summary>
        public static void AddTeeShotGunBooking(POSApp.Data.DataModels.TeeShotGunBookingRequestBody body, System.Action<IRestResponse> callback)
        {
            var client = new RestSharp.RestClient(RestConfig.EndPoint);
            // Unlike most methods here, the body is typed as TeeShotGunBookingRequestBody, so the
            // JSON shape is fixed by that model's properties rather than left to the caller.
            var request = new RestSharp.RestRequest(RestConfig.AddTeeShotGunBooking, RestSharp.Method.POST);
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, RestSharp.ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes a TeeShotGun booking.
        /// </summary>
        public static void DeleteTeeShotGunBooking(long Id, System.Action<IRestResponse> callback)
        {
            // The delete route is called with Method.GET, and the id goes in the query string
            // under the name ID; the route in RestConfig decides what the server does with it.
            var request = new RestSharp.RestRequest(RestConfig.DeleteTeeShotGunBooking, RestSharp.Method.GET);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("ID", Id);
            // As in SaveVoucherTypeDepartment, no client is created here; the request and callback
            // are handed to Utility.RequestAPI.
            Utility.RequestAPI(request, callback);
        }

        /// <summary>
        /// Edits a TeeShotGun booking.
        /// </summary>
        public static void EditTeeShotGunBooking(POSApp.Data.DataModels.TeeShotGunBookingRequestBody body, System.Action<IRestResponse> callback)
        {
            var client = new RestSharp.RestClient(RestConfig.EndPoint);
            // Apart from the route, edit and add build identical requests from the same model
            // type, so a change to the booking payload affects both calls.
            var request = new RestSharp.RestRequest(RestConfig.EditTeeShotGunBooking, RestSharp.Method.POST);
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, RestSharp.ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Purchase Order

        /// <summary>
        /// Adds a purchase order.
        /// </summary>
        public static void AddPurchaseOrder(object Body, System.Action<IRestResponse> callback)
        {
            RestSharp.RestClient client = new RestSharp.RestClient(RestConfig.EndPoint);
            // The method is set after the body parameter is added; the order makes no difference
            // because RestSharp reads Method only when the request is executed.
            RestSharp.RestRequest request = new RestSharp.RestRequest(RestConfig.AddPurchaseOrderDetails);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, RestSharp.ParameterType.RequestBody);
            request.Method = RestSharp.Method.POST;
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Searches purchase orders.
        /// </summary>
        public static void SearchPurchaseOrderData(long? clubId, string searchTerm, string selectedStatusList, string searchPO, string startDate, string endDate, int currentpage, int? pagesize, System.Action<IRestResponse> callback)
        {
            RestSharp.RestClient client = new RestSharp.RestClient(RestConfig.EndPoint);
            RestSharp.RestRequest request = new RestSharp.RestRequest(RestConfig.GetPurchaseOrderData);
            // Every filter below is sent as a query-string parameter of this GET, including
            // strings that may be null or empty.
            request.Method = RestSharp.Method.GET;
            request.AddParameter("clubId", clubId);
            request.AddParameter("searchTerm", searchTerm);
            // selectedStatusList is a single string, so any list of statuses must already be
            // joined by the caller in whatever form the server expects.
            request.AddParameter("selectedStatusList", selectedStatusList);
            request.AddParameter("searchPO", searchPO);
            // Start and end dates are strings passed verbatim; unlike GetLotteryData, no
            // formatting happens here, so the caller owns the date format.
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            // The query names differ from the C# names: currentpage is sent as page and pagesize
            // as pageSize. For example, currentpage 2 and pagesize 25 produce page=2 and
            // pageSize=25 in the URL.
            request.AddParameter("page", currentpage);
            request.AddParameter("pageSize", pagesize);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Searches closed purchase orders.
        /// </summary>
        public static void SearchClosedPurchaseOrderData(long? clubId, string searchTerm, string searchPO, string startDate, string endDate, int currentpage, int? pagesize, System.Action<IRestResponse> callback)
        {
            RestSharp.RestClient client = new RestSharp.RestClient(RestConfig.EndPoint);
            // Same request shape as the open-order search, minus the status list, sent to the
            // closed purchase order route.
            RestSharp.RestRequest request = new RestSharp.RestRequest(RestConfig.GetClosedPurchaseOrder);
            request.Method = RestSharp.Method.GET;
            request.AddParameter("clubId", clubId);
            request.AddParameter("searchTerm", searchTerm);
            request.AddParameter("searchPO", searchPO);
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
        /// Gets vendor details for a purchase order.
        /// </summary>
        public static void GetPurchaseOrderVendorDetails(long id, System.Action<IRestResponse> callback)
        {
            var client = new RestSharp.RestClient(RestConfig.EndPoint);
            // The purchase order id is sent as a query parameter named Id; the vendor details come
            // back only through the callback.
            var request = new RestSharp.RestRequest(RestConfig.GetPurchaseOrderVendorDetails, RestSharp.Method.GET);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Gets vendor purchase orders.
        /// </summary>
        public static void GetVendorPurchaseOrder(long? clubId, string startDate, string endDate, int currentpage, int? pagesize, System.Action<IRestResponse> callback)
        {
            RestSharp.RestClient client = new RestSharp.RestClient(RestConfig.EndPoint);
            // Uses the same GetPurchaseOrderData route as SearchPurchaseOrderData but sends only
            // club, date range and paging, leaving searchTerm, status list and searchPO out of the
            // query.
            RestSharp.RestRequest request = new RestSharp.RestRequest(RestConfig.GetPurchaseOrderData);
            request.Method = RestSharp.Method.GET;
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
        /// Gets closed purchase orders.
        /// </summary>
        public static void GetClosedPurchaseOrder(long? clubId, string startDate, string endDate, int currentpage, int? pagesize, System.Action<IRestResponse> callback)
        {
            RestSharp.RestClient client = new RestSharp.RestClient(RestConfig.EndPoint);
            // Mirrors SearchClosedPurchaseOrderData on the same route, but without the search term
            // and PO filters.
            RestSharp.RestRequest request = new RestSharp.RestRequest(RestConfig.GetClosedPurchaseOrder);
            request.Method = RestSharp.Method.GET;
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
        /// Gets received inventory details for a purchase order.
        /// </summary>
        public static void GetPOReceivedInventoryDetails(long id, System.Action<IRestResponse> callback)
        {
            var client = new RestSharp.RestClient(RestConfig.EndPoint);
            // Same request pattern as the vendor details call, with the Id query parameter aimed
            // at the received-inventory route.
            var request = new RestSharp.RestRequest(RestConfig.GetPOReceivedInventoryDetails, RestSharp.Method.GET);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Customer Loyalty Point Bulk Import

        /// <summary>
        /// Imports customer loyalty points in bulk (single stream upload).
        /// </summary>
        /// <param name="clubId">Club id, passed as a query parameter.</param>
        /// <param name="fileName">Upload file name.</param>
        /// <param name="callback">Invoked with the raw API response.</param>
        public static void CustomerLoyaltyPointBulkImport(long clubId, long AdminUserId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, System.Action<IRestResponse> callback)
        {
            RestSharp.RestClient client = new RestSharp.RestClient(RestConfig.EndPoint);
            // The query string is built by hand instead of through AddParameter, so the RestConfig
            // route must not already contain a '?'. For example, clubId 12 and AdminUserId 7 give
            // the route followed by ?clubId=12&AdminUserId=7.
            RestSharp.RestRequest request = new RestSharp.RestRequest(RestConfig.GetCustomerLoyaltyBulkImport + "?clubId=" + clubId.ToString() + "&AdminUserId=" + AdminUserId.ToString(), RestSharp.Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            // The token and version headers take the values passed in as arguments, not
            // RestConfig.APIUserTokenValue and POSVersionValue, so the caller decides which user
            // and version the upload is made under.
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            // The file bytes are sent unchanged as the PUT body; the parameter name sets the
            // content type to text/tab-separated-values, and no JSON serialization takes place.
            request.AddParameter("text/tab-separated-values", fileStream, RestSharp.ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Imports tee times in bulk (single stream upload).
        /// </summary>
        /// <param name="courseId">Course id, passed as a query parameter.</param>
        /// <param name="terminalId">Terminal id, passed as a query parameter.</param>
        /// <param name="fileName">Upload file name.</param>
        /// <param name="callback">Invoked with the raw API response.</param>
        public static void TeeTimesBulkImport(long courseId, int terminalId, long AdminUserId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, System.Action<IRestResponse> callback)
        {
            RestSharp.RestClient client = new RestSharp.RestClient(RestConfig.EndPoint);
            // Three values are joined into the query string by hand; courseId 3, terminalId 1 and
            // AdminUserId 7 give ?courseId=3&terminalId=1&AdminUserId=7 after the configured
            // route.
            RestSharp.RestRequest request = new RestSharp.RestRequest(RestConfig.GetTeeTimeBulkImport + "?courseId=" + courseId.ToString() + "&terminalId=" + terminalId.ToString() + "&AdminUserId=" + AdminUserId.ToString(), RestSharp.Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            // As in the loyalty import, the byte array goes out as the raw tab-separated body, and
            // the token and version headers come from the arguments, not from RestConfig.
            request.AddParameter("text/tab-separated-values", fileStream, RestSharp.ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Multiple Inventory Pricing Schedule

        /// <summary>
        /// Gets multiple inventory pricing schedule list for a club.
        /// </summary>
        public static void GetMultipleInventoryPricingScheduleData(long clubId, System.Action<IRestResponse> callback)
        {
            RestSharp.RestClient client = new RestSharp.RestClient(RestConfig.EndPoint);
            // clubId is a required long and the only query parameter; this GET sends the API key
            // and user token but no POS version header.
            RestSharp.RestRequest request = new RestSharp.RestRequest(RestConfig.GetMultipleInventoryPricingScheduleList, RestSharp.Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion
    }
}

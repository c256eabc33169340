/*
 * Wraps each call to the POS back-end service as a static fire-and-forget method. Each one builds
 * a new RestClient for RestConfig.EndPoint and a RestRequest for one RestConfig route, attaches
 * the request data, and hands the raw response to the caller's callback. The calls cover customer
 * search, order lookup, removal, deletion and voiding, starter check-in and end-time records,
 * tips, payment signatures, PAX void and refund, dashboard and tee-time statistics, quick-menu
 * entries and blocked tee slots. Every method adds the same API key, user token and POS version
 * headers from RestConfig, so a change to those headers affects all of them. No state is shared
 * between calls, nothing is returned, and the outcome reaches the caller only through the
 * callback.
 */
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Extensions;
using POSApp.Config;
using POSApp.Data.DataModels;
using System;
using System.Net;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {

        #region Search
        /// <summary>
        /// Searches customers by free text within one course. Because the method is GET, both
        /// values go on the query string, and the response is passed to callback unparsed.
        /// </summary>
        public static void SearchCustomer2(string searchText, string courseId, Action<IRestResponse> callback)
        {
            // A fresh client per call means no connection or cookie state carries from one request
            // to the next. EndPoint is read at call time, so changing it affects only later calls.
            RestClient client = new RestClient(RestConfig.EndPoint);
            // RestConfig.SearchCustomer supplies the resource path, which RestSharp resolves
            // against the client's base address.
            RestRequest request = new RestRequest(RestConfig.SearchCustomer, Method.GET);
            request.AddParameter("searchText", searchText);
            request.AddParameter("courseId", courseId);            
            // These three headers are read from RestConfig while the request is being built, so a
            // token value changed after this point does not reach this request.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        // ExecuteAsync returns at once and the lambda forwards the response to
                        // callback when the request completes, so the caller must not expect a
                        // result on return. A null callback would throw inside that lambda when
                        // the response arrives.
                        client.ExecuteAsync(request, r => { callback(r); });
        }
        #endregion

        #region Resume Order 29-03-2023
        /// <summary>
        /// Loads one order by its id through the GetOrderDetails1 route, with the id sent on the
        /// query string as "id". GetOrderDetails2 sends the same parameter to a different route.
        /// </summary>
        public static void GetOrderDetails(string ID, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetOrderDetails1, Method.GET);
            request.AddParameter("id", ID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }


        /// <summary>
        /// Posts an order id together with its course id to the RemoveOrder route. No body is set,
        /// so RestSharp sends these GetOrPost parameters in the request body as form fields rather
        /// than on the URL.
        /// </summary>
        public static void RemoveOrderfrompulltabs(string ID, string CourseID, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            // The POST verb decides where the parameters travel: with GET, the same two values
            // would move to the query string instead.
            RestRequest request = new RestRequest(RestConfig.RemoveOrder, Method.POST);
            request.AddParameter("id", ID);
            request.AddParameter("CourseID", CourseID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }



        #endregion Resume Order

        #region Starter EndTime

        /// <summary>
        /// Serializes any object with Newtonsoft.Json and posts it as the raw JSON body to the
        /// StarterEndTime route. The object's public members decide the field names, so renaming a
        /// property changes the payload the service receives.
        /// </summary>
        public static void StarterEndTime(Object requestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.StarterEndTime, Method.POST);
            // A null requestBody serializes to the JSON literal null, which is still sent.
            var body = JsonConvert.SerializeObject(requestBody);
            // With ParameterType.RequestBody the parameter name serves as the body's content type,
            // so "application/json" here labels the JSON string rather than naming a field.
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, r => { callback(r); });
        }

        /// <summary>
        /// Has the same shape as StarterEndTime but targets the DeleteStarterEndTime route. Which
        /// record is affected depends entirely on the fields of the object the caller passes.
        /// </summary>
        public static void DeleteStarterEndTime(Object requestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.DeleteStarterEndTime, Method.POST);
            var body = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, r => { callback(r); });
        }
        #endregion Starter EndTime

        #region Starter CheckIn
        /// <summary>
        /// Posts a starter check-in payload as JSON. The caller builds the whole object; this
        /// method adds no fields of its own.
        /// </summary>
        public static void StarterCheckin(Object requestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.StarterCheckins, Method.POST);
            var body = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, r => { callback(r); });
 
        }

        /// <summary>
        /// Posts the caller's object as JSON to the DeleteStarterCheckinTime route, using the same
        /// body and header layout as StarterCheckin above.
        /// </summary>
        public static void DeleteStarterCheckinTime(object requestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.DeleteStarterCheckinTime, Method.POST);
            var body = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, r => { callback(r); });
        }

        #endregion Starter CheckIn


        /// <summary>
        /// Fetches entries for one day and course from the TeeBookings route with a GET, so both
        /// values travel on the query string.
        /// </summary>
        public static void GetStarterCheckinTime(DateTime dt, long courseId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.TeeBookings, Method.GET);
            // Only the calendar date is sent, written as a four-digit year, a two-digit month and
            // a two-digit day joined by hyphens. The time part of dt is dropped, so a local or UTC
            // value matters only when it falls on a different day.
            request.AddParameter("date", dt.ToString("yyyy-MM-dd"));
            // RestSharp turns the long course id into its decimal text, so 12 is sent as "12".
            request.AddParameter("courseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }



        #region Get OrderData2 for ReprintOrder
        /// <summary>
        /// Loads an order through the GetOrderDetails2 route, which the enclosing region ties to
        /// reprinting. Apart from the route, the request is identical to the one GetOrderDetails
        /// builds.
        /// </summary>
        public static void GetOrderDetails2(string ID, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetOrderDetails2, Method.GET);
            request.AddParameter("id", ID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }
        #endregion Get OrderData2 for ReprintOrder
        #region AddTip
        /// <summary>
        /// Posts a tip payload as JSON. The body is serialized before the request is created;
        /// nothing here depends on that order.
        /// </summary>
        public static void AddTip(Object requestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var body = JsonConvert.SerializeObject(requestBody);
            RestRequest request = new RestRequest(RestConfig.AddTip, Method.POST);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }
        #endregion AddTip
        #region Resume Order 29-03-2023
        /// <summary>
        /// Posts the caller's payment-method signature object as JSON to AddPaymentMethodSignature.
        /// GetSignature below reads from the matching route by payment method id.
        /// </summary>
        public static void AddPaymentMethodSignature(object requestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var body = JsonConvert.SerializeObject(requestBody);

            RestRequest request = new RestRequest(RestConfig.AddPaymentMethodSignature, Method.POST);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }

        /// <summary>
        /// Retrieves the signature for one payment method, with the long id sent on the query
        /// string as paymentMethodId.
        /// </summary>
        public static void GetSignature(long paymentMethodId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetPaymentMethodSignature, Method.GET);
            request.AddParameter("paymentMethodId", paymentMethodId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }
        #endregion Resume order




        #region DeleteOrder
        /// <summary>
        /// Deletes an order by id. Unlike the other POST methods that take a caller object, this
        /// one builds its own JSON body.
        /// </summary>
        public static void DeleteOrder(string ID, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.DeleteOrder, Method.POST);
            // The anonymous object fixes the JSON shape to a single lower-case id field. An ID of
            // "42" is sent as {"id":"42"}, and a null ID as {"id":null}, because Newtonsoft
            // includes null members by default.
            var body = JsonConvert.SerializeObject(new { id = ID });
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }
        /// <summary>
        /// Posts a caller-built void request as JSON to the VoidAnOrder route. Here body is the
        /// object and requestBody holds its serialized text, the reverse of the naming used in the
        /// starter methods.
        /// </summary>
        public static void VoidAnOrder(Object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.VoidAnOrder, Method.POST);
            var requestBody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", requestBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }
        #endregion DeleteOrder
        #region Void


        /// <summary>
        /// Sends the caller's object as JSON to the VoidOrderPAXValidation route, using the same
        /// header set as the other void calls.
        /// </summary>
        public static void VoidOrderPAXValidation_(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.VoidOrderPAXValidation, Method.POST);
            var requestBody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", requestBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }

        /// <summary>
        /// Posts the caller's object as JSON to the VoidOrderPOSPaymentMethod route. As with the
        /// other void calls, success or failure is known only from the response handed to callback.
        /// </summary>
        public static void VoidOrderPOSPaymentMethod(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.VoidOrderPOSPaymentMethod, Method.POST);
            var requestBody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", requestBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }

        #endregion

        #region Void PAX
        /// <summary>
        /// Posts a caller-built payload as JSON to the VoidTransactionPAX route.
        /// </summary>
        public static void VoidTransactionPAX(Object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.VoidTransactionPAX, Method.POST);
            var requestBody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", requestBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }

        /// <summary>
        /// Posts the caller's object as JSON to the RefundTransactionPAX route.
        /// </summary>
        public static void RefundTransactionPOS12(Object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.RefundTransactionPAX, Method.POST);
            var requestBody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", requestBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }

        /// <summary>
        /// Posts the caller's object as JSON to the VoidOrderSavePAX route, with the same headers
        /// and body handling as the other void calls.
        /// </summary>
        public static void VoidOrderSavePAX_(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.VoidOrderSavePAX, Method.POST);
            var requestBody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", requestBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }
        #endregion Void

        #region Statistics
        #region GetDashBoardData

        /// <summary>
        /// Posts a statistics request object as JSON to the DashboardStatistics route. The filters
        /// applied are whatever the caller's object carries.
        /// </summary>
        public static void GetDashBoardData(Object dashboardStatRequestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.DashboardStatistics, Method.POST);
            var body = JsonConvert.SerializeObject(dashboardStatRequestBody);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }
        /// <summary>
        /// Reads dashboard figures for the current moment with a GET and no body beyond the single
        /// query value.
        /// </summary>
        public static void GetDashBoardDataAtCurrentTime(long courseId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.DashboardStatisticsAtCurrentTime, Method.GET);
            // The courseId argument is sent under the query name clubId, so the service receives
            // it as a club id. Renaming either side would break the match.
            request.AddParameter("clubId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }

        #endregion GetDashBoardData
        #region GetTeeTimesReportData

        /// <summary>
        /// Builds the same request shape as GetDashBoardData but sends it to the TeeTimeStatistics
        /// route. The parameter keeps the dashboard name even though the target differs.
        /// </summary>
        public static void GetTeeTimesReportData(Object dashboardStatRequestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.TeeTimeStatistics, Method.POST);
            var body = JsonConvert.SerializeObject(dashboardStatRequestBody);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }

        #endregion GetTeeTimesReportData
        #endregion

        #region QuickMenu

        /// <summary>
        /// Add item to Quick Menu
        /// </summary>
        public static void AddToQuickMenu(long courseId, long courseFoodItemDetailId, long AdminUserId, Action<IRestResponse> callback)
        {
            // The three ids are added as GetOrPost parameters with no JSON body, so RestSharp
            // sends them as form fields under the exact names CourseId, CourseFoodItemDetailID and
            // AdminUserId.
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.AddToQuickMenu, Method.POST);
            request.AddParameter("CourseId", courseId);
            request.AddParameter("CourseFoodItemDetailID", courseFoodItemDetailId);
            request.AddParameter("AdminUserId", AdminUserId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }

        /// <summary>
        /// Removes a quick-menu entry. Unlike AddToQuickMenu, it sends no course id, only the item
        /// detail id and the admin user id as form fields.
        /// </summary>
        public static void DeleteFromQuickMenu(long courseFoodItemDetailId, long AdminUserId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.DeleteFromQuickMenu, Method.POST);

            request.AddParameter("CourseFoodItemDetailID", courseFoodItemDetailId);
            request.AddParameter("AdminUserId", AdminUserId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
                        client.ExecuteAsync(request, r => { callback(r); });
        }

        #region BlockedSlot
        /// <summary>
        /// Creates a blocked tee slot. The slot is sent as a JSON body, while the acting user ids
        /// and the terminal id go on the URL.
        /// </summary>
        public static void BlockSlot(TeeBlockedSlot body, long? CurrentPinLockAdminUserId, long? CurrentUserId, long? TerminalId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.AddTeeBlockedSlot, Method.POST);
            // AddQueryParameter places the value on the URL even for a POST. An id that has a
            // value is sent as decimal text, so 17 becomes "17"; an id without a value passes
            // null.
            request.AddQueryParameter("CurrentPinLockAdminUserId", CurrentPinLockAdminUserId.HasValue ? CurrentPinLockAdminUserId.ToString() : null);
            request.AddQueryParameter("CurrentUserId", CurrentUserId.HasValue ? CurrentUserId.ToString() : null);
            request.AddQueryParameter("TerminalId", TerminalId.HasValue ? TerminalId.ToString() : null);
            var requestBody = JsonConvert.SerializeObject(body);
            // This method adds no explicit Content-Type header, so the body's content type comes
            // only from this parameter name.
            request.AddParameter("application/json", requestBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // The callback receives the response whatever its HTTP status, so the caller has to
            // check StatusCode to judge success.
            client.ExecuteAsync(request, r => { callback(r); });
        }

        /// <summary>
        /// Edits an existing blocked slot with the same query parameters and JSON body layout as
        /// BlockSlot. Which slot changes is decided by the fields inside body.
        /// </summary>
        public static void EditTeeBlockedSlot(TeeBlockedSlot body, long? CurrentPinLockAdminUserId, long? CurrentUserId, long? TerminalId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.EditTeeBlockedSlot, Method.POST);
            request.AddQueryParameter("CurrentPinLockAdminUserId", CurrentPinLockAdminUserId.HasValue ? CurrentPinLockAdminUserId.ToString() : null);
            request.AddQueryParameter("CurrentUserId", CurrentUserId.HasValue ? CurrentUserId.ToString() : null);
            request.AddQueryParameter("TerminalId", TerminalId.HasValue ? TerminalId.ToString() : null);
            var requestBody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", requestBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, r => { callback(r); });
        }

        /// <summary>
        /// Deletes a blocked slot using only a caller-built JSON body. It sends none of the user
        /// and terminal query parameters that BlockSlot and EditTeeBlockedSlot add.
        /// </summary>
        public static void DeleteTeeBlockedSlot(Object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.DeleteTeeBlockedSlot, Method.POST);
            var requestBody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", requestBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, r => { callback(r); });
        }
        #endregion
        #endregion

    }
}

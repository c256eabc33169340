/*
 * Wraps server API calls for voucher sub-groups, tee bookings, golf outings, customer vouchers and
 * several reports. Each call is fire-and-forget: the method builds a RestSharp request, attaches
 * the API key and user token headers from RestConfig, and returns before any response exists. The
 * outcome arrives only through the caller's callback. All but two methods create their own
 * RestClient from RestConfig.EndPoint and call ExecuteAsync; the voucher sub-group save and edit
 * methods instead hand their request to Utility.RequestAPI. No state is kept between calls, so
 * requests can be issued in any order, and nothing here reads or checks the responses.
 */
using POSApp.Config;
using RestSharp;
using System;
using System.Threading;
using Newtonsoft.Json;
using System.Net;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// for purchse Voucher Type
        /// </summary>
        /// <param name="clubVoucherTypeId"></param>
        /// <param name="callback"></param>
        public  static void GetVoucherTypeManagementCompanySubGroupList(long clubVoucherTypeId, Action<IRestResponse> callback)
        {
            // A new client is built from RestConfig.EndPoint on every call, so a change to the
            // endpoint affects the next request, and no connection object is shared between
            // methods.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetVoucherTypeManagementCompanySubGroupList, Method.GET);
            // On a GET this value is appended to the query string. For example, clubVoucherTypeId
            // 7 becomes clubVoucherTypeId=7 on the resource URL.
            request.AddParameter("clubVoucherTypeId", clubVoucherTypeId);
            // Header names and values are read from RestConfig at the moment of the call. If those
            // values change, only requests built afterwards carry the new ones.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("Content-Type", "application/json");
            // Returns at once without waiting. The response reaches the caller only through
            // callback, including transport failures, which RestSharp reports on the response
            // object rather than throwing. The callback is not guaranteed to run on the calling
            // thread.
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Save groups in list
        /// </summary>
        /// <param name="requestBody"></param>
        /// <param name="IsAdd"></param>
        /// <param name="callback"></param>
        public  static void SaveVoucherTypeManagementCompanySubGroupList(object requestBody, bool IsAdd, Action<IRestResponse> callback)
        {
            // The whole request object is serialized with Json.NET's default settings before the
            // request is built. Later changes the caller makes to requestBody do not reach this
            // request.
            var json = JsonConvert.SerializeObject(requestBody);
            // IsAdd picks the route: true posts to the add route, false posts to the edit route.
            // The edit route is the same one EditVoucherTypeManagementCompanySubGroupList uses, so
            // calling this with IsAdd false sends the same request as that method.
            var request = new RestRequest(IsAdd ? RestConfig.AddVoucherTypeManagementCompanySubGroupList : RestConfig.EditVoucherTypeManagementCompanySubGroupList, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // With ParameterType.RequestBody, the name slot carries the content type and the
            // serialized JSON string becomes the raw POST body.
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            // No RestClient is created here. The finished request and the callback are passed
            // together to Utility.RequestAPI, which is responsible for issuing the request.
            Utility.RequestAPI(request, callback);
        }
        /// <summary>
        /// Save groups in list
        /// </summary>
        /// <param name="requestBody"></param>
        /// <param name="callback"></param>
        public  static void EditVoucherTypeManagementCompanySubGroupList(object requestBody, Action<IRestResponse> callback)
        {
            // Always targets the edit route, with the same headers and body handling as the save
            // method above when its IsAdd flag is false.
            var json = JsonConvert.SerializeObject(requestBody);
            var request = new RestRequest(RestConfig.EditVoucherTypeManagementCompanySubGroupList, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("application/json",json, ParameterType.RequestBody);
            // Dispatch goes through Utility.RequestAPI, like the save method, rather than through
            // a client created in this method.
            Utility.RequestAPI(request, callback);
        }

        /// <summary>
        /// Sends a DELETE for one voucher sub-group. The id is nullable and is passed through
        /// without any check here.
        /// </summary>
        public  static void DeleteVoucherTypeManagementCompanySubGroup(long? id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteVoucherTypeManagementCompanySubGroup, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
           
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// The slot is identified by the pair of values sent as ID and CourseId, so the same ID
        /// under a different courseId makes a different request.
        /// </summary>
        public  static void DeleteTeeTurnSlot(long id,long courseId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteTeeTurnBookingSlot, Method.DELETE);
            request.AddParameter("ID", id);
            request.AddParameter("CourseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);

            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Requests that an event invoice be emailed. The payment link goes in as a query value on
        /// this GET, so RestSharp URL-encodes it, and characters such as &amp; or ? in the link do
        /// not break up the query.
        /// </summary>
        public  static void EmailInvoice(long eventId, string onlinePaymentLink, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EmailInvoice, Method.GET);
            request.AddParameter("eventId", eventId);
            request.AddParameter("onlinePaymentLink", onlinePaymentLink);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Removes one log-user record by Id. Whether the delete succeeded is known only from the
        /// response handed to callback.
        /// </summary>
        public  static void DeleteLogUserRecord(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteLogUserRecord, Method.DELETE);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Has the same request shape as DeleteLogUserRecord, sent to the pending-order route
        /// instead.
        /// </summary>
        public  static void DeletePendingOrderRecord(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeletePendingOrderRecord, Method.DELETE);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches the billing schedule for one class type within one club. Both IDs are needed
        /// because they travel together as query values on the GET.
        /// </summary>
        public  static void GetClassTypeBillingScheduleData(long classTypeId, long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetClassTypeBillingSchedule, Method.GET);
            request.AddParameter("classTypeId", classTypeId);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts the edited billing schedule. The object is serialized synchronously before
        /// dispatch, so only its state at call time is sent.
        /// </summary>
        public  static void UpdateClassTypeBillingScheduleData(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ClassTypeBillingScheduleSave, Method.POST);
            var json = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        //reports
        public  static void GetServerBankingReport(object body, Action<IRestResponse> callback)
        {
         // Fetches report data with a POST rather than a GET, so the filter object travels as a
         // JSON body and not as query values.
         var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetServerBankingReportData, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// The nullable customerId is sent under the parameter name id and is not checked for null
        /// before sending.
        /// </summary>
        public  static void GetCustomerProfileDetailsFromCustomerId(long? customerId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomerProfileDataFromCustomerId, Method.GET);
            request.AddParameter("id", customerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Lists customers of one class type within one club. All five filters become query values
        /// on this GET, and the server receives them under exactly these parameter names, including
        /// their casing.
        /// </summary>
        public  static void GetCustomerListByClassTypeId(long ClubId, long ClassId, string StatusType, DateTime billTillDateFilter, string filterType, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomersByClassTypeId, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddParameter("ClassId", ClassId);
            request.AddParameter("StatusType", StatusType);
            // The DateTime is turned into text by RestSharp's string conversion when the query is
            // built, so the server must accept the format that conversion produces.
            request.AddParameter("billTillDateFilter", billTillDateFilter);
            // filterType and StatusType are passed as free strings; no value is validated or
            // mapped here before sending.
            request.AddParameter("filterType", filterType);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Only the club ID narrows this export. It uses its own route, separate from the per-class
        /// customer list above.
        /// </summary>
        public  static void GetCustomerListExportReport(long ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetClassCustomersExportReport, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

       

        /// <summary>
        /// Posts all counted audit entries in one JSON body. Success or failure of the whole batch
        /// is visible only through callback.
        /// </summary>
        public  static void SaveAllCountedAudit(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var json = JsonConvert.SerializeObject(requestBody);
            var request = new RestRequest(RestConfig.SaveAllCountedAudit, Method.POST);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Credit vouchers, award vouchers and punchcards are fetched by three separate calls that
        /// differ only in their route. A screen that needs all three issues three independent
        /// requests, and their callbacks can arrive in any order.
        /// </summary>
        public  static void GetCustomerCreditVouchers(long customerId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomerCreditVouchers, Method.GET);
            request.AddParameter("customerId", customerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Has the same shape as GetCustomerCreditVouchers: a customerId query value on a GET to
        /// the award-voucher route.
        /// </summary>
        public  static void GetCustomerAwardVouchers(long customerId, Action<IRestResponse> callback)
        {
         var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomerAwardVouchers, Method.GET);
            request.AddParameter("customerId", customerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Has the same shape again, this time sent to the punchcard route.
        /// </summary>
        public  static void GetCustomerPunchcards(long customerId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomerPunchcards, Method.GET);
            request.AddParameter("customerId", customerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts a membership ledger adjustment. The body object is serialized once into JSON and
        /// sent as the raw request body.
        /// </summary>
        public  static void MembershipLedgerAdjustment(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MembershipLedgerAdjustment, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
       
        /// <summary>
        /// Changes a single flag on one record, identified by id, through a POST that carries no
        /// body.
        /// </summary>
        public  static void UpdateHideOnInvoice(long id, bool hideOnInvoice, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateHideOnInvoice, Method.POST);
            // AddQueryParameter keeps both values in the URL even though this is a POST. Plain
            // AddParameter on a POST would put them in a form-encoded body instead.
            request.AddQueryParameter("id", id.ToString());
            // bool.ToString gives True or False, and lowering it gives true or false. For example,
            // id 42 with hideOnInvoice true produces ?id=42&hideOnInvoice=true.
            request.AddQueryParameter("hideOnInvoice", hideOnInvoice.ToString().ToLower());
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Clone Tee Booking
        /// ---Copy 
        /// ---CopyandSwap
        /// </summary>
        /// <param name="teeBookingRequestBody"></param>
        /// <param name="callback"></param>
        public  static void TeeBookingsClone(object teeBookingRequestBody, Action<IRestResponse> callback)
        {
            // Whether the operation is a copy or a copy-and-swap is carried inside the serialized
            // body. This method sends whatever the caller built to one route.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookingsClone, Method.POST);
            var json = JsonConvert.SerializeObject(teeBookingRequestBody);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Copy, Cut and Paste tee bookings
        /// </summary>
        /// <param name="teeBookingRequestBody"></param>
        /// <param name="callback"></param>
        public  static void ActivityCopyCutToPaste(object teeBookingRequestBody, Action<IRestResponse> callback)
        {
            // Copy, cut and paste share this single route. The operation is decided by the body
            // content, not by anything in this method.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ActivityCopyCutToPaste, Method.POST);
            var json = JsonConvert.SerializeObject(teeBookingRequestBody);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Clone Tee Tournament Booking
        /// </summary>
        /// <param name="teeGroupBookingRequestBody"></param>
        /// <param name="callback"></param>
        public  static void TeeGroupBookingsClone(object teeGroupBookingRequestBody, Action<IRestResponse> callback)
        {
            // Tournament-group counterpart of TeeBookingsClone, with its own route and the same
            // JSON-body POST shape.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeGroupBookingsClone, Method.POST);
            var json = JsonConvert.SerializeObject(teeGroupBookingRequestBody);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Loads the schedule of one golf outing event. The two methods below post changes to
        /// separate routes, and none of the three waits on another.
        /// </summary>
        public  static void GetGolfOutingManagerSchedule(long eventId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGolfOutingManagerSchedule, Method.GET);
            request.AddParameter("eventId", eventId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts a reschedule request for golf outing events as a JSON body.
        /// </summary>
        public  static void ReScheduleGolfOutingEvents(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ReScheduleGolfOutingEvent, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts an updated golf outing schedule. It uses a different route from the reschedule
        /// call above, with the same request shape.
        /// </summary>
        public  static void UpdateGolfOutingSchedule(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateGolfOutingSchedule, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #region Get Payment Reports Data
        /// <summary>
        /// Unlike the other methods, this returns the RestRequestAsyncHandle from ExecuteAsync, so
        /// the caller can abort an in-flight report request through the handle.
        /// </summary>
        public  static RestRequestAsyncHandle GetEventPaymentsReportListData (object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetEventPaymentsReport, Method.POST);
            var json = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", json, ParameterType.RequestBody);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            CancellationTokenSource cancellationToken = new CancellationTokenSource();

            // The handle is returned as soon as the request is dispatched. If the request is not
            // aborted, the callback still delivers the response.
            return client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Get event charge data
        /// <summary>
        /// Event charge report counterpart of the payments report method. It returns an abortable
        /// handle in the same way.
        /// </summary>
        public  static RestRequestAsyncHandle GetEventChargeListData(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetEventChargeReport, Method.POST);
            var json = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", json, ParameterType.RequestBody);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            CancellationTokenSource cancellationToken = new CancellationTokenSource();

            // The handle lets a caller abort this report before its callback fires.
            return client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Get Event Service Type Report Data
        /// <summary>
        /// Event service type report. The filter object is posted as JSON, and the handle is
        /// returned so the caller can abort the request.
        /// </summary>
        public  static RestRequestAsyncHandle GetEventServiceTypeReportListData (object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetEventServiceTypeReport, Method.POST);
            var json = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", json, ParameterType.RequestBody);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            CancellationTokenSource cancellationToken = new CancellationTokenSource();

            // Returns the handle for this service type report request, as the two report methods
            // above do.
            return client.ExecuteAsync(request, callback);
        }
        #endregion


    }
}

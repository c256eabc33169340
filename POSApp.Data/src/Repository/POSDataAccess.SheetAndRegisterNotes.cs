/*
 * Wraps a set of back-end REST calls for the point-of-sale client as static methods on the shared
 * partial data-access class: customer loyalty search, sales and sync reports, reservation rate
 * override rules, tee sheet, starter and register notes, locker and bag rack reports, membership
 * invoices, tip data, and event and customer attachments. Every method builds a fresh RestClient
 * against RestConfig.EndPoint and a RestRequest on one RestConfig route. It adds its arguments as
 * parameters or a serialized body, attaches the API key, user token and POS version headers from
 * RestConfig, and starts the request with ExecuteAsync. No state is kept between calls, and
 * results reach the caller only through the callback, which receives the raw IRestResponse to
 * parse. Methods that return RestRequestAsyncHandle let the caller abort the pending request,
 * while the void ones give no such handle.
 */
using POSApp.Config;
using RestSharp;
using System;
using System.Threading;
using System.Xml.Serialization;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// Searches customer loyalty records with a GET whose query carries the search text,
        /// deleted flag, course, sort column, page number, page size and order under the keys
        /// shown. Whatever the server returns for that page is handed unparsed to the callback.
        /// </summary>
        public static RestRequestAsyncHandle SearchCustomerLoyaltyTask(string searchTextBoxVar, long courseId, string sorting, int currentPage, int pageSize, string order, bool isDeleted, Action<IRestResponse> callback)
        {
            // A new client per call means no client settings carry over from one request to the
            // next, and a changed RestConfig.EndPoint takes effect on the very next call.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CustomerLoyaltydata, Method.GET);
            request.AddParameter("searchText", searchTextBoxVar);
            request.AddParameter("isDeleted", isDeleted);
            request.AddParameter("courseId", courseId);
            request.AddParameter("sorting", sorting);
            // currentPage is sent under the key "page"; nothing here checks its range or whether
            // it counts from zero or one, so the caller and server must agree on that.
            request.AddParameter("page", currentPage);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("order", order);
            // These three headers take their names and values from RestConfig, so those must be
            // set before any call in this class; every method here repeats the same three.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // This GET has no body, so the header describes nothing sent; it matches the header
            // set used by the JSON calls in this class.
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cancellation = new CancellationTokenSource();
            // ExecuteAsync returns at once, and the callback is called later with the response,
            // including failed ones, so the caller must check its status and error fields before
            // parsing the content.
            return client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Paged one-way sync report for a club. Dates travel as the caller's preformatted strings
        /// and are not reformatted here, so the caller fixes their format. The arguments and query
        /// keys are the same as FennotraSalesReport, and only the endpoint differs.
        /// </summary>
        public static RestRequestAsyncHandle GetYellowDogOneWaySyncReport(long clubId, string fromDate, string toDate, int pageIndex, int pageSize, string searchTerm, string department, long? subDepartmentId, long? categoryId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetYellowDogOneWaySyncReport, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("fromDate", fromDate);
            request.AddParameter("toDate", toDate);
            request.AddParameter("pageIndex", pageIndex);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("searchTerm", searchTerm);
            request.AddParameter("department", department);
            // Nullable filters are handed to RestSharp as they are; zero is a real value and is
            // sent as 0, so only null expresses an absent filter from this side.
            request.AddParameter("subDepartmentId", subDepartmentId);
            request.AddParameter("categoryId", categoryId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cancellation = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Uses the same query keys and argument order as GetYellowDogOneWaySyncReport but sends
        /// them to the FennotraSalesReport route. Keeping the two query shapes in step needs edits
        /// in both methods, and the date strings are likewise forwarded untouched.
        /// </summary>
        public static RestRequestAsyncHandle FennotraSalesReport(long clubId, string fromDate, string toDate, int pageIndex, int pageSize, string searchTerm, string department, long? subDepartmentId, long? categoryId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.FennotraSalesReport, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("fromDate", fromDate);
            request.AddParameter("toDate", toDate);
            request.AddParameter("pageIndex", pageIndex);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("searchTerm", searchTerm);
            request.AddParameter("department", department);
            request.AddParameter("subDepartmentId", subDepartmentId);
            request.AddParameter("categoryId", categoryId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cancellation = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Fetches rate override rules for a club and date range. Paging is described by three
        /// values, the isPaging flag plus nullable pageIndex and pageSize, all forwarded untouched;
        /// nothing here checks that the page values are present when isPaging is true.
        /// </summary>
        public static RestRequestAsyncHandle ReservationRateOverrideRules(long clubId, string fromDate, string toDate, int? pageIndex, int? pageSize, bool isPaging, long? CourseId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ReservationRateOverrideRules, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("fromDate",  fromDate);
            request.AddParameter("toDate",  toDate);
            request.AddParameter("pageIndex", pageIndex);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("isPaging", isPaging);
            // The key is "CourseId" with a capital C, unlike "courseId" in the other calls of this
            // class; the server receives exactly this spelling, so keep it when editing.
            request.AddParameter("CourseId", CourseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cancellation = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Saves a rule by serializing any caller-supplied object with Newtonsoft.Json and POSTing
        /// it. Under default settings the JSON property names follow the object's members or their
        /// Json attributes, so the body shape is fixed by the type the caller passes.
        /// </summary>
        public static RestRequestAsyncHandle SaveReservationRateOverrideRules(object body, Action<IRestResponse> callback)
        {
            // client 
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveReservationRateOverrideRules, Method.POST);
            // A null body serializes to the text null, which is still posted.
            var JsonBody = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            // For a RequestBody parameter RestSharp takes the name as the content type, so
            // "application/json" here labels the serialized string rather than naming a form
            // field.
            request.AddParameter("application/json", JsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cancellation = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Deletes one rule by id, sent under the key "reservationRateOverrideId". Unlike the save
        /// call, the async handle is discarded, so the caller cannot abort this request and learns
        /// of its completion only from the callback.
        /// </summary>
        public static void DeleteReservationRateOverrideRules(long Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteReservationRateOverrideRules, Method.DELETE);
            request.AddParameter("reservationRateOverrideId", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Creates a tee sheet note from a caller object serialized to JSON and POSTed. With
        /// UpdateNotes and DeleteNotes it forms a create, update and delete set, and the starter
        /// and register notes below repeat the same three-call pattern on their own routes.
        /// </summary>
        public static RestRequestAsyncHandle TeeSheetNotes(object body, Action<IRestResponse> callback)
        {
            // client 
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeSheetNotes, Method.POST);
            var JsonBody = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", JsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            return client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Updates a note with a POST of the serialized object, not a PUT, so the route rather than
        /// the HTTP verb marks this as an update; no handle is returned.
        /// </summary>
        public static void UpdateNotes(object requestBody, Action<IRestResponse> callback)
        {
            // client 
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateNotes, Method.POST);
            var JsonBody = Newtonsoft.Json.JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", JsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Removes a note by its id, sent under the key "Id"; the starter and register delete calls
        /// use the same key on their own routes.
        /// </summary>
        public static void DeleteNotes(long Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteNotes, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Creates a starter sheet note; the shape matches TeeSheetNotes, and only the RestConfig
        /// route differs.
        /// </summary>
        public static RestRequestAsyncHandle StarterSheetNotes(object body, Action<IRestResponse> callback)
        {
            // client 
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.StarterSheetNotes, Method.POST);
            var JsonBody = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", JsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            return client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Same POST of a serialized object as UpdateNotes, sent to the starter notes update route.
        /// </summary>
        public static void UpdateStarterNotes(object requestBody, Action<IRestResponse> callback)
        {
            // client 
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateStarterNotes, Method.POST);
            var JsonBody = Newtonsoft.Json.JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", JsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same delete by "Id" as DeleteNotes, on the starter notes route.
        /// </summary>
        public static void DeleteStarterNotes(long Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteStarterNotes, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Creates a register note through the same serialize-and-POST steps as the other note
        /// calls, returning the handle so the caller can abort it.
        /// </summary>
        public static RestRequestAsyncHandle RegisterNotes(object body, Action<IRestResponse> callback)
        {
            // client 
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.RegisterNotes, Method.POST);
            var JsonBody = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", JsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            return client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Updates a register note with a POST of the serialized object; the handle is discarded.
        /// </summary>
        public static void UpdateRegisterNotes(object requestBody, Action<IRestResponse> callback)
        {
            // client 
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateRegisterNotes, Method.POST);
            var JsonBody = Newtonsoft.Json.JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", JsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Same delete by "Id" as DeleteNotes, on the register notes route.
        /// </summary>
        public static void DeleteRegisterNotes(long Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteRegisterNotes, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Reads the register note for one club, course and day. The date is reduced to its
        /// year-month-day text, so the time of day on the DateTime is dropped and any two values on
        /// the same calendar day send the same query.
        /// </summary>
        public static void RegisterNoteGetForDate(long ClubId, long CourseId, DateTime Date, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.RegisterNoteGetForDate, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddParameter("CourseId", CourseId);
            // The separators are fixed hyphens in the custom format, so the text does not take the
            // culture's date separator; noon and midnight of one day both give the same
            // ten-character string.
            request.AddParameter("date", Date.ToString("yyyy-MM-dd"));
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Locker assignment report: paging is an explicit flag with a nullable page size beside
        /// the page number, and all of them are forwarded as they are.
        /// </summary>
        public static RestRequestAsyncHandle GetLockerAssignedReport(string searchTextBoxVar, long courseId, string sorting, bool paging, int currentPage, int? pageSize, string order, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetLockerAssignedReport, Method.GET);
            request.AddParameter("searchText", searchTextBoxVar);
            request.AddParameter("courseId", courseId);
            request.AddParameter("sorting", sorting);
            request.AddParameter("paging", paging);
            request.AddParameter("page", currentPage);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("order", order);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cancellation = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Sends the same query keys as GetLockerAssignedReport; only the route differs, so a
        /// change to one query usually belongs in both.
        /// </summary>
        public static RestRequestAsyncHandle GetBagRackAssignedReport(string searchTextBoxVar, long courseId, string sorting, bool paging, int currentPage, int? pageSize, string order, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetBagRackAssignedReport, Method.GET);
            request.AddParameter("searchText", searchTextBoxVar);
            request.AddParameter("courseId", courseId);
            request.AddParameter("sorting", sorting);
            request.AddParameter("paging", paging);
            request.AddParameter("page", currentPage);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("order", order);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cancellation = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Lists membership invoices filtered by text, club, optional date range and payment
        /// status, with the same paging keys as the locker reports.
        /// </summary>
        public static RestRequestAsyncHandle GetMembershipInvoice(string searchTextBoxVar, long clubId, DateTime? FromDate, DateTime? ToDate, string invoicePaymentStatus, bool paging, int currentPage, int? pageSize, string order, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMembershipInvoice, Method.GET);
            request.AddParameter("searchText", searchTextBoxVar);
            request.AddParameter("clubId", clubId);
            // The null-conditional call leaves the value null when no date is given instead of
            // throwing. A set date is sent as year-month-day text with the time dropped, and the
            // FromDate and ToDate arguments map to the keys startDate and endDate.
            request.AddParameter("startDate", FromDate?.ToString("yyyy-MM-dd"));
            request.AddParameter("endDate", ToDate?.ToString("yyyy-MM-dd"));
            request.AddParameter("invoicePaymentStatus", invoicePaymentStatus);
            request.AddParameter("paging", paging);
            request.AddParameter("page", currentPage);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("order", order);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cancellation = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Although it reads data, this uses POST with a JSON body, so the filter criteria travel
        /// in the serialized object rather than in the query string.
        /// </summary>
        public static RestRequestAsyncHandle GetTipLedgerDetails(object body, Action<IRestResponse> callback)
        {
            // client 
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTipLedgerDetails, Method.POST);
            var JsonBody = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", JsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cancellation = new CancellationTokenSource();

            return client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts the serialized filter object to the GetCashTipsData route. The method name and the
        /// route name differ, so trace it to RestConfig by the route name.
        /// </summary>
        public static RestRequestAsyncHandle GetCashTipDetails(object body, Action<IRestResponse> callback)
        {
            // client 
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCashTipsData, Method.POST);
            var JsonBody = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", JsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cancellation = new CancellationTokenSource();

            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches tips for one admin user in a club between two dates. The dates are
        /// caller-formatted strings sent untouched, as in the sync and sales reports, rather than
        /// formatted here as RegisterNoteGetForDate does.
        /// </summary>
        public static RestRequestAsyncHandle GetAdminUserTipsData(long clubId, long adminUserId, string FromDate, string ToDate, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetAdminUserTipsData, Method.GET);

            request.AddParameter("clubId", clubId);
            request.AddParameter("adminUserId", adminUserId);
            request.AddParameter("fromDate", FromDate);
            request.AddParameter("toDate", ToDate);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cancellation = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uploads a file for an event. All identifying values go in the URL, and the raw bytes
        /// form the whole request body rather than a multipart part. No Content-Type header is set,
        /// unlike the JSON calls in this class.
        /// </summary>
        public static void AddEventAttachment(long clubId, long eventId, string eventType, byte[] fileStream, string extension, string fileName, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The query string is built by plain concatenation. The values of eventType,
            // extension and fileName are percent-encoded before they are placed into the URL.
            var request = new RestRequest(RestConfig.EventAttachment + "?clubId=" + clubId + "&eventId=" + eventId + "&eventType=" + Uri.EscapeDataString(eventType ?? "") + "&extension=" + Uri.EscapeDataString(extension ?? "") + "&fileName=" + Uri.EscapeDataString(fileName ?? ""), Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // With ParameterType.RequestBody the byte array is sent as the body. The void return
            // means the upload cannot be aborted, and success is known only from the response
            // given to the callback.
            request.AddParameter(
            "file",
            fileStream,
            ParameterType.RequestBody
            );
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Uploads a customer attachment. It differs from the event version in three ways: the
        /// route, the customer id key spelled "CustomerId", and the event type, which comes from
        /// the FenvoriaEventType argument but is sent under "eventType".
        /// </summary>
        public static void AddCustomerAttachment(long clubId, long customerId, string FenvoriaEventType, byte[] fileStream, string extension, string fileName, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The query string is concatenated by hand exactly as in AddEventAttachment, so the
            // caller's string values are percent-encoded before they go into the URL.
            var request = new RestRequest(RestConfig.CustomerAttachment + "?clubId=" + clubId + "&CustomerId=" + customerId + "&eventType=" + Uri.EscapeDataString(FenvoriaEventType ?? "") + "&extension=" + Uri.EscapeDataString(extension ?? "") + "&fileName=" + Uri.EscapeDataString(fileName ?? ""), Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // Uses the same raw-byte body as the event upload, so the server receives the array
            // exactly as passed, and an empty array sends an empty body.
            request.AddParameter(
            "file",
            fileStream,
            ParameterType.RequestBody
            );
            client.ExecuteAsync(request, callback);
        }

    }

}

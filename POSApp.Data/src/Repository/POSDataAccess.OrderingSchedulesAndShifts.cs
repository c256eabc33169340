/*
 * Builds and sends one-off HTTP calls to the POS back end for fee types, charity summaries, room
 * search and room charges, voucher and punch-card role settings, tab transfers, employee shift
 * summaries, starter check-in lists, online-ordering and on-demand schedules and configuration,
 * payment reports, rate maps, membership applications and banner image uploads. Every method
 * follows the same path: it creates a new RestClient on RestConfig.EndPoint, builds a request for
 * the route held in a RestConfig field, adds query values or a JSON body, attaches RestConfig
 * header values, and hands the request to ExecuteAsync. The caller's callback receives the raw
 * IRestResponse. No state is kept between calls apart from the static RestConfig values, which are
 * read each time a method runs.
 */
using Newtonsoft.Json;
using POSApp.Config;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// Add FeeType
        /// </summary>
        public static void AddFeeType(object body, Action<IRestResponse> callback)
        {
            // A new client is created per call, so a change to RestConfig.EndPoint takes effect on
            // the next call without restarting anything.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddFeeType, Method.POST);

            // Serialization uses Newtonsoft's default settings, so the JSON property names are the
            // C# member names of whatever object the caller passes in.
            var reqParam = JsonConvert.SerializeObject(body);
            // With ParameterType.RequestBody, RestSharp treats the first argument as the body's
            // content type, not as a parameter name.
            request.AddParameter("application/json", reqParam, ParameterType.RequestBody);
            // The API key, user token and POS version headers form the authentication set that
            // most methods here send. Each header name and value is read from RestConfig when the
            // request is built, so a token refreshed in RestConfig before the call is the one that
            // goes out.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // ExecuteAsync returns at once and the callback runs when the response arrives.
            // Nothing here checks the status, so the callback has to check the response status and
            // code itself. RestSharp reports transport errors through the response instead of
            // throwing them here.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Unlike most methods here, this one returns the RestRequestAsyncHandle, so the caller can
        /// keep it and abort a summary request that is no longer needed.
        /// </summary>
        public static RestSharp.RestRequestAsyncHandle GetCharitySummaryData(long clubId, string startDate, string endDate, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCharitySummaryDetails, Method.GET);

            // For a GET these values go into the query string. The dates are passed as strings
            // exactly as the caller formatted them, so the caller must use the format the server
            // expects.
            request.AddParameter("clubId", clubId);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            // The handle is returned as soon as the request starts, before the callback fires.
            var handle = client.ExecuteAsync(request, callback);

            return handle;
        }

        /// <summary>
        /// This method sends no Content-Type header because it has no body. All five values become
        /// query parameters.
        /// </summary>
        public static void Search(string searchRoomNO, string searchLastName, long clubId, int pageNumber, int pageSize, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.Search, Method.GET);

            // The search terms and paging values are sent unchanged. Whether pageNumber starts at
            // zero or one is decided by the server, not here.
            request.AddParameter("searchRoomNO", searchRoomNO);
            request.AddParameter("searchLastName", searchLastName);
            request.AddParameter("clubId", clubId);
            request.AddParameter("pageNumber", pageNumber);
            request.AddParameter("pageSize", pageSize);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        public static async Task TswRoomCharge(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TswRoomCharge, Method.POST);
            var reqParam = JsonConvert.SerializeObject(body);
            // No explicit Content-Type header is added, so the body's declared type of
            // application/json is the only content-type information on this request.
            request.AddParameter("application/json", reqParam, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            // This method and Search add the POS version header before the user token. Header
            // order has no effect on how the server reads them.
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        //GetClubVoucherTypeForRole

        public static void GetClubVoucherTypeForRole(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // This is a lookup, but it uses POST so that the filter can travel as a JSON body
            // rather than as query values.
            var request = new RestRequest(RestConfig.GetClubVoucherTypeForRole, Method.POST);
            var reqParam = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", reqParam, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        //GetPunchCardTypeForRole
        public static void GetPunchCardTypeForRole(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // This method has the same shape as the voucher-type lookup above and differs only in
            // the RestConfig route it targets.
            var request = new RestRequest(RestConfig.GetPunchCardTypeForRole, Method.POST);
            var reqParam = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", reqParam, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        //UpdateClubVouchertypeRoleActive
        public static void UpdateClubVouchertypeRoleActive(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The caller's body decides which voucher-type and role pairing is changed and its new
            // active state. This method passes the body through without inspecting it.
            var request = new RestRequest(RestConfig.ClubVouchertypeRoleActive, Method.POST);
            var reqParam = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", reqParam, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        //UpdatePunchCardTypeRoleActive
        public static void UpdatePunchCardTypeRoleActive(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // This is the punch-card counterpart of the voucher-type update and has the same
            // request shape and headers.
            var request = new RestRequest(RestConfig.PunchCardtypeRoleActive, Method.POST);
            var reqParam = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", reqParam, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Transfer Tabs From User
        /// </summary>
        public static void TransferTabsToOtherUser(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The JSON body carries whatever identifies the source user, target user and tabs. The
            // outcome of the transfer is known only from the response passed to the callback.
            var request = new RestRequest(RestConfig.TransferTabsToOtherUser, Method.POST);
            var reqParam = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", reqParam, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        public static void GetEmployeeShiftsummary(long ClubId, long EmployeeTimeLogentryID, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The Content-Type header is sent even though a GET here has no body. That header is
            // shared by every method in this group.
            var request = new RestRequest(RestConfig.EmployeeShiftSummary, Method.GET);
            // The query keys differ from the C# argument names: ClubId is sent as clubId and
            // EmployeeTimeLogentryID as timeLogEntryId. The server matches on these key strings.
            request.AddParameter("clubId", ClubId);
            request.AddParameter("timeLogEntryId", EmployeeTimeLogentryID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Starter Checkin StartTime List   
        /// </summary>
        public static void StarterCheckinStartTimeList(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The three starter check-in methods differ only in their RestConfig route. Each posts
            // the caller's body as JSON.
            var request = new RestRequest(RestConfig.StarterCheckinStartTimeList, Method.POST);
            var reqParam = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", reqParam, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Starter Checkin End date List 
        /// </summary>
        public static void StarterCheckinEndTimeList(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The end-time list uses the same headers and body handling as the start-time list.
            var request = new RestRequest(RestConfig.StarterCheckinEndTimeList, Method.POST);
            var reqParam = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", reqParam, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Starter Checkin Turn StartTime List 
        /// </summary>
        public static void StarterCheckinTurnStartTimeList(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The turn start-time list also follows the same pattern, so a change to one of the
            // three check-in calls usually needs the same change in the other two.
            var request = new RestRequest(RestConfig.StarterCheckinTurnStartTimeList, Method.POST);
            var reqParam = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", reqParam, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        public static void GetOnlineOrderingSchedule(long? clubId, Action<IRestResponse> callback)
        {
            // The online-ordering and on-demand schedule and configuration methods send only the
            // API key and user token headers. They omit the POS version header that the other
            // methods add.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetOnlineOrderingScheduleList, Method.GET);
            // The key is the lowercase clubid. clubId is a nullable long, so what goes on the wire
            // for null depends on how RestSharp handles a null parameter value.
            request.AddParameter("clubid", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        public static void UpdateOnlineOrderingSchedule(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The whole schedule object is posted as JSON, and the server decides whether it
            // creates or updates an entry.
            var request = new RestRequest(RestConfig.UpdateOnlineOrderingScheduleList, Method.POST);
            var reqParam = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", reqParam, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        public static void DeleteOnlineOrderingSchedule(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // This DELETE has no body. The Id value is sent as a request parameter, and RestSharp
            // places it in the URL for this method.
            var request = new RestRequest(RestConfig.DeleteOnlineOrderingScheduleList, Method.DELETE);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        public static void GetOnDemandSchedule(long? clubId, string orderType, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The list is filtered by club and by the orderType string, which is passed through
            // unchecked.
            var request = new RestRequest(RestConfig.GetListOnDemandSchedule, Method.GET);
            request.AddParameter("clubid", clubId);
            request.AddParameter("orderType", orderType);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        public static void UpdateOnDemandSchedule(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The body is posted to the route held in RestConfig.GetOnDemandScheduleList. That is
            // a different RestConfig field from GetListOnDemandSchedule, which the read above
            // uses.
            var request = new RestRequest(RestConfig.GetOnDemandScheduleList, Method.POST);
            var reqParam = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", reqParam, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        public static void DeleteOnDemandSchedule(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // This delete mirrors the online-ordering schedule delete, differing only in its
            // route.
            var request = new RestRequest(RestConfig.DeleteOnDemandScheduleList, Method.DELETE);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        public static void OnDemandConfiguration(long? clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // This read and the one below take only the club id, and they differ just in which
            // configuration route they call.
            var request = new RestRequest(RestConfig.GetOnDemandConfiguration, Method.GET);
            request.AddParameter("clubid", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        public static void OnlineOrderConfiguration(long? clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // This is the online-ordering counterpart of the on-demand configuration read.
            var request = new RestRequest(RestConfig.GetOnlineOrderingConfiguration, Method.GET);
            request.AddParameter("clubid", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        public static void GetEmployeeShiftsummaryForDate(long ClubId, string FromTime, string ToTime, long AdminUserId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // FromTime and ToTime are strings forwarded unchanged. adminUserId lets the server
            // scope the summary to the requesting administrator.
            var request = new RestRequest(RestConfig.EmployeeShiftSummaryForDate, Method.GET);
            request.AddParameter("clubId", ClubId);
            request.AddParameter("FromTime", FromTime);
            request.AddParameter("ToTime", ToTime);
            request.AddParameter("adminUserId", AdminUserId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        public static void GetEmployeeShiftsummaryForDay(long ClubId, string date, long AdminUserId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // This is the single-day variant. It sends date instead of a FromTime/ToTime pair and
            // otherwise uses the same parameters and headers as the date-range call.
            var request = new RestRequest(RestConfig.EmployeeShiftSummaryForDay, Method.GET);
            request.AddParameter("clubId", ClubId);
            request.AddParameter("date", date);
            request.AddParameter("adminUserId", AdminUserId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        public static RestRequestAsyncHandle GetOrderPaymentsReport(long clubid, long? orderId, string fromDate, string toDate, string authcode, string First6ORLast4, string paymentMethodType, int? pageIndex, int? pageSize, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The report takes nine filters. orderId, pageIndex and pageSize are nullable, so a
            // caller can leave them unset to widen the search or skip paging, though the server
            // decides what an absent value means.
            var request = new RestRequest(RestConfig.GetOrderPaymentsReport, Method.GET);
            request.AddParameter("clubid", clubid);
            request.AddParameter("orderId", orderId);
            // authcode, First6ORLast4 and paymentMethodType are optional text filters that are
            // passed through unchanged.
            request.AddParameter("authcode", authcode);
            request.AddParameter("First6ORLast4", First6ORLast4);
            request.AddParameter("paymentMethodType", paymentMethodType);
            // The C# names fromDate and toDate are sent under the keys startDate and endDate.
            // Anyone adding filters should check the key strings, not the argument names.
            request.AddParameter("startDate", fromDate);
            request.AddParameter("endDate", toDate);
            request.AddParameter("pageIndex", pageIndex);
            request.AddParameter("pageSize", pageSize);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // The handle is returned so that a report screen can abort a slow or superseded query.
            var serverResponseTask = client.ExecuteAsync(request, callback);
            return serverResponseTask;
        }
        public static void GetRateMapRatesList(DateTime dt, long courseId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.RateMapRatesList, Method.GET);
            // The custom format gives a four-digit year, two-digit month and two-digit day joined
            // by hyphens. The time of day in dt is dropped, so any time on the same day produces
            // the same query.
            request.AddParameter("date", dt.ToString("yyyy-MM-dd"));
            request.AddParameter("courseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        public static void GetApplicationList(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The application list is fetched with POST so that the filter object travels as a
            // JSON body.
            var request = new RestRequest(RestConfig.GetApplicationList, Method.POST);
            var reqParam = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", reqParam, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");

            client.ExecuteAsync(request, callback);
        }
        public static void AcceptMembershipApplication(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // Accepting an application is a server-side change. The callback's response is the
            // only confirmation, and nothing here retries on failure.
            var request = new RestRequest(RestConfig.AcceptMembershipApplication, Method.POST);
            var reqParam = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", reqParam, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            client.ExecuteAsync(request, callback);
        }

        public static void UploadClassTypeClubBannerImage(long? ClubId, long? ClassTypeId, string AttachmentType, object fileData, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The query string is built by string interpolation instead of AddParameter, and the
            // attachment type is fixed to BannerImage. An interpolated null becomes empty text, so
            // ClubId 12 with a null ClassTypeId gives
            // ?ClubId=12&ClassTypeId=&AttachmentType=BannerImage.
            var request = new RestRequest(RestConfig.UploadClassTypeClubBannerImage + $"?ClubId={ClubId}&ClassTypeId={ClassTypeId}" + $"&AttachmentType=BannerImage", Method.POST);
            // fileData becomes the raw request body, and its declared content type is image/jpeg.
            // No JSON serialization is applied, so the caller must pass the image in a form
            // RestSharp can write as a body.
            request.AddParameter($"image/jpeg", fileData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // No explicit Content-Type header is added here, so the image/jpeg type given with the
            // body is what describes the upload.
            client.ExecuteAsync(request, callback);
        }
    }
}

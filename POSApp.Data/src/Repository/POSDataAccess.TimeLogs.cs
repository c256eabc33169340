/*
 * Sends asynchronous HTTP calls to one REST back end for time-clock entries, policies, payroll,
 * membership resignation, credit voucher summaries, Mailchimp, QuickBooks and FirstPay account
 * data. Each static method creates a new RestClient on RestConfig.EndPoint and a RestRequest for
 * one route constant from RestConfig. It then attaches either a JSON body serialized with Json.NET
 * or plain named parameters. It adds the API key and user token headers, and in most methods the
 * POS version header, before handing the request to ExecuteAsync with the caller's callback. No
 * state is shared between calls, so the methods can be called in any order, and every result
 * reaches the caller only through the IRestResponse given to the callback.
 */
using System;
using RestSharp;
using Newtonsoft.Json;
using POSApp.Config;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        #region AddNewPolicyDetails
        /// <summary>
        /// Serializes Body with Json.NET's default settings, so property names go out as declared
        /// in the object's type, and a null Body becomes the literal JSON text null. The method
        /// returns as soon as the request is queued, and the outcome arrives later through
        /// callback.
        /// </summary>
        public static void AddNewPolicyDetails(object Body, Action<IRestResponse> callback)
        {
            // A fresh client per call means nothing such as cookies or base-URL changes carries
            // over between requests, and the endpoint is read from RestConfig at the moment of the
            // call.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddNewPolicyData, Method.POST);
            string json = JsonConvert.SerializeObject(Body);
            // With ParameterType.RequestBody, RestSharp uses the parameter name as the body's
            // content type and sends the string unchanged as the raw request body, so the JSON is
            // not form-encoded.
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            // The same API key, user token and version header trio is repeated in most methods of
            // this class. A change to how the service authenticates has to be made in each method.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // Connection and timeout failures are reported through the response's status and error
            // fields passed to callback rather than thrown here. Callers must therefore inspect
            // the response instead of relying on try/catch around this call.
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region SaveLogEntry
        /// <summary>
        /// Posts a new clock-in record to the AddClockInTimeData route, using the same JSON-body
        /// pattern as AddNewPolicyDetails and differing only in the route.
        /// </summary>
        public static void SaveLogEntry(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddClockInTimeData, Method.POST);
            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region UpdateLogEntry
        /// <summary>
        /// Sends the changed entry as a POST to UpdateClockInTimeData rather than as a PUT. No id
        /// parameter is added, so whatever identifies the entry to update must be inside Body.
        /// </summary>
        public static void UpdateLogEntry(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateClockInTimeData, Method.POST);
            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region DeleteLogUser
        /// <summary>
        /// Issues an HTTP DELETE on the DeleteLogUserData route with the id sent as a named
        /// parameter instead of a JSON body. Unlike most methods here, it sends no POS version
        /// header.
        /// </summary>
        public static void DeleteLogUser(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteLogUserData, Method.DELETE);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region GetLogLast
        /// <summary>
        /// Asks for the latest log record of one admin user. Both values are default-type
        /// parameters on a GET, which RestSharp appends to the query string, so AdminUserId 5 and
        /// ClubId 2 give ?AdminUserId=5&amp;ClubId=2 after the route.
        /// </summary>
        public static void GetLogLast(long AdminUserId, long? ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetClockInTimeData, Method.GET);
            request.AddParameter("AdminUserId", AdminUserId);
            // ClubId is a nullable long, and it is passed on unchanged to RestSharp without any
            // check.
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region GetPendingListByUser
        /// <summary>
        /// Sends the filter for the pending list as a JSON POST body rather than as query
        /// parameters, so the server reads whatever shape the caller's object serializes to.
        /// </summary>
        public static void GetPendingListByUser(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetPendingListData, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region GetPayrollSummary
        /// <summary>
        /// Posts the caller's criteria object as JSON to the GetPayrollSummary route. The summary
        /// itself is computed by the server and arrives only in the callback's response content.
        /// </summary>
        public static void GetPayrollSummary(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetPayrollSummary, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region  GetTimeCardListData

        /// <summary>
        /// Requests one page of time cards. pageIndex and pageSize are forwarded unchanged and not
        /// checked here, so zero or negative values reach the server as given. For example,
        /// pageIndex 2 and pageSize 20 become pageIndex=2&amp;pageSize=20 in the query string.
        /// </summary>
        public static void GetTimeCardListData(long AdminUserId, long pageIndex, long pageSize, long? ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTimeCardListData, Method.GET);
            request.AddParameter("AdminUserId", AdminUserId);
            request.AddParameter("pageIndex", pageIndex);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region GetUsersLogTime
        /// <summary>
        /// Builds the same kind of paged GET as GetTimeCardListData but against
        /// GetUsersLogTimeData. Here AdminUserId is nullable as well as ClubId.
        /// </summary>
        public static void GetUsersLogTime(long? AdminUserId, long pageIndex, long pageSize, long? ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetUsersLogTimeData, Method.GET);
            request.AddParameter("AdminUserId", AdminUserId);
            request.AddParameter("pageIndex", pageIndex);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region GetFindUserLog
        /// <summary>
        /// Searches logs between two dates given as strings. They are not parsed or validated here,
        /// so their format must be one the server accepts. ClubId is a required long in this
        /// method, unlike the nullable club id in the other paged queries.
        /// </summary>
        public static void GetFindUserLog(long? AdminUserId, long ClubId, string StartDate, string EndDate, long pageIndex, long pageSize, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetFindUserLogData, Method.GET);

            // All six values become query-string parameters of the GET, with their names spelled
            // exactly as written here.
            request.AddParameter("AdminUserId", AdminUserId);
            request.AddParameter("StartDate", StartDate);
            request.AddParameter("EndDate", EndDate);
            request.AddParameter("pageIndex", pageIndex);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region  GetAllUserLogTime
        /// <summary>
        /// Posts the caller's filter object as JSON to GetAllLogTimeData. Any paging or date limits
        /// must therefore be fields of body rather than separate arguments.
        /// </summary>
        public static void GetAllUserLogTime(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetAllLogTimeData, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region GetTimeLogReport
        /// <summary>
        /// Sends report criteria as a JSON body to GetTimeLogReportData. The report content arrives
        /// only through the callback's response.
        /// </summary>
        public static void GetTimeLogReport(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTimeLogReportData, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region UpdateTeeTimePolicy
        /// <summary>
        /// Posts the edited policy as JSON to the EditPolicyData route, the same policy route
        /// family used by AddNewPolicyDetails and DeletePolicyDetails.
        /// </summary>
        public static void UpdateTeeTimePolicy(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditPolicyData, Method.POST);
            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region DeletePolicyDetails
        /// <summary>
        /// Uses POST rather than DELETE, and sends the nullable Id as a named parameter with no
        /// JSON body, even though the JSON Content-Type header is still added.
        /// </summary>
        public static void DeletePolicyDetails(long? Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeletePolicyData, Method.POST);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region GetMembershipData
        /// <summary>
        /// Posts the caller's query object as JSON to the MembershipData route. The four
        /// resignation and history methods that follow use the same pattern on their own routes.
        /// </summary>
        public static void GetMembershipData(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MembershipData, Method.POST);

            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sends the member and resignation details as JSON to MembershipSetResignationDate. Any
        /// date inside Body is serialized by Json.NET's default date handling.
        /// </summary>
        public static void SetResignationDateForMember(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MembershipSetResignationDate, Method.POST);

            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts Body to CancelMembershipResignation. This is a separate route from
        /// ClearMembershipResignationDate used by ClearMemberResignation, so callers must choose
        /// the method that matches the server operation they need.
        /// </summary>
        public static void CancelMemberResignation(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CancelMembershipResignation, Method.POST);

            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts Body as JSON to the ClearMembershipResignationDate route. Body is serialized
        /// exactly as given, with no fields added or checked here.
        /// </summary>
        public static void ClearMemberResignation(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ClearMembershipResignationDate, Method.POST);

            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the caller's request object to MembershipHistory. Any paging or filtering must be
        /// expressed inside Body.
        /// </summary>
        public static void GetMembershipHistory(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MembershipHistory, Method.POST);

            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region CreditVoucherOrders
        /// <summary>
        /// Asks the server for a credit voucher order summary by posting the criteria object as
        /// JSON to CreditVoucherOrderSummary.
        /// </summary>
        public static void GetCreditVoucherOrderSummary(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CreditVoucherOrderSummary, Method.POST);

            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Mailchimp

        /// <summary>
        /// Posts the account settings object as JSON to SaveMailChimpAccount. Whatever credentials
        /// Body holds travel in the request body over the configured endpoint.
        /// </summary>
        public static void SaveMailChimpAccount(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveMailChimpAccount, Method.POST);

            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Triggers a customer sync for one club through a POST with no body. The headers are added
        /// in a different order than elsewhere, but HTTP header order has no effect on the request.
        /// </summary>
        public static void SyncCustomersWithMailChimp(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SyncCustomersWithMailchimp, Method.POST);

            // The parameter type is pinned to QueryString because RestSharp would otherwise put a
            // default parameter of a POST into the form body. Pinning it keeps clubId in the URL.
            request.AddParameter("clubId", clubId, ParameterType.QueryString);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Does the same as SyncCustomersWithMailChimp but targets the customer-groups sync route,
        /// again with clubId forced into the query string.
        /// </summary>
        public static void SyncCustomerGroupsWithMailChimp(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SyncCustomerGroupsWithMailchimp, Method.POST);
            request.AddParameter("clubId", clubId, ParameterType.QueryString);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Reads the stored Mailchimp account for a club with a GET. The query parameter is named
        /// ClubId here, while the sync methods send clubId, so each name is kept exactly as
        /// written.
        /// </summary>
        public static void GetMailChimbAccountByClubId(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMailChimpAccountByClubId, Method.GET);

            request.AddParameter("ClubId", clubId, ParameterType.QueryString);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region QuickBooks Account
        /// <summary>
        /// Fetches QuickBooks account data for a nullable club id, which goes into the query string
        /// of a GET.
        /// </summary>
        public static void GetQuickBookAccount(long? ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.QuickbookAccount, Method.GET);

            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region FirstPay Account
        /// <summary>
        /// Requests FirstPay credentials for one club with a GET. The values come back in the
        /// callback's response content, so callers decide how they are held afterwards.
        /// </summary>
        public static void GetFirstPayCredentials(long ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.FirstPayAccount, Method.GET);

            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Works like GetFirstPayCredentials but also sends TerminalID, so the server can return
        /// credentials for one terminal within the club.
        /// </summary>
        public static void GetFirstPayCredentialsTerminalSpecific(long ClubId, long TerminalID, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.FirstPayAccountTerminalSpecific, Method.GET);

            request.AddParameter("ClubId", ClubId);
            request.AddParameter("TerminalID", TerminalID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Employee Management
        /// <summary>
        /// Fetches the payroll configuration for one club with a GET that carries ClubId in the
        /// query string.
        /// </summary>
        public static void GetPayrollConfiguration(long ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetPayrollConfiguration, Method.GET);

            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion
    }
}

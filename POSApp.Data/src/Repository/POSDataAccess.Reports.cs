/*
 * Fetches report and membership data: corporate reconciliation, voucher ledger, credit voucher
 * reports, membership type changes, member activities, drawer actions, membership details and
 * member spending against minimums. Most calls POST the caller's object as a JSON body. The
 * voucher ledger and spending report instead send typed values as query parameters on a GET. Each
 * request carries the API key, user token and POS version headers and runs with ExecuteAsync, so
 * results arrive in the caller's callback. Only the reconciliation report returns its
 * RestRequestAsyncHandle, and the rest return nothing.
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
        /// Returns the handle so the report screen can abort a request that is still running.
        /// </summary>
        public static RestRequestAsyncHandle GetCorporateReconciliationReport(object body, Action<IRestResponse> callback)
        {
            // The body's shape is whatever the caller built. This method only serializes it and
            // does not check it.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCorporateReconciliationReport, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // Returning ExecuteAsync's handle lets the caller call Abort on it while the report is
            // still loading.
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Reads one voucher's ledger a page at a time. The voucher id, page and page size travel
        /// as query parameters.
        /// </summary>
        public static void GetVoucherLedger(long voucherId, int? page, int? pageSize, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetVoucherLedger, Method.GET);
            request.AddParameter("voucherId", voucherId);
            // page and pageSize are added even when null, unlike the optional parameters elsewhere
            // that are skipped when null.
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Credit voucher report filters are posted as a JSON body rather than sent as query
        /// parameters.
        /// </summary>
        public static void GetCreditVoucherReportData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCreditVoucherReportData, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// A membership type change is sent as a POST like the report reads around it, so the
        /// callback receives the server's reply to the change.
        /// </summary>
        public static void MembershipTypeChange(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MembershipTypeChange, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Member activities are requested with a posted filter object, and the result comes back
        /// through the callback.
        /// </summary>
        public static void MemberActivities(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MemberActivities, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Drawer action data is read with a posted body, in the same way as the other POST reports
        /// in this file.
        /// </summary>
        public static void GetDrawerActionData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetDrawerActionData, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Membership details are requested with a posted body, and the response goes straight to
        /// the caller's callback.
        /// </summary>
        public static void MembershipDetails(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MembershipDetails, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sends every filter as a query parameter on a GET. The three dates, the search text and
        /// the paging all go in the query string.
        /// </summary>
        public static void GetMemberSpendingReportForMinimumV2(long clubId, DateTime fromDate, DateTime toDate, DateTime selectedDate, string searchText, int? page, int? pageSize, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMemberSpendingReportForMinimumV2, Method.GET);
            request.AddParameter("clubId", clubId);
            // Only the date part is sent, so a DateTime late in the evening still asks for that
            // calendar day, and its time is lost.
            request.AddParameter("fromDate", fromDate.ToString("yyyy-MM-dd"));
            request.AddParameter("toDate", toDate.ToString("yyyy-MM-dd"));
            request.AddParameter("selectedDate", selectedDate.ToString("yyyy-MM-dd"));
            // searchText, page and pageSize are passed through as given, with no trimming or
            // defaults applied here.
            request.AddParameter("searchText", searchText);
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

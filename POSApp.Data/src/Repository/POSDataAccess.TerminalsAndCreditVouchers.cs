/*
 * Wraps a set of back-end HTTP calls made with RestSharp. Each static method builds one request
 * against a path held in RestConfig, attaches the same three configured identity headers, and
 * hands the response to the caller's callback instead of returning data. Most methods serialize an
 * arbitrary body to JSON with Newtonsoft and POST it through a fresh RestClient for
 * RestConfig.EndPoint. A few send a single id as a plain parameter, and three of those pass
 * execution to Utility.RequestAPI. No state is kept between calls, so requests may be issued in
 * any order and may complete in any order. Only GetProducts3 returns its async handle; the others
 * return nothing, and all parsing and error handling is left to the callback.
 */
using POSApp.Data.DataModels;
using System;
using RestSharp;
using Newtonsoft.Json;
using System.Management;
using POSApp.Config;
using RestSharp.Authenticators;
namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {

        /// <summary>
        /// Serializes body with Newtonsoft and POSTs it to the RestConfig.DeleteEventScheduleSlot
        /// path. The method returns as soon as the request is started, and the callback receives
        /// the raw IRestResponse later.
        /// </summary>
        public static void DeleteEventScheduleSlot(object body, Action<IRestResponse> callback)
        {
            // A new client per call means nothing is shared between concurrent requests. The base
            // address is read from RestConfig at call time, so a changed EndPoint affects only
            // later calls.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteEventScheduleSlot, Method.POST);

            // A null body serializes to the JSON literal null, which is still sent as the request
            // body rather than being omitted.
            var json = JsonConvert.SerializeObject(body);
            // For a RequestBody parameter RestSharp uses the parameter name as the body content
            // type, so this line by itself marks the payload as application/json.
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            // The key and value of each of these three headers are read from RestConfig on every
            // call. Every request built in this file carries the same three, so a change to one
            // RestConfig value reaches all of them.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // RestSharp reports transport failures through the response's status and error fields
            // rather than by throwing here, so the callback has to check them before reading
            // Content. The callback may also run on a thread other than the caller's.
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Same POST pattern as above, but typed to TeeGroupBookingRequestBody, so the JSON shape
        /// follows that class's serialized properties. It is sent to RestConfig.AddTeeGroupBooking.
        /// </summary>
        public static void AddTeeGroupBooking(TeeGroupBookingRequestBody body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddTeeGroupBooking, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Identical to AddTeeGroupBooking except for the target path
        /// RestConfig.EditTeeGroupBooking; the same body type serves both calls.
        /// </summary>
        public static void EditTeeGroupBooking(TeeGroupBookingRequestBody body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditTeeGroupBooking, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Unlike the JSON methods, this builds only the request and passes it with the callback to
        /// Utility.RequestAPI, which supplies the client and runs the request.
        /// </summary>
        public static void DeleteTeeGroupBooking(int Id, Action<IRestResponse> callback)
        {
            var request = new RestRequest(RestConfig.DeleteTeeGroupBooking, Method.GET);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // On a GET, RestSharp places this parameter in the query string, so Id 42 is sent as
            // ID=42 after the configured path. The name is upper-case here, while the other id
            // methods use Id or ClubId.
            request.AddParameter("ID", Id);
            Utility.RequestAPI(request, callback);
        }

        /// <summary>
        /// POSTs the body to RestConfig.SummaryStatistics. The RestConfig member, not the method
        /// name, decides which server path is hit, so search by that member when tracing a call.
        /// </summary>
        public static void GetDashBoardBLockData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SummaryStatistics, Method.POST);

            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// POSTs the body to RestConfig.AddLocation. The body is untyped, so whatever public
        /// properties the passed object has are serialized as-is.
        /// </summary>
        public static void AddTerminalLocation(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddLocation, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// GET to RestConfig.GetLocationsByClub with no body. ClubId travels in the query string,
        /// and the request runs on its own client rather than through Utility.RequestAPI.
        /// </summary>
        public static void GetLocationsByClub(long ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetLocationsByClub, Method.GET);
            // ClubId is a long, so ids beyond the int range pass through intact; for example,
            // 5000000000 is sent as ClubId=5000000000.
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// POST with no JSON body, executed through Utility.RequestAPI in the same way as
        /// DeleteTeeGroupBooking.
        /// </summary>
        public static void DeleteTerminal(int Id, Action<IRestResponse> callback)
        {
            var request = new RestRequest(RestConfig.DeleteTerminal, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // With POST and no explicit body, RestSharp encodes a GetOrPost parameter as form data
            // in the body rather than in the URL. When RestSharp sends this request, the server
            // therefore reads Id from a form field.
            request.AddParameter("Id", Id);
            Utility.RequestAPI(request, callback);
        }
        /// <summary>
        /// Same shape as DeleteTerminal, targeting RestConfig.DeleteTerminalLocation. Id again
        /// becomes a form field when RestSharp sends the request.
        /// </summary>
        public static void DeleteTerminalLocation(int Id, Action<IRestResponse> callback)
        {
            var request = new RestRequest(RestConfig.DeleteTerminalLocation, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("Id", Id);
            Utility.RequestAPI(request, callback);
        }


        /// <summary>
        /// POSTs Body as JSON to RestConfig.PaymentByWallet. Whether the payment went through is
        /// known only from the response passed to callback, since nothing is inspected here.
        /// </summary>
        public static void PaymentByWallet(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.PaymentByWallet, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// POSTs the body to RestConfig.EditTerminal. It pairs with AddTerminal below, which uses
        /// the same pattern against RestConfig.AddTerminal.
        /// </summary>
        public static void EditTerminal(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditTerminal, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// POSTs the body to RestConfig.EditLocation, the counterpart of AddTerminalLocation's
        /// RestConfig.AddLocation call.
        /// </summary>
        public static void EditLocation(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditLocation, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The credit voucher reads that follow all POST a JSON body, even though they only fetch
        /// data. The server path comes from the matching RestConfig member, here
        /// CreditVoucherSummaryStatisticsData.
        /// </summary>
        public static void GetCreditVoucherSummaryStatistics(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CreditVoucherSummaryStatisticsData, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// POSTs the body to RestConfig.CreditVoucherListData. Any paging or filter values must be
        /// properties of the passed object, since no other parameters are added.
        /// </summary>
        public static void GetCreditVoucherListData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CreditVoucherListData, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Takes no separate customer id; any identifier travels inside the serialized body, which
        /// is POSTed to RestConfig.GetCreditVoucherListByCustomerId.
        /// </summary>
        public static void GetCreditVoucherListByCustomer(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCreditVoucherListByCustomerId, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// POSTs the body to RestConfig.CreditVoucherTotalData, following the same pattern as the
        /// other voucher reads.
        /// </summary>
        public static void GetCreditVoucherTotalData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CreditVoucherTotalData, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// GET with the id as a query parameter, executed on a fresh client directly rather than
        /// through Utility.RequestAPI as the other delete methods are.
        /// </summary>
        public static void DeleteVoucher(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteVoucher, Method.GET);
            // For example, id 17 is sent as Id=17 in the query string. RestSharp joins it with &
            // if the configured path already carries a query.
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Same shape as DeleteVoucher: a GET with a long Id query parameter, sent to
        /// RestConfig.UnArchiveVoucher.
        /// </summary>
        public static void UnArchiveVoucher(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UnArchiveVoucher, Method.GET);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// POSTs the body to RestConfig.SearchCreditVoucherListData. Search terms are whatever the
        /// passed object serializes to.
        /// </summary>
        public static void GetSearchCreditVoucherListData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SearchCreditVoucherListData, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// POSTs the body to RestConfig.CourseDailySummary, with the same headers as every other
        /// call.
        /// </summary>
        public static void GetDailyCourseSummaryData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CourseDailySummary, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// POSTs the body to RestConfig.EditVoucher. Any id of the voucher being edited must be
        /// part of the body, since no separate id parameter is added.
        /// </summary>
        public static void EditVoucher(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditVoucher, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Report fetch that POSTs the body to RestConfig.PlaysSummaryReportData. The report data
        /// arrives only through callback.
        /// </summary>
        public static void GetPlaysSummaryData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.PlaysSummaryReportData, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Report fetch that POSTs the body to RestConfig.NoShowSummaryReportData.
        /// </summary>
        public static void GetNoShowSummaryData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.NoShowSummaryReportData, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Report fetch that POSTs the body to RestConfig.TerminalSummaryReportData.
        /// </summary>
        public static void GetTerminalSummaryData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TerminalSummaryReportData, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Report fetch that POSTs the body to RestConfig.VirtualTerminalSummaryReportData. It has
        /// the same shape as GetTerminalSummaryData but a separate server path.
        /// </summary>
        public static void GetVirtualTerminalSummaryData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.VirtualTerminalSummaryReportData, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// POSTs the body to RestConfig.GetTerminalDailySummary.
        /// </summary>
        public static void GetTerminalDailySummary(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTerminalDailySummary, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// POSTs the body to RestConfig.AddTerminal. It is the create counterpart of EditTerminal.
        /// </summary>
        public static void AddTerminal(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddTerminal, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// POSTs the body to RestConfig.GetProducts. It discards the async handle, so an in-flight
        /// request cannot be cancelled from outside.
        /// </summary>
        public static void GetProducts(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetProducts, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Same request as GetProducts but sent to RestConfig.GetProducts3, and it returns the
        /// RestRequestAsyncHandle from ExecuteAsync. The caller can call Abort on it, for example
        /// to drop an older product query when a newer one starts.
        /// </summary>
        public static RestRequestAsyncHandle GetProducts3(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetProducts3, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // Returning the handle does not wait for the response; the callback still delivers it.
            return client.ExecuteAsync(request, callback);
        }

    }
}

/*
 * Sends one-shot HTTP calls to the back-office REST service to read and save payment-terminal
 * credentials and integration settings, fetch export data and request summary reports. Every
 * method builds a fresh RestClient on RestConfig.EndPoint, aims a RestRequest at a resource path
 * held in RestConfig, adds the same three key, token and version headers, and hands the request to
 * ExecuteAsync. The caller's callback gets the raw IRestResponse and must check the status and
 * parse the content itself. GET methods send ids as query parameters, while POST methods send a
 * JSON body. Calls share no state beyond the static RestConfig values, which must be set before
 * any method runs.
 */
using log4net;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using RestSharp;
using System;
using System.Data.SQLite;
using Dapper;
using System.Xml.Serialization;
using System.Threading;
using POSApp.Data.DataModels.LightSpeed;
using Newtonsoft.Json;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// Returns at once and never blocks the caller; the result arrives later through callback.
        /// That includes transport failures, which RestSharp reports on the response's
        /// ResponseStatus and ErrorException rather than by throwing here.
        /// </summary>
        public static void GetSoundPaymentsCredentials(long ClubId, long CCTerminalId, Action<IRestResponse> callback)
        {
            // A new client per call means nothing is shared between concurrent requests, so two
            // lookups for different terminals cannot interfere with each other.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SoundPayments, Method.GET);
            // On a GET, RestSharp puts these pairs in the query string. ClubId 12 and terminal 5
            // give "?ClubId=12&TerminalId=5" after the configured resource path.
            request.AddParameter("ClubId", ClubId);
            request.AddParameter("TerminalId", CCTerminalId);

            // These three headers are repeated on every request in this class. A new endpoint that
            // leaves any of them out sends a request without the key, user token or POS version
            // that the other calls carry.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // This GET has no body, so this header only labels the request. The parameters still
            // travel in the query string.
            request.AddHeader("Content-Type", "application/json");
            // The async handle is discarded here, so callers of this method cannot abort the
            // request once it has started.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Built the same way as GetSoundPaymentsCredentials, with the same ClubId and TerminalId
        /// query string, but aimed at the RestConfig.POSLinks resource. The callback gets the raw
        /// response.
        /// </summary>
        public static void GetPOSLinksCredentials(long ClubId, long CCTerminalId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.POSLinks, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddParameter("TerminalId", CCTerminalId);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the whole account object as the body. Whatever properties it holds at call time
        /// are what the server receives, so fill it completely before calling.
        /// </summary>
        public static void UpdateFirstPayCredentials(FirstPayAccount firstpay, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateFirstPaySettings, Method.POST);
            // AddJsonBody serializes with RestSharp's own serializer and sets the JSON content
            // type itself, which is why no explicit Content-Type header is added below.
            request.AddJsonBody(firstpay);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Takes an untyped object, so any shape the caller builds is posted unchanged. This method
        /// does nothing to check that the payload matches what the payroll endpoint expects.
        /// </summary>
        public static void SavePayrollConfiguration(object payroll, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            
            var request = new RestRequest(RestConfig.SavePayrollConfiguration, Method.POST);
            // Newtonsoft serialization is used here instead of AddJsonBody. Property names, null
            // handling and date formats follow Json.NET defaults, so switching one style for the
            // other can change what the server receives. A null payload becomes the literal text
            // null.
            string jsonToSend = JsonConvert.SerializeObject(payroll);
            // With ParameterType.RequestBody the parameter name is taken as the content type and
            // the string is sent verbatim as the body. RestSharp does not serialize it a second
            // time.
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same pattern as UpdateFirstPayCredentials. The account collection is serialized by
        /// RestSharp and posted to RestConfig.UpdateSoundPaymentsSettings.
        /// </summary>
        public static void UpdateSoundPaymentsCredentials(SoundPaymentAccounts soundPaymentAccounts, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateSoundPaymentsSettings, Method.POST);
            request.AddJsonBody(soundPaymentAccounts);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the supplied accounts object to RestConfig.UpdatePOSLinksSettings. The parameter
        /// shares its type's name, so inside this method the name refers to the argument.
        /// </summary>
        public static void UpdatePOSLinksCredentials(POSLinkAccounts POSLinkAccounts, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdatePOSLinksSettings, Method.POST);
            request.AddJsonBody(POSLinkAccounts);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Only the club id is sent, unlike the terminal lookups above, so the server returns
        /// club-level settings. The response body is left for the callback to deserialize.
        /// </summary>
        public static void GetLightSpeedCredentials(long ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetLightSpeedIntegration, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Passes paging and sorting straight through as query parameters; nothing is validated or
        /// defaulted here. A null orderby or load_relations is still added as a parameter, and how
        /// it is encoded is left to RestSharp.
        /// </summary>
        public static void GetLsSalesdata(long clubId, int limit, int offset, string orderby, int orderby_desc, string load_relations, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetLsSalesData, Method.GET);
            // The name here is lowercase clubId, unlike the ClubId used by the other GETs. Keep
            // the casing the endpoint expects if this is edited.
            request.AddParameter("clubId", clubId);
            request.AddParameter("limit", limit);
            request.AddParameter("offset", offset);
            request.AddParameter("orderby", orderby);
            request.AddParameter("orderby_desc", orderby_desc);
            request.AddParameter("load_relations", load_relations);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the integration settings with RestSharp's serializer to
        /// RestConfig.SaveLightSpeedIntegration. The callback must check the response status to
        /// learn whether the save worked.
        /// </summary>
        public static void SaveLightSpeedCredentials(LightSpeedIntegration lightSpeedIntegration, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveLightSpeedIntegration, Method.POST);
            request.AddJsonBody(lightSpeedIntegration);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the check-in list for tee group bookings and hands the raw response to the
        /// callback.
        /// </summary>
        public static void LightSpeedTeeGroupBookingCheckin(TeeGroupBookingCheckinlist teeGroupBookingCheckin, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.LightSpeedTeeGroupBookingCheckin, Method.POST);
            var teetimecheck = JsonConvert.SerializeObject(teeGroupBookingCheckin);
            // The body is produced here by AddJsonBody from the original object, not from the
            // Newtonsoft string built on the line above.
            request.AddJsonBody(teeGroupBookingCheckin);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same shape as GetLightSpeedCredentials: a GET with ClubId in the query string, aimed at
        /// RestConfig.GetTswIntegration.
        /// </summary>
        public static void GetTswCredentials(long ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTswIntegration, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Takes an untyped object and sends its Json.NET text as the raw body. Unlike the report
        /// calls below, no explicit Content-Type header is added; the JSON type comes from the body
        /// parameter's name.
        /// </summary>
        public static void SaveTswCredentials(object tswIntegration, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveTswIntegration, Method.POST);
            // Serializing before building the body means Json.NET settings, not RestSharp's,
            // decide the field names seen by the server.
            string jsonToSend = JsonConvert.SerializeObject(tswIntegration);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches the employee data for one club by ClubId. The result shape is whatever the
        /// endpoint returns, and the callback must parse it.
        /// </summary>
        public static void GetIzonTrxEmployee(long ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetIzonTrxEmployee, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The parameter is named tswIntegration but posts to RestConfig.SaveIzonCredentials. It
        /// goes by the same Json.NET raw-body path as SaveTswCredentials.
        /// </summary>
        public static void SaveIzonCredentials(object tswIntegration, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveIzonCredentials, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(tswIntegration);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Named Get but sent as a POST, because the filter object travels as a JSON body rather
        /// than in the query string. The same holds for the export and lookup methods that follow.
        /// </summary>
        public static void GetQBInventoryExportData(Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.QBInventoryExport, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the caller's filter object to RestConfig.RefundByCashData with the Json.NET
        /// raw-body pattern and returns nothing, so the request cannot be cancelled.
        /// </summary>
        public static void GetRefundData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.RefundByCashData, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sent as a POST with a JSON body even though it only reads data. The filter object is
        /// passed through unchanged.
        /// </summary>
        public static void GetRegistrations(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetRegistrations, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves an account record by posting the untyped Body as Json.NET text to
        /// RestConfig.AddQuickbookAccount.
        /// </summary>
        public static void SaveQuickBookAccount(Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddQuickbookAccount, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Export request for customer data. It is the same POST and raw-body pattern as
        /// GetQBInventoryExportData, with only the resource path changed.
        /// </summary>
        public static void GetQBCustomersExportData(Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetQBCustomersExportData, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts search criteria and returns the matching orders through the callback. Like the
        /// other helpers here, it does not check the criteria object.
        /// </summary>
        public static void FindCustomerOrders(Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.FindCustomerOrders, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Export request for sales data with the same POST and raw-body pattern. Its handle is
        /// discarded, unlike the report methods below.
        /// </summary>
        public static void GetQBSalesExportData(Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetQBSalesExportData, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// From here on, each method returns the RestRequestAsyncHandle that ExecuteAsync gives
        /// back. A screen can keep it and call Abort when the user leaves or starts a new report,
        /// instead of waiting for a slow summary.
        /// </summary>
        public static RestRequestAsyncHandle GetPaymentSummaryData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetPaymentSummaryData, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var cts = new CancellationTokenSource();
            // Returning the handle does not change delivery. The callback still runs when the
            // response or an error arrives, so a caller that aborts should be ready for the
            // callback's outcome.
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same as GetPaymentSummaryData but aimed at RestConfig.GetGeneralLedgerSummaryData. The
        /// caller owns the returned handle and the callback.
        /// </summary>
        public static RestRequestAsyncHandle GetGeneralLedgerSummaryData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGeneralLedgerSummaryData, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var cts = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// GL code summary request. The body object, typically a filter, is serialized with
        /// Json.NET and posted; the handle allows cancelling the request.
        /// </summary>
        public static RestRequestAsyncHandle GetGLCodeSummaryData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGLCodeSummaryData, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var cts = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Variant of GetGLCodeSummaryData aimed at RestConfig.GetGLCodeSummaryForBannerExport. The
        /// request is built the same way, with only the resource path changed.
        /// </summary>
        public static RestRequestAsyncHandle GetGLCodeSummaryDataForBannerExport(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGLCodeSummaryForBannerExport, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var cts = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Discount summary report. The request is built the same way as the other summaries, and
        /// the handle is returned so the call can be aborted.
        /// </summary>
        public static RestRequestAsyncHandle GetDiscountSummaryData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetDiscountSummaryData, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var cts = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Second endpoint for the GL code summary. The request looks the same on the client side,
        /// so any difference in the result comes from the RestConfig.GetGLCodeSummaryDataV2
        /// resource and the body the caller sends.
        /// </summary>
        public static RestRequestAsyncHandle GetGLCodeSummaryDataV2(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGLCodeSummaryDataV2, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var cts = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Third GL code summary endpoint. It posts the Json.NET body to
        /// RestConfig.GetGLCodeSummaryDataV3 with the shared headers.
        /// </summary>
        public static RestRequestAsyncHandle GetGLCodeSummaryDataV3(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGLCodeSummaryDataV3, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // The handle is returned like the other report calls, so callers can abort this
            // request in the same way.
            return client.ExecuteAsync(request, callback);
        }
    }
}

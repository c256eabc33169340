/*
 * Sends one HTTP call to the back-end service per method and hands the response to a
 * caller-supplied callback. Every method creates its own RestClient on RestConfig.EndPoint, takes
 * its route from a RestConfig field, attaches the API key, user token and POS version headers from
 * RestConfig, and starts the call asynchronously, returning before any response arrives. Most
 * methods POST the body object serialized to JSON, while GetRepetitionRule, GetCreditVouchers and
 * GetCreditVouchers2 send GETs with named parameters instead. No state is kept between calls, so
 * they can be made in any order; some return the async handle so a caller can abort, and the rest
 * discard it.
 */
using System.Data.SQLite;
using POSApp.Config;
using System;
using Newtonsoft.Json;
using RestSharp;
using System.Threading;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// Posts the serialized body to the RestConfig.GLCodeGreatPlainsExport route and returns
        /// the RestSharp async handle, which a caller can keep to abort the request before the
        /// callback fires. Every POST method in this class follows the same steps: a new client, a
        /// route, a JSON body, three RestConfig headers plus Content-Type, then ExecuteAsync.
        /// </summary>
        public static RestRequestAsyncHandle GLCodeGreatPlainsExport(object body, Action<IRestResponse> callback)
        {
            // A fresh client per call means nothing is shared between requests; if the endpoint in
            // RestConfig changes, the next call uses the new value.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GLCodeGreatPlainsExport, Method.POST);

            // Newtonsoft serializes whatever object the caller passes with default settings, so
            // the JSON property names follow the object's own members or attributes; a null body
            // becomes the literal text null rather than an empty body.
            var jsonBody = JsonConvert.SerializeObject(body);
            // With ParameterType.RequestBody, RestSharp takes the first argument as the body's
            // content type and sends the JSON string as the raw request body.
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            // The header names and values are read from static RestConfig fields when the request
            // is built, so a token updated after this point only affects later calls, not one
            // already in flight.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var _tokenSource = new CancellationTokenSource();
            // ExecuteAsync returns at once. The callback runs later with the IRestResponse, and
            // transport failures and HTTP error codes arrive through the response's status fields
            // rather than as exceptions thrown here.
            return client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Same pipeline as the export call, aimed at RestConfig.ReconciliationSummaryData; the
        /// body object's shape is whatever that route expects, as nothing here checks it. The
        /// returned handle lets the caller abort, for example when the summary screen is closed or
        /// a new query replaces this one.
        /// </summary>
        public static RestRequestAsyncHandle GetReconciliationSummaryData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ReconciliationSummaryData, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var _tokenSource = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Requests the batch summary from RestConfig.VoucherReconciliationBatchSummary. Like the
        /// other handle-returning methods, a caller that aborts through the handle should still
        /// expect the callback, since RestSharp reports the abort through the response.
        /// </summary>
        public static RestRequestAsyncHandle GetVoucherReconciliationBatchSummaryData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.VoucherReconciliationBatchSummary, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var _tokenSource = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts to RestConfig.InterClubVoucherReconciliationSummary and returns the handle; apart
        /// from the route, the request is built exactly as in the other reconciliation calls, so
        /// shared header or body changes must be made in each method separately.
        /// </summary>
        public static RestRequestAsyncHandle GetInterClubVoucherReconciliationSummaryData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.InterClubVoucherReconciliationSummary, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var _tokenSource = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uses the RestConfig.GetOracleGLCodeSummaryDatav2 route; the method name does not carry
        /// the suffix, so the route, not the name, decides which server version is called.
        /// </summary>
        public static RestRequestAsyncHandle GetOracleGLCodeSummaryData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetOracleGLCodeSummaryDatav2, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var _tokenSource = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same shape as the previous method, on RestConfig.GetMuniGLCodeSummaryDatav2; the two
        /// differ only in the route field.
        /// </summary>
        public static RestRequestAsyncHandle GetMuniGLCodeSummaryData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMuniGLCodeSummaryDatav2, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var _tokenSource = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts to RestConfig.GetQBReportsExportData. This method returns void, so the async
        /// handle is dropped and the only sign of completion is the callback; the request cannot be
        /// aborted from the caller.
        /// </summary>
        public static void GetQBReportsExportData(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetQBReportsExportData, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // Without a returned handle, a caller that needs to ignore a late response has to do
            // so inside its own callback.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sends the edit body to RestConfig.EditQuickbookAccount; whether the account was changed
        /// is known only from the response given to the callback.
        /// </summary>
        public static void EditQuickBookAccount(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditQuickbookAccount, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Creates a banquet event by posting the body to RestConfig.AddNewBanquetEvent; any id the
        /// server assigns would come back in the response content, which this method does not read.
        /// </summary>
        public static void AddNewBanquetEvent(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddNewBanquetEvent, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches the event list from RestConfig.GetBanquetEventData. This is the only
        /// banquet-event call here that returns the handle, so a caller can abort a list load that
        /// a newer one supersedes.
        /// </summary>
        public static RestRequestAsyncHandle GetBanquetEventList(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetBanquetEventData, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var _tokenSource = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the body to RestConfig.GetMenuListEventData even though it only reads data, so
        /// filter values travel in the JSON body rather than the URL.
        /// </summary>
        public static void GetMenuList(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMenuListEventData, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts to RestConfig.AddToSheetData; the body carries everything the server needs,
        /// because no ids or parameters are added here beyond the serialized object.
        /// </summary>
        public static void AddToSheetEvent(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddToSheetData, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletion is also a POST with a JSON body, sent to RestConfig.DeleteItemFromEvent; the
        /// item to remove must be identified inside the body object.
        /// </summary>
        public static void DeleteItemFromEventList(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteItemFromEvent, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Reads the add-on list through RestConfig.GetAddOnsListEventData with a POSTed body, in
        /// the same way as GetMenuList.
        /// </summary>
        public static void GetAddOnsList(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetAddOnsListEventData, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Adds an add-on entry via RestConfig.AddToSheetAddOnData; this is the add-on counterpart
        /// of AddToSheetEvent and uses a separate route.
        /// </summary>
        public static void AddToSheetAddOnEvent(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddToSheetAddOnData, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sends the edited add-on entry to RestConfig.EditItemSheetAddOnData; the body must carry
        /// whatever identifies the entry to change.
        /// </summary>
        public static void EditItemSheetAddOnEvent(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditItemSheetAddOnData, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Removes an add-on entry through RestConfig.DeleteItemFromAddOnsEvent, which is separate
        /// from the route used for removing regular event items.
        /// </summary>
        public static void DeleteItemFromAddOnsEventList(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteItemFromAddOnsEvent, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts to RestConfig.AddRepeationData; the method name and the RestConfig field are
        /// spelled differently, so searches for one name will not find the other.
        /// </summary>
        public static void AddRepeatitionData(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddRepeationData, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Update counterpart of AddRepeatitionData, sent to RestConfig.UpdateRepeationData with
        /// the whole body object serialized.
        /// </summary>
        public static void UpdateRepeatitionData(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateRepeationData, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Creates a repetition rule via RestConfig.AddRepetitionRule; results, including
        /// server-side validation errors, reach the caller only through the callback's response.
        /// </summary>
        public static void AddRepetitionRule(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddRepetitionRule, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sends the changed rule to RestConfig.EditRepetitionRule; the rule being edited has to be
        /// identified within the body, since no id parameter is added here.
        /// </summary>
        public static void EditRepeatitionRule(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditRepetitionRule, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Unlike the POST methods, this GET sends no JSON body. The three arguments become named
        /// parameters, which RestSharp places in the query string for GET requests, so their names
        /// must match what the route reads.
        /// </summary>
        public static void GetRepetitionRule(long RepeatableId, string RepeatableType, bool IsVirtual, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetRepetitionRule, Method.GET);
            // Parameter names are sent exactly as written, including their capitalization;
            // renaming them here changes the query keys the server sees.
            request.AddParameter("RepeatableId", RepeatableId);
            request.AddParameter("RepeatableType", RepeatableType);
            request.AddParameter("IsVirtual", IsVirtual);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // The Content-Type header is still set even though this GET has no body.
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Creates a group by posting the body to RestConfig.CreateGroup, with the same JSON and
        /// header handling as the other POST calls.
        /// </summary>
        public static void CreateGroup(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CreateGroup, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts to RestConfig.CustomersGroups; as with the other void methods, the caller gets no
        /// handle and relies on the callback alone.
        /// </summary>
        public static void CustomersGroups(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CustomersGroups, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// GET to RestConfig.GetCreditVouchers with clubId, voucherNumber and amount sent as query
        /// parameters; a null voucherNumber is passed to RestSharp as is.
        /// </summary>
        public static void GetCreditVouchers(long clubId, string voucherNumber, decimal amount, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCreditVouchers, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("voucherNumber", voucherNumber);
            request.AddParameter("amount", amount);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Calls the same RestConfig.GetCreditVouchers route as GetCreditVouchers but adds
        /// voucherId as a fourth query parameter, so the server receives clubId, voucherNumber,
        /// voucherId and amount together.
        /// </summary>
        public static void GetCreditVouchers2(long clubId, string voucherNumber, long voucherId, decimal amount, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCreditVouchers, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("voucherNumber", voucherNumber);
            // voucherId is added between voucherNumber and amount, but the server matches query
            // parameters by name, so their order does not matter.
            request.AddParameter("voucherId", voucherId);
            request.AddParameter("amount", amount);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the merge request body to RestConfig.MergeCreditVouchers; which vouchers are
        /// merged is decided entirely by the serialized body object.
        /// </summary>
        public static void MergeCreditVouchers(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MergeCreditVouchers, Method.POST);

            var jsonBody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

    }
}

/*
 * Wraps server endpoints for golf league check-ins, report option lists, class and member billing,
 * golfer wallet cards, membership flags, aging reports and ledger-account setup as static REST
 * calls. Every method builds a fresh RestClient and RestRequest, fills in the route and auth
 * headers from RestConfig, starts the request with ExecuteAsync and returns before the server
 * answers. The response reaches the caller only through the supplied callback, so no method here
 * reads status codes or parses results. The only shared state is the static RestConfig values.
 * Most methods send the API key, user token and POS version headers, but several account methods
 * leave out the version header, and PostQuickBooksVendor uses a different base URL and header set.
 */
using Newtonsoft.Json;
using RestSharp;
using System;
using POSApp.Config;
using System.Threading;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
         /// <summary>
         /// Serializes the caller's payload with Json.NET and POSTs it as the raw JSON body. The
         /// method returns as soon as the request is queued, so callers must treat the callback as
         /// the only sign of completion or failure.
         /// </summary>
         public static void GolfLeagueCheckinFinalPayment(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GolfLeagueCheckinFinalPayment, Method.POST);
            // Json.NET turns a null body into the literal text null, so the server receives a body
            // even when the caller passes nothing.
            string jsonString = JsonConvert.SerializeObject(body);
            // In this RestSharp overload the parameter name is taken as the content type, so the
            // first argument labels the body as JSON rather than naming a field.
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // The handle from ExecuteAsync is not returned here, so callers of this method cannot
            // abort the request once it has started.
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Sends the check-in id and date as request parameters on a DELETE. The body-based
        /// DeleteGolfLeagueCheckin2 is the alternative for servers that expect the same data as
        /// JSON.
        /// </summary>
        public static void DeleteGolfLeagueCheckin(long? id, string CheckinDate, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteGolfLeagueCheckin, Method.DELETE);
            // The id is nullable; a null is passed straight to RestSharp with no local check, and
            // the server decides what to do with it.
            request.AddParameter("checkinId", id);
            request.AddParameter("CheckinDate", CheckinDate);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Same headers as DeleteGolfLeagueCheckin, but the check-in data travels as a serialized
        /// JSON body on the DELETE request and goes to a separate route.
        /// </summary>
        public static void DeleteGolfLeagueCheckin2(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteGolfLeagueCheckin2, Method.DELETE);
            string json = JsonConvert.SerializeObject(body);
            // Because the payload is in the body, the server route must accept a DELETE with a
            // body for this call to carry any data.
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// A parameterless lookup that fetches the list of game plan report types; the raw response
        /// goes to the callback for the caller to deserialize.
        /// </summary>
        public static void GetGamePlanReportTypes(Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGamePlanReportTypes, Method.GET);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Works like GetGamePlanReportTypes but targets the activity breakdown report types route.
        /// </summary>
        public static void GetActivityBreakdownReportTypes(Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetActivityBreakdownReportTypes, Method.GET);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Every filter is sent as a request parameter on a GET, so RestSharp puts them in the
        /// query string. For example, clubId 5, prefix "GP" and name "Tees" give
        /// clubId=5&amp;prefix=GP&amp;name=Tees. Null strings are handed to RestSharp unchanged.
        /// </summary>
        public static void GetReportOptions(long clubId, string prefix, string name, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetReportOptions, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("prefix", prefix);
            request.AddParameter("name", name);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// The date filter and status are passed as strings exactly as the caller formats them; no
        /// date parsing or validation happens on this side.
        /// </summary>
        public static void GetClassTypeBilling(long clubId, string billTillDateFilter,string StatusType, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetClassTypeBilling, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("billTillDateFilter", billTillDateFilter);
            request.AddParameter("StatusType", StatusType);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Mirrors GetClassTypeBilling for member types, but the parameter names here are toDate
        /// and status, so the two routes are not interchangeable.
        /// </summary>
        public static void GetMemberTypeBilling(long clubId, string toDate, string status, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMemberTypeBilling, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("toDate", toDate);
            request.AddParameter("status", status);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Unlike most methods here, this one returns the RestSharp async handle, so a caller can
        /// abort a slow wallet-card lookup, for example when the user leaves the screen.
        /// </summary>
        public static RestSharp.RestRequestAsyncHandle GetGolferWalletCard(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GolferWalletCard, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var source = new CancellationTokenSource();
            // The callback still runs when the request completes; it is the only route by which
            // the response body reaches the caller.
            var asyncHandle = client.ExecuteAsync(request, callback);
            // Handing back the handle is the only way the caller can control this in-flight
            // request.
            return asyncHandle;
        }
        /// <summary>
        /// Export variant of GetGolferWalletCard: same body handling and returned handle, but it
        /// posts to the export route.
        /// </summary>
        public static RestSharp.RestRequestAsyncHandle GetGolferWalletCardExport(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GolferWalletCardExport, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var source = new CancellationTokenSource();
            var asyncHandle = client.ExecuteAsync(request, callback);
            return asyncHandle;
        }
        /// <summary>
        /// The payload is posted to the general SaveAppSettings route, not to a tee-time-specific
        /// one, so the server must recognise the hole setting from the body's contents.
        /// </summary>
        public static void SaveTeetimeHoleSetting(object body,Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveAppSettings, Method.POST);
            string jsonString = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts a JSON body to bulk-mark league check-ins. The matching
        /// UncheckAllGolfLeagueChekins reverses it and takes the same kind of body.
        /// </summary>
        public static void CheckAllGolfLeagueChekins(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CheckAllGolfLeagueChekins, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Counterpart of CheckAllGolfLeagueChekins that posts to the uncheck route; headers and
        /// serialization are identical.
        /// </summary>
        public static void UncheckAllGolfLeagueChekins(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UncheckAllGolfLeagueChekins, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// The aging report route is read with the date passed as a caller-formatted string and the
        /// club id as a number.
        /// </summary>
        public static void GetAccountAgingReport(long clubId,string date, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetAgingReport, Method.GET);
            // The date parameter is added before clubId, which only changes the order of the two
            // values in the query string.
            request.AddParameter("date", date);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Fetches the catalogue of flag types, for example to fill a picker before flags are read
        /// or saved with the membership flag methods below.
        /// </summary>
        public static void GetFlagTypes(Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetFlagTypes, Method.GET);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Saves membership flags with a PUT carrying the JSON-serialized body, to the route that
        /// GetMembershipFlags reads from its own endpoint.
        /// </summary>
        public static void SaveMembershipFlags(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveMembershipFlags, Method.PUT);
            string jsonString = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Both identifiers are required non-nullable longs and are sent together, so a lookup
        /// always names a specific membership and customer pair.
        /// </summary>
        public static void GetMembershipFlags(long courseMembershipId, long customerId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMembershipFlags, Method.GET);
            request.AddParameter("courseMembershipId", courseMembershipId);
            request.AddParameter("customerId", customerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Deletes one flag by id. The Tuple overload below calls the same route with a different
        /// parameter layout.
        /// </summary>
        public static void DeleteMembershipFlag(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteMembershipFlag, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Deletes the flags of the given memberships: Item1 is the club ID, Item2 the memberships (sent as the body).
        /// </summary>
        public static void DeleteMembershipFlag(Tuple<long, object> clubMemberships, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteMembershipFlag, Method.DELETE);
            // ParameterType.QueryString keeps clubId in the URL even though this DELETE also
            // carries a body. A null tuple throws a NullReferenceException here, before any
            // request is built.
            request.AddParameter("clubId", clubMemberships.Item1, ParameterType.QueryString);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // AddJsonBody uses RestSharp's own serializer rather than JsonConvert, so property
            // naming and date formatting can differ from the other methods in this class.
            request.AddJsonBody(clubMemberships.Item2);
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Fetches account classifications for a club. Like the other account calls below, it sends
        /// the API key and user token but no POS version header.
        /// </summary>
        public static void GetAccountClassifications(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetAccountClassification, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            // No POSVersionKey header is added here, unlike the golf league and flag methods.
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// courseId is nullable and isGuestRate chooses which rate rules are returned; both go in
        /// the query string.
        /// </summary>
        public static void GetClassRuleSettings(long? courseId, bool isGuestRate , Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetClassRuleSettings, Method.GET);
            // A null courseId is passed to RestSharp as is, with no check in this method.
            request.AddParameter("courseId", courseId);
            request.AddParameter("isGuestRate", isGuestRate);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// The GetAccounts route is shared: AddAccounts posts to it and DeleteAccounts sends a
        /// DELETE to it, so the HTTP method alone picks the operation.
        /// </summary>
        public static void GetAccounts(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetAccounts, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Reads the accounts of the Oracle extension for a club; AddOracleExtension writes to the
        /// same route with POST.
        /// </summary>
        public static void GetAccountsOfOracleExtension(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetOracleExtension, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Reads the accounts of the GreatPains extension; AddGreatPainsExtension posts to the same
        /// route to create them.
        /// </summary>
        public static void GetAccountsOfGreatPainsExtension(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGreatPainsExtension, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Reads the QuickBooks vendor for a club through the main endpoint and the standard auth
        /// headers.
        /// </summary>
        public static void GetQuickBooksVendor(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetQuickBooksVendor, Method.GET);
            // The parameter name here is ClubID with capitals, unlike clubId elsewhere; servers
            // that match names case-sensitively see these as different keys.
            request.AddParameter("ClubID", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts a vendor to a different base URL with a different API key and no user token or
        /// version header, so it cannot share the auth set-up of the other calls.
        /// </summary>
        public static void PostQuickBooksVendor(long clubId, object Body, Action<IRestResponse> callback)
        {
            // RestConfig.baseurl, not RestConfig.EndPoint, is the host for this request.
            var client = new RestClient(RestConfig.baseurl);
            var request = new RestRequest(RestConfig.PostQuickBooksVendor, Method.POST);
            request.AddParameter("ClubID", clubId);
            string jsonString = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            // The header name is the fixed text ApiKey and its value comes from RestConfig.apikey,
            // rather than the configured ApiKey/ApiKeyValue pair used elsewhere.
            request.AddHeader("ApiKey", RestConfig.apikey);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Updates a vendor with a PUT to the main endpoint. Unlike PostQuickBooksVendor, it uses
        /// the standard key, token and version headers.
        /// </summary>
        public static void EditQuickBooksVendor(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditQuickBooksVendor, Method.PUT);
            string jsonString = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            // The version header is added before the user token here; header order does not change
            // what the server receives.
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Creates accounts by POSTing the JSON body to the same route GetAccounts reads from.
        /// </summary>
        public static void AddAccounts(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The route constant is reused for writing; only Method.POST separates this from the
            // GET lookup.
            var request = new RestRequest(RestConfig.GetAccounts, Method.POST);
            string jsonString = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Creates Oracle extension records by posting to the route that
        /// GetAccountsOfOracleExtension reads.
        /// </summary>
        public static void AddOracleExtension(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // Method.POST on the Get-named route is what makes this a create call.
            var request = new RestRequest(RestConfig.GetOracleExtension, Method.POST);
            string jsonString = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Creates GreatPains extension records by posting to the route that
        /// GetAccountsOfGreatPainsExtension reads.
        /// </summary>
        public static void AddGreatPainsExtension(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGreatPainsExtension, Method.POST);
            string jsonString = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes an account by id through a DELETE on the shared accounts route; Id is nullable
        /// and is not checked before sending.
        /// </summary>
        public static void DeleteAccounts(long? Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The HTTP method is the only thing separating this delete from the GetAccounts read
            // and the AddAccounts create on the same route.
            var request = new RestRequest(RestConfig.GetAccounts, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var asyncHandle = client.ExecuteAsync(request, callback);
        }
    }
}

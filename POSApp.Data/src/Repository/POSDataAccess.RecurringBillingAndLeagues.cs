/*
 * Sends recurring billing, membership, PIN validation, terminal variance, liability, order
 * history, league event and event online registration calls to a remote REST service, each through
 * a static method that takes a callback. Every method builds its own RestClient on
 * RestConfig.EndPoint and a RestRequest whose resource path comes from RestConfig, so no client or
 * connection state is shared between calls. POST methods serialize the given object with Json.NET
 * into the request body, and GET methods pass their arguments as query parameters. All requests
 * carry the same API key, user token and POS version headers and run through ExecuteAsync. Each
 * method returns before the response arrives and hands the IRestResponse to the caller's callback.
 * Two league data methods also return the async handle, so the caller can abort the request.
 */
#region Using Directives
using POSApp.Config;
using System;
using System.Data.SQLite;
using Newtonsoft.Json;
using System.Net;
using System.Windows;

using System.Security.Cryptography;
using RestSharp;
using RestSharp.Deserializers;
using System.ComponentModel.DataAnnotations;
using FileHelpers.MasterDetail;
using System.Data.SqlClient;
using System.Management;
using System.Drawing.Printing;
#endregion

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {

        /// <summary>
        /// Posts the serialized body to the SaveRecurringBillingSettings resource. The method
        /// returns as soon as the request is started, so the caller sees the outcome only inside
        /// callback. That includes transport failures, which RestSharp reports through the response
        /// status and error fields rather than by throwing here.
        /// </summary>
        public static void SaveRecurringBillingSettings(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveRecurringBillingSettings, Method.POST);
            // Uses Json.NET default settings. Public properties go out under their declared names
            // and null members are written as null, so the server receives exactly the shape of
            // the object passed in. A null body serializes to the literal null.
            var json = JsonConvert.SerializeObject(body);
            // For a RequestBody parameter, RestSharp uses the parameter name as the body's content
            // type. That is why the first argument is a media type and not a field name.
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            // The API key, user token and POS version headers identify the caller to the service.
            // Their names and values are read from RestConfig each time the method runs, so a
            // token changed in RestConfig applies to the next request without rebuilding anything.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // ExecuteAsync starts the request and returns immediately. The callback receives the
            // response once it completes, so code after this call must not expect the save to have
            // happened yet.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uses the same request shape as SaveRecurringBillingSettings but targets the
        /// CashMethodRecurringBillingSetting resource. What gets saved is decided entirely by the
        /// contents of body.
        /// </summary>
        public static void CashMethodRecurringBillingSetting(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CashMethodRecurringBillingSetting, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts to the shared SaveAppSettings resource rather than a billing-specific one.
        /// SaveTeetimeWebsiteSetting, SaveActivityOnlineBookingSetting, SaveRecurringBillingDate
        /// and SaveRecurringBillingChargedDate send to the same resource with the same headers.
        /// Which setting the server stores therefore depends only on the fields inside body.
        /// </summary>
        public static void SaveRecurringBillingChargeDay(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveAppSettings, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the body to the MembershipRecurringBillingchargesettings resource with the
        /// standard JSON body and headers. Success or failure is visible only through the response
        /// passed to callback.
        /// </summary>
        public static void MembershipRecurringBillingchargesettings(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MembershipRecurringBillingchargesettings, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This is another SaveAppSettings post. Given the same body, it produces the same request
        /// as SaveRecurringBillingChargeDay, so the body alone must identify the tee time website
        /// setting being saved.
        /// </summary>
        public static void SaveTeetimeWebsiteSetting(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveAppSettings, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This also posts to SaveAppSettings. As with the other callers of that resource, the body
        /// object carries everything that distinguishes activity online booking settings from other
        /// app settings.
        /// </summary>
        public static void SaveActivityOnlineBookingSetting(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveAppSettings, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts day-end closing data to the DayEndClosingData resource. The parameter is named
        /// Body, but it is serialized and sent exactly like body in the other POST methods.
        /// </summary>
        public static void DayEndClosingData(Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DayEndClosingData, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This posts to SaveAppSettings as well. The recurring billing date travels only inside
        /// the serialized body, so its format is whatever Json.NET produces for the value the
        /// caller supplies.
        /// </summary>
        public static void SaveRecurringBillingDate(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveAppSettings, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the body to the MembershipAnnualRecurringBillingSettings resource. The matching
        /// charge settings go through MembershipAnnualRecurringBillingChargeSettings, which is a
        /// separate resource.
        /// </summary>
        public static void MembershipAnnualRecurringBillingSettings(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MembershipAnnualRecurringBillingSettings, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Asks the ValidateManagerOverridePin resource whether a PIN is accepted for a club. On a
        /// GET request, RestSharp turns AddParameter values into query-string parameters, so clubId
        /// and pin are appended to the URL and no body is sent despite the Content-Type header. The
        /// verdict exists only in the response given to callback.
        /// </summary>
        public static void GetUserPin(long? ClubId, string pin, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ValidateManagerOverridePin, Method.GET);
            request.AddParameter("clubId", ClubId);
            request.AddParameter("pin", pin);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Has the same parameters and headers as GetUserPin but targets the
        /// ValidateUniqueIdentificationPin resource. The pin string is sent as given, with no
        /// trimming or formatting.
        /// </summary>
        public static void GetUniqueIdentificationPin(long? ClubId, string pin, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ValidateUniqueIdentificationPin, Method.GET);
            request.AddParameter("clubId", ClubId);
            request.AddParameter("pin", pin);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Matches GetUniqueIdentificationPin in parameters and headers and differs only in the
        /// resource path, ValidateUniqueIdentificationPin2. Callers choose between the two by which
        /// resource they need to answer.
        /// </summary>
        public static void GetUniqueIdentificationPin2(long? ClubId, string pin, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ValidateUniqueIdentificationPin2, Method.GET);
            request.AddParameter("clubId", ClubId);
            request.AddParameter("pin", pin);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This is another SaveAppSettings post. The charged date reaches the server only as a
        /// field of the serialized body.
        /// </summary>
        public static void SaveRecurringBillingChargedDate(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveAppSettings, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Requests terminal variance data for a club over a date range. startDate and endDate are
        /// sent as the strings given, so the caller must supply the format the service parses.
        /// terminalLocationId and terminalId are nullable, which lets the same call filter by
        /// location, by terminal, or by both.
        /// </summary>
        public static void GetTerminalVarianceReport(long clubId, string startDate, string endDate, int? terminalLocationId, int? terminalId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTerminalVarianceData, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddParameter("terminalLocationId", terminalLocationId);
            // The terminal filter is sent under the key TerminalId, with a capital T.
            // GetTerminalVarianceReportDayEnding uses the same key, and the service receives the
            // key exactly as spelled here.
            request.AddParameter("TerminalId", terminalId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Queries the same GetTerminalVarianceData resource as GetTerminalVarianceReport. It sends
        /// no terminalLocationId and takes a non-nullable terminal id, so every request carries
        /// exactly one TerminalId value.
        /// </summary>
        public static void GetTerminalVarianceReportDayEnding(long clubId, string startDate, string endDate, int TerminalId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTerminalVarianceData, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddParameter("TerminalId", TerminalId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the body to the MembershipAnnualRecurringBillingChargeSettings resource with the
        /// same JSON body and headers as the other settings saves.
        /// </summary>
        public static void MembershipAnnualRecurringBillingChargeSettings(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MembershipAnnualRecurringBillingChargeSettings, Method.POST);
            var json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches liability accounts for one or more clubs, filtered by date, event type and
        /// search term. The accounts arrive only through callback.
        /// </summary>
        public static void GetLiabilityAccounts(long[] clubId, string date, string eventType, string searchTerm, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetLiabilities, Method.GET);

            // Each club id is added as its own query parameter under the same key. For example,
            // clubId {3, 7} yields clubId=3&clubId=7, which a list-bound server parameter collects
            // into an array. An empty array sends no clubId at all. A null array makes the foreach
            // throw NullReferenceException before anything is sent.
            foreach (var id in clubId)
            {
                request.AddQueryParameter("clubId", id.ToString());
            }
            // date, eventType and searchTerm are added unchanged. On this GET request they become
            // query-string values next to the repeated clubId entries.
            request.AddParameter("date", date);
            request.AddParameter("eventType", eventType);
            request.AddParameter("searchTerm", searchTerm);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches order list history with POST, so the filter object travels as a JSON body rather
        /// than as query parameters. The resulting list arrives only inside callback.
        /// </summary>
        public static void GetOrderListsHistory(Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.OrderListHistory, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts a new golf league event, serialized from Body, to the AddGolfLeagueEvent resource.
        /// Whatever the server returns, such as the stored event, is read from the response in
        /// callback.
        /// </summary>
        public static void AddGolfLeagueEvent(Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddGolfLeagueEvent, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Despite the Save prefix, this posts to the AddActivityLeagueManagerEvent resource. It is
        /// the activity counterpart of AddGolfLeagueEvent, with the same body and header handling.
        /// </summary>
        public static void SaveActivityLeagueManagerEvent(Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddActivityLeagueManagerEvent, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Looks up a membership by its string identifier within a club. The id is sent under the
        /// key memberShipId, spelled exactly as the service receives it, and clubId is sent
        /// alongside it as a query parameter.
        /// </summary>
        public static void GetMembershipDetailByMemberShipId(string memberShipId, long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMembershipDetailByMemberShipId, Method.GET);
            request.AddParameter("memberShipId", memberShipId);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Unlike most methods here, this returns the RestRequestAsyncHandle from ExecuteAsync. A
        /// caller that keeps the handle can call Abort on it to stop a request that is still in
        /// flight. A caller that ignores it gets the same behaviour as the void methods.
        /// </summary>
        public static RestRequestAsyncHandle GetGOlfLeagueEventsData(Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGOlfLeagueEventsData, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var cancellationTokenSource = new System.Threading.CancellationTokenSource();
            // The handle is returned right after the request starts, before callback has run.
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Mirrors GetGOlfLeagueEventsData for activity league manager events. It posts the filter
        /// body and returns the abortable handle.
        /// </summary>
        public static RestRequestAsyncHandle GetActivityLeagueManagerEventsData(Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetActivityLeagueManagerEventsData, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var cancellationTokenSource = new System.Threading.CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Searches golf league events by posting the criteria object as JSON. The matches come
        /// back only through callback.
        /// </summary>
        public static void SearchGolfLeagueEvents(Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SearchGolfLeagueEvents, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Searches activity league manager events the same way SearchGolfLeagueEvents searches
        /// golf events, but against the SearchActivityLeagueManagerEvents resource.
        /// </summary>
        public static void SearchActivityLeagueManagerEvents(Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SearchActivityLeagueManagerEvents, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Reads the online registration setting for a single event. The eventId is sent as a query
        /// parameter on a GET request, and the setting is returned in the response to callback.
        /// </summary>
        public static void GetEventOnlineRegistrationSetting(long eventId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetEventOnlineRegistration, Method.GET);
            request.AddParameter("eventId", eventId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts an event's online registration setting to the SaveEventOnlineRegistrationSetting
        /// resource. It is the write counterpart of GetEventOnlineRegistrationSetting, and the
        /// event it applies to must be identified inside Body, since no separate id argument is
        /// sent.
        /// </summary>
        public static void SaveEventOnlineRegistrationSetting(Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveEventOnlineRegistrationSetting, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
    }
}

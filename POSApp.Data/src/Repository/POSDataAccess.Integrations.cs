/*
 * Each static method here sends one authenticated request to the back-end REST API and returns
 * right away, without waiting for the server. The caller's callback receives the IRestResponse
 * when the server answers. Every call builds a fresh RestClient from RestConfig.EndPoint and a
 * RestRequest for one RestConfig route, so no client or connection state is shared between calls.
 * Data goes out in one of three ways, depending on the method: query-string parameters, a JSON
 * body serialized from a dynamic object, or a query string built by hand. All of them attach the
 * API key, user token and POS version headers taken from RestConfig at the moment of the call, and
 * any later change to those values affects only later calls.
 */
using System;
using POSApp.Config;
using RestSharp;
using System.Net;
using POSApp.Common;
using Newtonsoft.Json;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// POSTs only a club id to the list-sync route; there is no body, so the server decides
        /// what to sync from clubId alone.
        /// </summary>
        public static void SyncListCriticalImpact(Nullable<long> ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SyncListCriticalImpact, Method.POST);
            // The parameter is marked QueryString explicitly because on a POST a plain GetOrPost
            // parameter would be form-encoded into the body instead of the URL.
            request.AddParameter("clubId", ClubId, ParameterType.QueryString);
            // These three headers, key then value from RestConfig, appear on every request in this
            // class and are the only credentials sent.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // ExecuteAsync returns before the response arrives, so the caller must do its work
            // inside the callback. RestSharp reports transport failures through the response
            // object given to the callback rather than throwing them here.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This has the same shape as SyncListCriticalImpact, a bodiless POST with clubId forced
        /// into the query string; only the route differs.
        /// </summary>
        public static void SyncCustomFieldsCriticalImpact(Nullable<long> ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SyncCustomFieldsCriticalImpact, Method.POST);
            request.AddParameter("clubId", ClubId, ParameterType.QueryString);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This is the save pattern used by every Save* method: serialize the caller's dynamic
        /// object and send it as the whole POST body.
        /// </summary>
        public static void SaveInrangeIntegration(dynamic body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveInrangeIntegration, Method.POST);
            // Because the argument is dynamic, JsonConvert serializes whatever runtime object is
            // passed. An anonymous object or a dictionary both become a JSON object whose property
            // names come from the members or keys.
            var requestbody = JsonConvert.SerializeObject(body);
            // For a RequestBody parameter, RestSharp uses the parameter name as the body's content
            // type, so no separate Content-Type header is added in this method.
            request.AddParameter("application/json", requestbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            // Header order differs from the sync methods, but order has no effect; the same three
            // headers are sent.
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        public static void SaveCapPetrolIntegration(dynamic body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveCapPetrolIntegration, Method.POST);
            var requestbody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", requestbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This getter takes a non-nullable long, so a club id must always be supplied.
        /// </summary>
        public static void GetCapPetrolIntegration(long ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCapPetrol, Method.GET);
            // With no ParameterType given and a GET method, RestSharp places ClubId in the query
            // string. For example, 12 is sent as ClubId=12.
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The save pattern again: the serialized body carries all the settings, and no club id is
        /// passed separately.
        /// </summary>
        public static void SaveCampaignMonitorIntegration(dynamic body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveCampaignMonitorIntegration, Method.POST);
            var requestbody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", requestbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This GET sends ClubId as a query-string parameter and adds no body.
        /// </summary>
        public static void GetCampaignMonitorIntegration(Nullable<long> ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCampaignMonitorIntegration, Method.GET);
            // ClubId is nullable here, unlike the CapPetrol and Telviro getters, which require a
            // value.
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This is a bodiless POST like the other Sync* methods; clubId is kept in the URL by the
        /// explicit QueryString type.
        /// </summary>
        public static void SyncCustomersCampaignMonitor(Nullable<long> ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SyncCustomersCampaignMonitor, Method.POST);
            request.AddParameter("clubId", ClubId, ParameterType.QueryString);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The same request shape as SyncCustomersCampaignMonitor against a different route, so the
        /// two can be called independently.
        /// </summary>
        public static void SyncListCampaignMonitor(Nullable<long> ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SyncListCampaignMonitor, Method.POST);
            request.AddParameter("clubId", ClubId, ParameterType.QueryString);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The ClubId query parameter is required here because the type is long, not nullable.
        /// </summary>
        public static void GetTelviroIntegration(long ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTelviroIntegration, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The body is serialized from the caller's object, and the parameter name
        /// "application/json" supplies the content type.
        /// </summary>
        public static void SaveTelviroIntegration(dynamic body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveTelviroIntegration, Method.POST);
            var requestbody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", requestbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This GET sends two query parameters, a date and a course id, with no body.
        /// </summary>
        public static void ExportTelviroMedalliaData(DateTime date, long courseId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ExportTelviroMedalliaData, Method.GET);
            // Formatting with "yyyy-MM-dd" sends only the calendar date, so the time part is
            // dropped. A DateTime at 17:45 and one at 08:00 on the same day produce the same
            // request.
            request.AddParameter("date", date.ToString("yyyy-MM-dd"));
            request.AddParameter("courseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This is a read-only GET keyed by ClubId in the query string.
        /// </summary>
        public static void GetFennotraChorumIntegration(Nullable<long> ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetFennotraChorumIntegration, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Although the method name refers to members, it calls the RestConfig.SyncMembersToPMS
        /// route, and it uses GET rather than the POST used by the other Sync* methods.
        /// </summary>
        public static void SyncMemberToChorum(Nullable<long> ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SyncMembersToPMS, Method.GET);
            // Since the method is GET, ClubId goes to the query string, and the route receives no
            // body.
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The body is serialized from the caller's object; as in the other saves, the content type
        /// comes from the body parameter's name.
        /// </summary>
        public static void SaveFennotraChorumIntegration(dynamic body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveFennotraChorumIntegration, Method.POST);
            var requestbody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", requestbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The club id is non-nullable and is sent as a ClubId query parameter.
        /// </summary>
        public static void GetAptechIntegration(long ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetAptechIntegration, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This has the same save pattern as the other integrations; the serialized object is the
        /// entire request payload.
        /// </summary>
        public static void SaveAptechIntegration(dynamic body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveAptechIntegration, Method.POST);
            var requestbody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", requestbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This DELETE sends the record id as a parameter named "id" and sends no body.
        /// </summary>
        public static void DeleteAptechIntegration(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteAptechIntegration, Method.DELETE);
            // No ParameterType is given, so RestSharp's default GetOrPost handling decides where
            // "id" is placed for a DELETE request.
            request.AddParameter("id",id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This call sends an order's amount, order id, room number and folio id in a single GET,
        /// with every value as a query parameter and no body.
        /// </summary>
        public static void PostOrderFennotraChorum(Nullable<long> ClubId, decimal Amount, long OrderId, string RoomNo, string FolioId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.FennotraChorumPostOrder, Method.GET);
            // The parameter is named "clubId" in lower camel case here, while other methods on
            // Chorum routes use "ClubId".
            request.AddParameter("clubId", ClubId);
            request.AddParameter("Amount", Amount);
            request.AddParameter("OrderId", OrderId);
            request.AddParameter("RoomNo", RoomNo);
            request.AddParameter("FolioId", FolioId);
            // Notes is always sent as an empty string; callers have no way to supply a value for
            // it.
            request.AddParameter("Notes", "");
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This GET forwards the caller's search text and search type unchanged, alongside the club
        /// id.
        /// </summary>
        public static void GetFennotraChorumGuests(Nullable<long> ClubId, string SearchText, string SearchType , Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetFennotraChorumGuest, Method.GET);
            request.AddParameter("clubId", ClubId);
            request.AddParameter("searchText", SearchText);
            request.AddParameter("searchType",SearchType);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Unlike the other methods, this one assembles the query string by hand and appends it to
        /// the route.
        /// </summary>
        public static void GetChorumTransactions(long? clubId, DateTime date ,Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // GetValueOrDefault turns a null club id into 0, so a null input produces
            // "?ClubId=0&date=…" rather than leaving the parameter out. The date is cut to
            // yyyy-MM-dd and then passed through Uri.EscapeDataString before it is concatenated.
            string queryString = $"?ClubId={clubId.GetValueOrDefault()}&date={Uri.EscapeDataString(date.ToString("yyyy-MM-dd"))}";

            // The route and query string are joined as plain text, so
            // RestConfig.GetChorumTransactions must not already contain a "?" for the result to be
            // a valid URL.
            var request = new RestRequest(RestConfig.GetChorumTransactions + queryString, Method.GET);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This PUT combines two inputs: the id goes into the URL, and the serialized object goes
        /// into the body.
        /// </summary>
        public static void UpdateMembershipClasses(dynamic body, long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The id is a long, so plain concatenation needs no escaping. For example, id 42
            // appends "?membershipClassTypeId=42" to the route.
            var request = new RestRequest(RestConfig.UpdateMembershipClasses+"?membershipClassTypeId="+id, Method.PUT);
            var requestbody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", requestbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This DELETE sends the id under the name membershipClassTypeId, the same key that
        /// UpdateMembershipClasses puts in its URL.
        /// </summary>
        public static void DeleteMembershipClasses(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteMembershipClasses, Method.DELETE);
            // The parameter uses RestSharp's default GetOrPost type; there is no body.
            request.AddParameter("membershipClassTypeId", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Despite the Get prefix, the request is a POST, and the caller's id is sent under the
        /// name CourseId.
        /// </summary>
        public static void GetMembershipClassTeePricingPlan(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MembershipClassTeePricingPlanSettings, Method.POST);
            // There is no body parameter, so CourseId's placement follows RestSharp's GetOrPost
            // handling for POST rather than the query string.
            request.AddParameter("CourseId", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The long argument is sent as "clubId", so callers pass a club id even though the
        /// parameter is named id.
        /// </summary>
        public static void GetMembershipClassTypes(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMembershipClassTypes, Method.GET);
            request.AddParameter("clubId", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The serialized body is the only payload; the route itself takes no parameters.
        /// </summary>
        public static void ErangeGeneratePin(dynamic body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ErangeGeneratePin, Method.POST);
            var requestbody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", requestbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // This method sets a Content-Type header in addition to the content type carried by
            // the body parameter, and both name application/json.
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The membership changes are sent as one serialized object in the POST body, and the
        /// server decides which fields apply.
        /// </summary>
        public static void EditMembership(dynamic Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditMembership, Method.POST);
            var requestbody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", requestbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The caller's object is serialized as the body; which plans are checked or unchecked is
        /// decided entirely by its contents.
        /// </summary>
        public static void MembershipClassTypeTeePricingPlanCheckUncheck(dynamic Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MembershipClassTypeTeePricingPlanCheckUncheck, Method.POST);
            var requestbody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", requestbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This shares the RestConfig.SaveAppSettings route with any other caller of that route.
        /// </summary>
        public static void SaveRecurringBillingDay(dynamic body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The route is general app settings, so the serialized body alone determines which
            // setting is written.
            var request = new RestRequest(RestConfig.SaveAppSettings, Method.POST);
            var requestbody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", requestbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
    }
}

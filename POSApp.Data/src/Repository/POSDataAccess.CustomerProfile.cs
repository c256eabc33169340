/*
 * Static calls wrapping remote API endpoints for customer profiles, memberships, directory and
 * club settings, tee daily periods, playing history, tips, service charges, golf outings and
 * addresses. Every method follows one pattern: build a fresh RestClient on RestConfig.EndPoint,
 * pick a resource path from RestConfig, attach either query parameters (GET and DELETE) or a
 * Newtonsoft-serialized JSON body (POST and PUT), add the same four headers, and hand the request
 * to RestSharp's ExecuteAsync. No state is kept between calls, and the only shared input is the
 * static RestConfig, read again on each call. Results, including transport failures, reach the
 * caller only through the callback. Only the tips and service-charge methods return a handle that
 * can abort the request.
 */
using RestSharp;
using System;
using Newtonsoft.Json;
using POSApp.Config;
using System.Threading;
using System.Data.SQLite;
using System.Management;
using FileHelpers;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        #region BelnoRex API Calls

        /// <summary>
        /// Sends a DELETE whose only argument is the id, and returns as soon as the request is
        /// handed off. Callers must not assume the deletion has happened until callback reports the
        /// response.
        /// </summary>
        public static void DeleteInstruction(long id, Action<IRestResponse> callback)
        {
            // A new client is built on every call, so whatever RestConfig.EndPoint holds at call
            // time is used, and no connection settings carry over between calls.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteInstruction, Method.DELETE);
            // AddParameter with no type is a GetOrPost parameter, which RestSharp places in the
            // URL query for DELETE and GET. A value of 0 is still sent, because nothing here
            // checks the id.
            request.AddParameter("id", id);
            // The key, token and version header values are read from RestConfig when the request
            // is built. A token changed in RestConfig afterwards does not reach a request already
            // queued.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // ExecuteAsync returns without waiting. RestSharp reports a failed connection or
            // timeout through the response's status and error fields rather than by throwing, so
            // callback must check those as well as the HTTP status code.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// GET with the id as a query parameter. The response body reaches callback as raw content,
        /// so deserializing it is the caller's job.
        /// </summary>
        public static void GetGolfOutingGolfersDetailData(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGolfOutingGolfersDetailData, Method.GET);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Body can be any object. JsonConvert.SerializeObject with default settings keeps property
        /// names as declared, so new { Id = 5, Name = "A" } is sent as {"Id":5,"Name":"A"}, and a
        /// null Body is sent as the literal null.
        /// </summary>
        public static void UpdateGolfEvent(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateGolfEvent, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            // With ParameterType.RequestBody the first argument serves as the body's content type,
            // not as a field name, so the JSON string becomes the whole request body.
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same shape as UpdateGolfEvent but posted to RestConfig.UpdateActivityOutingEvent.
        /// Nothing here checks what Body contains; only the server does.
        /// </summary>
        public static void UpdateActivityOutingEvent(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateActivityOutingEvent, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #region Club TipsApi
        /// <summary>
        /// Dates are passed as the caller's strings unchanged, so their format is whatever the
        /// caller built. The method returns the RestSharp handle so the caller can abort a pending
        /// summary request.
        /// </summary>
        public static RestRequestAsyncHandle GetTipsSummaryData(long clubId, string startDate, string endDate, TimeSpan? startTime, TimeSpan? endTime, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTipsSummaryDetails, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            // Both times are converted to text by the library. For example, a TimeSpan of 9 hours
            // 30 minutes is formatted by its default ToString as 09:30:00.
            request.AddParameter("startTime", startTime);
            request.AddParameter("endTime", endTime);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var src = new CancellationTokenSource();
            // Returning the handle rather than void lets the caller call Abort on it. The response
            // itself still arrives only through callback.
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Although named as a read, this posts a JSON body, so the query criteria travel in Body
        /// rather than in the URL. Like GetTipsSummaryData, it returns an abortable handle.
        /// </summary>
        public static RestRequestAsyncHandle GetTipOrderData(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTipOrderData, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var src = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Tax – ServiceCharge Item API

        /// <summary>
        /// Same POST-with-body pattern and abortable handle as GetTipOrderData, sent to
        /// RestConfig.GetServiceChargeOrderData instead.
        /// </summary>
        public static RestRequestAsyncHandle GetServiceChargeOrderData(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetServiceChargeOrderData, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var src = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Club Tee Daylight period

        /// <summary>
        /// Creates a period with POST. EditTeeDailyPeriod changes one with PUT,
        /// DeleteTeeDailyPeriod removes one by int id, and GetTeeDailyPeriodBySeason reads them per
        /// season, so the four methods form the add, edit, delete and read path for periods.
        /// </summary>
        public static void AddTeeDailyPeriod(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddTeeDailyPeriod, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This overload and the one taking clubId hit different resource paths,
        /// GetMembershipDetails and GetMembershipDetailsByClub. Adding a club filter therefore
        /// changes the endpoint, not just the query.
        /// </summary>
        public static void GetMembershipDetails(long customerId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMembershipDetails, Method.GET);
            request.AddParameter("customerId", customerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Both ids go into the query by name, so the server sees customerId and clubId regardless
        /// of their order in the URL.
        /// </summary>
        public static void GetMembershipDetails(long customerId, long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMembershipDetailsByClub, Method.GET);
            request.AddParameter("customerId", customerId);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The season id is an int, like the id DeleteTeeDailyPeriod takes, while most other ids in
        /// this class are long.
        /// </summary>
        public static void GetTeeDailyPeriodBySeason(int teeSeasonId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTeeDailyPeriodBySeason, Method.GET);
            request.AddParameter("teeSeasonId", teeSeasonId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Customer Profile

        /// <summary>
        /// The customer id is sent under the query name id, not customerId as most other customer
        /// calls here use. Renaming it would change what the server receives.
        /// </summary>
        public static void GetCustomerProfileDetails(long customerId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomerProfileData, Method.GET);
            request.AddParameter("id", customerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Unlike the GetMembershipDetails pair, both overloads use
        /// RestConfig.GetCustomerProfileData. The club-scoped form differs only by the extra clubId
        /// query parameter.
        /// </summary>
        public static void GetCustomerProfileDetails(long customerId, long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomerProfileData, Method.GET);
            request.AddParameter("id", customerId);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Reading, saving and deleting the directory setting are separate calls.
        /// SaveCustomerDirectorySetting sends the whole setting as a JSON body, while the read and
        /// the delete identify it only by customerId.
        /// </summary>
        public static void GetCustomerDirectorySetting(long CustomerId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomerDirectorySetting, Method.GET);
            request.AddParameter("customerId", CustomerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletion is keyed by customer id alone. Each call uses its own client, so this code does
        /// not order its response against a save sent around the same time.
        /// </summary>
        public static void DeleteCustomerDirectorySetting(long CustomerId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteCustomerDirectorySetting, Method.DELETE);
            request.AddParameter("customerId", CustomerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        public static void SaveCustomerDirectorySetting(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveCustomerDirectorySetting, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Takes the club first and the customer second, the reverse of
        /// GetMembershipDetails(customerId, clubId), so positional arguments are easy to swap. The
        /// query names are what reach the server.
        /// </summary>
        public static void GetCustomerClubSettings(long ClubId, long CustomerId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomerClubSettings, Method.GET);
            request.AddParameter("clubId", ClubId);
            request.AddParameter("customerId", CustomerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Only Body is sent, and no ids go into the query, so any club or customer key must be
        /// part of the serialized object.
        /// </summary>
        public static void SaveCustomerClubSettings(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveCustomerClubSettings, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Paired with GetCustomerUSGAProfile. The save posts the whole profile as JSON, and the
        /// read fetches it by customerId in the query.
        /// </summary>
        public static void SaveCustomerUSGAProfile(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveCustomerUSGAProfile, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        public static void GetCustomerUSGAProfile(long CustomerId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomerUSGAProfile, Method.GET);
            request.AddParameter("customerId", CustomerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sends id as a query parameter on DELETE. Because the type is int, ids above
        /// 2,147,483,647 cannot be passed here, although the address and instruction deletes take
        /// long.
        /// </summary>
        public static void DeleteTeeDailyPeriod(int id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteTeeDailyPeriod, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The only PUT in this class. RestSharp sends the JSON body for PUT just as it does for
        /// POST, and the period's identity must be inside Body because nothing goes into the query.
        /// </summary>
        public static void EditTeeDailyPeriod(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditTeeDailyPeriod, Method.PUT);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Playing History

        /// <summary>
        /// Paged query. pageIndex and pageSize are passed as given, so whether the first page is 0
        /// or 1 is decided by the server, and the date strings keep whatever format the caller
        /// built.
        /// </summary>
        public static void GetPlayingHistoryDetails(long customerId, int pageIndex, int pageSize, string startDate, string endDate, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetPlayingHistoryData, Method.GET);
            request.AddParameter("customerId", customerId);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddParameter("pageIndex", pageIndex);
            request.AddParameter("pageSize", pageSize);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Adds searchTerm and makes customerId nullable, so a search can be made without a fixed
        /// customer. It still uses the same GetPlayingHistoryData path as the first overload.
        /// </summary>
        public static void GetPlayingHistoryDetails(string searchTerm, long? customerId, int pageIndex, int pageSize, string startDate, string endDate, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetPlayingHistoryData, Method.GET);
            request.AddParameter("customerId", customerId);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddParameter("pageIndex", pageIndex);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("searchTerm", searchTerm);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Switches to the GetPlayingHistoryDataByClub path and adds clubId to the query. The other
        /// filters and paging values are sent exactly as in the second overload.
        /// </summary>
        public static void GetPlayingHistoryDetails(long clubId, string searchTerm, long? customerId, int pageIndex, int pageSize, string startDate, string endDate, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetPlayingHistoryDataByClub, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("customerId", customerId);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddParameter("pageIndex", pageIndex);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("searchTerm", searchTerm);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Additional Address

        /// <summary>
        /// SaveAddress and AddEditCustomerAddress both POST a JSON body and differ only in the
        /// RestConfig path they target. Which one applies is decided by the server endpoint, since
        /// nothing here inspects Body.
        /// </summary>
        public static void SaveAddress(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveAddress, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        public static void AddEditCustomerAddress(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddEditCustomerAddress, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The query name is capital Id here, unlike the lowercase id of DeleteInstruction and
        /// DeleteTeeDailyPeriod. Query names are sent exactly as written.
        /// </summary>
        public static void DeleteCustomerAddress(long Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteCustomerAddress, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #endregion
    }
}

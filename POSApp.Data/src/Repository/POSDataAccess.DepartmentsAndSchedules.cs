/*
 * Sends the settings requests for departments, sub-departments, promo code schedules, reservation
 * prepayment rules, tee time tax, rotation schedules and RACK rates to the server at
 * RestConfig.EndPoint. Each method builds one RestRequest and adds the same three headers from
 * RestConfig: API key, user token and POS version. Reads and deletes create their own RestClient,
 * pass their ids as parameters and run the request with ExecuteAsync. Writes serialize the
 * caller's object to a JSON body and pass the request to RequestAPI from Utility instead. No
 * method keeps state between calls, and results reach the caller only through the callback it
 * passes.
 */
using System;
using RestSharp;
using static POSApp.Data.Repository.Utility;
using POSApp.Config;
using Newtonsoft.Json;

namespace POSApp.Data.Repository
{
    /// <summary>
    /// Settings calls for departments, promo code schedules, reservation prepayment rules,
    /// tee time tax and seasonal rotation schedules.
    /// </summary>
    public partial class POSDataAccess
    {
        #region Departments

        /// <summary>
        /// Lists the departments of one club. On a GET, RestSharp sends clubId in the query string.
        /// A new RestClient is made on every call, so no connection settings carry over between
        /// calls.
        /// </summary>
        public static void GetDepartments(long clubId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetDepartments, Method.GET);
            request.AddParameter("clubId", clubId);
            // The header values are read from RestConfig each time a request is built. A token
            // changed there later applies only to requests built after the change.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("Content-Type", "application/json");
            // ExecuteAsync returns at once, and the response arrives later in the callback.
            // RestSharp reports network failures through the response's status and error fields
            // rather than by throwing, so the callback has to check them.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sends the caller's object as a new department. This method creates no client; the
        /// request and callback go to RequestAPI.
        /// </summary>
        public static void AddDepartmentData(object requestBody, Action<IRestResponse> callback)
        {
            var request = new RestRequest(RestConfig.AddDepartmentData, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // For a RequestBody parameter, RestSharp treats the first argument as the body's
            // content type, not a field name. The whole object becomes one JSON document, and a
            // null requestBody serializes to the text null.
            request.AddParameter("application/json", JsonConvert.SerializeObject(requestBody), ParameterType.RequestBody);
            RequestAPI(request, callback);
        }

        public static void AddSubDepartmentData(object requestBody, Action<IRestResponse> callback)
        {
            var request = new RestRequest(RestConfig.AddSubDepartmentData, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("application/json", JsonConvert.SerializeObject(requestBody), ParameterType.RequestBody);
            RequestAPI(request, callback);
        }

        /// <summary>
        /// Uses the same shape and POST method as AddSubDepartmentData and differs only in its
        /// endpoint. Callers pick between add and edit by which method they call, not by anything
        /// in the body.
        /// </summary>
        public static void EditSaveSubDepartmentData(object requestBody, Action<IRestResponse> callback)
        {
            var request = new RestRequest(RestConfig.EditSaveSubDepartmentData, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("application/json", JsonConvert.SerializeObject(requestBody), ParameterType.RequestBody);
            RequestAPI(request, callback);
        }

        #endregion Departments

        #region PromoCodeSchedule

        /// <summary>
        /// The schedule is requested by promo code id together with the club id, and both go as
        /// query parameters.
        /// </summary>
        public static void GetPromoCodeSchedule(long promoCodeId, long clubId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetPromoCodeSchedule, Method.GET);
            request.AddParameter("promoCodeId", promoCodeId);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        public static void PostPromoCodeSchedule(object requestBody, Action<IRestResponse> callback)
        {
            var request = new RestRequest(RestConfig.PostPromoCodeSchedule, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("application/json", JsonConvert.SerializeObject(requestBody), ParameterType.RequestBody);
            RequestAPI(request, callback);
        }

        /// <summary>
        /// This delete sends id and clubId as parameters with no body and no Content-Type. The
        /// outcome is only what the callback's response shows.
        /// </summary>
        public static void DeletePromoCodeSchedule(long id, long clubId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeletePromoCodeSchedule, Method.DELETE);
            request.AddParameter("id", id);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        #endregion PromoCodeSchedule

        #region ReservationPrepaymentRule

        /// <summary>
        /// This is the only method here that returns the RestRequestAsyncHandle. A caller can keep
        /// it to abort the request while it is still running.
        /// </summary>
        public static RestRequestAsyncHandle GetReservationPrepaymentRules(long clubId, long courseId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetReservationPrepaymentRules, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("courseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("Content-Type", "application/json");
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Unlike the promo code delete, this one sends only the rule's id, with no club id.
        /// </summary>
        public static void DeleteReservationPrepaymentRule(long id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteReservationPrepaymentRule, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        #endregion ReservationPrepaymentRule

        #region TeeTimeTax

        /// <summary>
        /// Tee time tax is only added here; any reading or removing of it is done by code outside
        /// this file.
        /// </summary>
        public static void AddTeeTimeTax(object requestBody, Action<IRestResponse> callback)
        {
            var request = new RestRequest(RestConfig.AddTeeTimeTax, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("application/json", JsonConvert.SerializeObject(requestBody), ParameterType.RequestBody);
            RequestAPI(request, callback);
        }

        #endregion TeeTimeTax

        #region RotationSchedule

        /// <summary>
        /// Rotation schedules are looked up by course id alone, not by club.
        /// </summary>
        public static void GetRotationSchedule(long courseId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetRotationSchedule, Method.GET);
            request.AddParameter("courseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Updates go out as a POST with a JSON body through RequestAPI, not as a PUT.
        /// </summary>
        public static void UpdateRotationSchedule(object requestBody, Action<IRestResponse> callback)
        {
            var request = new RestRequest(RestConfig.UpdateRotationSchedule, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("application/json", JsonConvert.SerializeObject(requestBody), ParameterType.RequestBody);
            RequestAPI(request, callback);
        }

        public static void DeleteRotationSchedule(long id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteRotationSchedule, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        #endregion RotationSchedule

        #region RACKRates

        /// <summary>
        /// RACK rates are read by course id; this file has no write call for them.
        /// </summary>
        public static void GetRACKRates(long courseId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetRACKRates, Method.GET);
            request.AddParameter("courseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion RACKRates
    }
}

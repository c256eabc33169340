/*
 * Builds and sends asynchronous HTTP requests for event venue schedules and communication mailers
 * to the configured REST endpoint. Each static method creates its own RestClient from
 * RestConfig.EndPoint and picks a route from RestConfig. It attaches its arguments either as
 * parameters or as a JSON body, adds the shared API key and user token headers, and passes the
 * request to ExecuteAsync with the caller's callback. No state is kept between calls, so the
 * methods can be called in any order. Results come back only through the callback, after the
 * method has already returned.
 */
using POSApp.Data.DataModels;
using RestSharp;
using System;
using Newtonsoft.Json;
using POSApp.Config;
using System.Net;
using System.Data.SQLite;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        #region Event Calendar
        /// <summary>
        /// Requests the venue schedule for one club over a date range. Both dates are sent as
        /// year-month-day text, so any time-of-day part of FromDate or ToDate is dropped before
        /// sending.
        /// </summary>
        public static void GetVenueSchedule(DateTime FromDate, DateTime? ToDate,long ClubId , Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.GetVenueSchedule;
            RestRequest request = new RestRequest(router, Method.GET);

            request.AddParameter("FromDate", FromDate.ToString("yyyy-MM-dd"));
            // A null ToDate is passed on as a null parameter value, not as a formatted string.
            // Reading Value only after the null check keeps this line from throwing.
            request.AddParameter("ToDate", ToDate != null ? ToDate.Value.ToString("yyyy-MM-dd") : null);
            request.AddParameter("ClubId", ClubId);

            // RestConfig supplies both the header names and their values. These headers repeat on
            // nearly every request in this class.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            
            // ExecuteAsync returns without waiting. The response, including any transport failure
            // recorded on it, reaches the caller only through callback.
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Fetches the schedule entries tied to one event, sending eventId as the EventId
        /// parameter.
        /// </summary>
        public static void GetEventVenueSchedule(long eventId, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.GetEventVenueSchedule;
            RestRequest request = new RestRequest(router, Method.GET);

            request.AddParameter("EventId", eventId);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);

            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Looks up mailers filtered by class, action and entity. entityId is nullable and is still
        /// added as a parameter when it has no value.
        /// </summary>
        public static void GetMailerList(string mailerClass,string mailerAction,string entityType,long? entityId,Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.GetMailerList;
            RestRequest request = new RestRequest(router, Method.GET);

            request.AddParameter("mailerClass", mailerClass);
            request.AddParameter("mailerAction", mailerAction);
            request.AddParameter("entityType", entityType);
            request.AddParameter("entityId", entityId);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts an arbitrary object as the mailer payload. Json.NET serializes it with default
        /// settings, so the server sees its public property names unchanged.
        /// </summary>
        public static void AddMailer(object body, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.AddMailer;
            RestRequest request = new RestRequest(router, Method.POST);
            var strbody = JsonConvert.SerializeObject(body);
            // With ParameterType.RequestBody, the first argument acts as the content type and
            // strbody becomes the raw request body.
            request.AddParameter("application/json", strbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);

            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Fetches the email content for one mailer, sent as the CommunicationMailerId parameter.
        /// </summary>
        public static void GetCommunicationsEmailByMailerId(long communicationMailerId, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.GetCommunicationsEmailByMailerId;
            RestRequest request = new RestRequest(router, Method.GET);

            request.AddParameter("CommunicationMailerId", communicationMailerId);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);

            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Deletes one communication mailer with HTTP DELETE. The key is named id here, while the
        /// lookup above sends the same value as CommunicationMailerId.
        /// </summary>
        public static void DeleteCommunicationMailer(long communicationMailerId, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.DeleteCommunicationMailer;
            RestRequest request = new RestRequest(router, Method.DELETE);

            request.AddParameter("id", communicationMailerId);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);

            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes one venue schedule entry by Id. Unlike the other requests in this class, it adds
        /// only the API key and user token headers and no POS version header.
        /// </summary>
        public static void DeleteEventVenueSchedule(long id, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.DeleteEventVenueSchedule;
            RestRequest request = new RestRequest(router, Method.DELETE);

            request.AddParameter("Id", id);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);

            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion
    }
}

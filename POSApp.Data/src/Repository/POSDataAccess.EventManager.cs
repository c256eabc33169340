/*
 * Reads an event and its attachments and deletes a single attachment, each as a request to
 * RestConfig.EndPoint carrying the API key, user token and POS version headers. The two reads send
 * eventId as a query parameter, and the delete sends the attachment's id plus clubId. Every method
 * hands the response to the caller's callback and returns nothing. This part names
 * BasePosDataAccess as the base class, and C# requires every part of a partial class that names a
 * base to name the same one.
 */
using POSApp.Config;
using RestSharp;
using System;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// Loads one event with its details; the reply's Record.Event is the event of its type.
        /// </summary>
        public static void EventDetails(long eventId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EventDetails, Method.GET);
            request.AddParameter("eventId", eventId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // These requests carry no body, so this header only labels the request and has no
            // effect on any data sent.
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Loads the attachments of an event.
        /// </summary>
        public static void GetAttachmentEvent(long eventId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetAttachmentEvent, Method.GET);
            request.AddParameter("eventId", eventId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes one attachment of an event of the club.
        /// </summary>
        public static void DeleteAttachmentEvent(long id, long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteAttachmentEvent, Method.DELETE);
            // The attachment is chosen by its own id plus clubId, not by the eventId that the two
            // load calls use.
            request.AddParameter("id", id);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
    }
}

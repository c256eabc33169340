/*
 * Wraps back-office REST endpoints for payment types, late fees, event calendar PDFs, customer
 * groups and their rules, post and event group links, reservation policies, post notifications,
 * customer email and event venues. Every method builds a new RestClient on RestConfig.EndPoint and
 * a RestRequest on a route read from RestConfig. It then adds query parameters or a
 * Newtonsoft-serialized JSON body, attaches the authentication headers held in RestConfig, and
 * starts the call with ExecuteAsync. No method waits for or reads the response: the caller's
 * callback receives the IRestResponse, so status checks and JSON parsing happen at the call sites.
 * Nothing is kept between calls, and RestConfig values are read when each request is built, so a
 * change to them affects only later requests.
 */
using System;
using POSApp.Config;
using RestSharp;
using Method = RestSharp.Method;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        #region Payment Types
        /// <summary>
        /// Sends a DELETE to the payment-type route with id as a request parameter. Because it
        /// returns void, the caller has no handle to abort the request and learns the outcome only
        /// through callback.
        /// </summary>
        public static void DeletePaymentTypes(long id, Action<IRestResponse> callback)
        {
            // A new client per call means no connection settings, cookies or defaults carry over
            // from one request to the next; everything the request needs is added below.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeletePaymentTypes, Method.DELETE);
            request.AddParameter("id", id);
            // The API key, user token and POS version headers are copied from RestConfig at this
            // moment, so a token refreshed in RestConfig before the call is the one sent.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // In RestSharp, transport failures and HTTP error codes are reported through the
            // IRestResponse given to callback (ResponseStatus, StatusCode, ErrorException) rather
            // than thrown here, so this method returns without waiting for the server.
            client.ExecuteAsync(request, callback);
        }
        #endregion Payment Types

        #region Golf

        /// <summary>
        /// Fetches late-fee data with a GET, putting ID in the query string. ID is nullable and
        /// passed to AddParameter as given, so a caller without an id still issues the request.
        /// </summary>
        public static void GetLateFeesOnEdit(long? ID, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetLateFeesOnEdit, Method.GET);
            // The key is sent exactly as spelled, "ID", so renaming the argument does not change
            // the request, but changing this string does.
            request.AddParameter("ID", ID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion Golf


        #region EventCal
        /// <summary>
        /// Requests the event calendar PDF for one club with a GET carrying clubId in the query
        /// string. Unlike the void methods, it returns the RestRequestAsyncHandle from
        /// ExecuteAsync, which the caller can keep and use to abort the request before the callback
        /// runs.
        /// </summary>
        public static  RestRequestAsyncHandle GenerateEventCalendarPDF(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GenerateEventCalendarPDF, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Posts a customer-groups query or update as a JSON body to the CustomersGroups route and
        /// returns the handle so the caller can abort it. The shape of body is whatever the caller
        /// passes; this method neither checks nor changes it.
        /// </summary>
        public static RestRequestAsyncHandle CustomersGroupsV2(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CustomersGroups, Method.POST);
            // SerializeObject uses Newtonsoft's default settings, so property names keep their
            // declared spelling: new { ClubId = 3 } becomes {"ClubId":3}. A null body becomes the
            // text null and is still sent.
            string jsonData = JsonConvert.SerializeObject(body);
            // For a RequestBody parameter this RestSharp API takes the first argument as the
            // body's content type, so "application/json" is the media type, not a field name, and
            // the JSON text becomes the whole request body.
            request.AddParameter("application/json", jsonData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Loads the rules of one customer group with a GET carrying CustomerGroupId in the query
        /// string. The returned handle lets the caller abort an outstanding lookup, for example
        /// when a different group is selected before the reply arrives.
        /// </summary>
        public static RestRequestAsyncHandle CustomersGroupRules(long CustomerGroupId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CustomersGroupRules, Method.GET);
            request.AddParameter("CustomerGroupId", CustomerGroupId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves new or changed customer-group rules by posting body as JSON. The content type
        /// comes only from the body parameter here, as this method adds no separate Content-Type
        /// header.
        /// </summary>
        public static void AddEditCustomerGroupRules(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddEditCustomerGroupRules, Method.POST);
            string jsonData = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Lists the customer groups of a club with a GET on clubID. This request carries the API
        /// key and user token headers but not the POS version header.
        /// </summary>
        public static void GetCustomerGroupList(long clubID, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomerGroupList, Method.GET);
            request.AddParameter("clubID", clubID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion EventCal



        #region Manage Group For Post
        /// <summary>
        /// Posts the group assignment for a post as JSON to the SavePostGroup route. The API key
        /// and user token headers are sent, the POS version header is not.
        /// </summary>
        public static void AddPostGroup(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SavePostGroup, Method.POST);
            string jsonData = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", jsonData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Reads the groups linked to one post of one club. Both values go in the query string, so
        /// clubID 7 and postId 12 give a query of ?clubID=7&amp;postId=12 on the GetPostGroupList
        /// route.
        /// </summary>
        public static void GetPostGroupList(long clubID, long postId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetPostGroupList, Method.GET);
            request.AddParameter("clubID", clubID);
            request.AddParameter("postId", postId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Removes one group from a post through the DeleteGroupFromBulletin route, sending the
        /// link id, the post id and the customer group id as three separate parameters. Which of
        /// them the server uses to find the row is decided server-side.
        /// </summary>
        public static void DeleteGroupFromManageGroupOfPost(long id, long postid, long customerGroupId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteGroupFromBulletin, Method.DELETE);
            request.AddParameter("id", id);
            request.AddParameter("postid", postid);
            request.AddParameter("customerGroupId", customerGroupId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
            client.ExecuteAsync(request, callback);
        }
        #endregion Manage Group For Post

        #region Reservation Policy
        /// <summary>
        /// Creates a reservation policy by posting Body as JSON to the SavePolicy route.
        /// </summary>
        public static void SaveReservationPolicy(Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SavePolicy, Method.POST);
            string jsonData = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Fetches reservation policy data for a course with a GET. CourseId is nullable and is
        /// added as given.
        /// </summary>
        public static void GetReservationPoliciesData(long? CourseId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ReservationPolicyData, Method.GET);
            request.AddParameter("CourseId", CourseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Edits a reservation policy with a POST of the serialized Body to the
        /// EditReservationPolicyData route; the policy to change must be identified inside Body,
        /// since no separate id argument is sent.
        /// </summary>
        public static void UpdateReservationPolicy(Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditReservationPolicyData, Method.POST);
            string jsonData = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }

        /// <summary>
        /// Deletes a reservation policy with a POST rather than a DELETE, so the server route must
        /// accept POST. Id is added as a plain parameter instead of inside a JSON body.
        /// </summary>
        public static void DeleteReservationPolicy(long? Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteReservationPolicy, Method.POST);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }
        #endregion Reservation Policy




        #region Event Manage

        /// <summary>
        /// Saves the customer groups attached to an event by posting requestBody as JSON. Only the
        /// API key and user token headers are attached.
        /// </summary>
        public static void AddEditEventCustomerGroup(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveEventCustomerGroup, Method.POST);
            string jsonData = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", jsonData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Lists the customer groups linked to an event of a club; clubID and eventId both travel
        /// in the query string.
        /// </summary>
        public static void GetEventCustomerGroupList(long clubID, long eventId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetEventCustomerGroupList, Method.GET);
            request.AddParameter("clubID", clubID);
            request.AddParameter("eventId", eventId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Detaches one customer group from an event with a DELETE, passing the link id, event id
        /// and customer group id as separate parameters, in the same pattern as the post-group
        /// delete above.
        /// </summary>
        public static void DeleteEventCustomerGroup(long id, long eventId, long customerGroupId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteEventCustomerGroup, Method.DELETE);
            request.AddParameter("id", id);
            request.AddParameter("eventId", eventId);
            request.AddParameter("customerGroupId", customerGroupId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion Event Manage

        /// <summary>
        /// Removes a group rule by posting a JSON body rather than sending a DELETE with an id, so
        /// whatever keys the server needs to find the rule must be present in body.
        /// </summary>
        public static void DeleteGroupRule(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteGroupRule, Method.POST);
            string jsonData = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Asks the server to send a notification for a post; requestBody is serialized to JSON and
        /// the POS version header is included. The callback is the only place the send result is
        /// seen.
        /// </summary>
        public static void SendPostNotification(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SendPostNotification, Method.POST);
            string jsonData = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", jsonData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #region Customer Email

        /// <summary>
        /// Posts a customer email request as a JSON body to the CustomerEmail route. Recipients and
        /// content come entirely from body.
        /// </summary>
        public static void CustomerEmail(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CustomerEmail, Method.POST);
            string jsonData = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Manage VenueCenter
        /// <summary>
        /// Lists event venues for a club with a GET on clubId and returns the handle, so the caller
        /// can abort the request if it is no longer needed.
        /// </summary>
        public static RestRequestAsyncHandle GetEventVenueList(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetEventVenues, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Creates an event venue by posting Body as JSON to the AddEventVenue route with all three
        /// RestConfig headers.
        /// </summary>
        public static void AddEventVenue(Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddEventVenue, Method.POST);
            string jsonData = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Updates an event venue with a PUT, sending the venue data as JSON and the id in the URL.
        /// </summary>
        public static void EditEventVenue(long id, Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The id is written straight into the resource text rather than added with
            // AddParameter. For id 42 the resource is the EditEventVenue route followed by ?id=42,
            // so that route string must not already carry its own query string.
            var request = new RestRequest(RestConfig.EditEventVenue + "?id=" + id, Method.PUT);
            string jsonData = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes one event venue by id with a DELETE request.
        /// </summary>
        public static void DeleteEventVenue(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteEventVenue, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }

        /// <summary>
        /// Saves an event venue type by posting body as JSON. The POS version header is not sent.
        /// </summary>
        public static void SaveEventVenueType(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveEventVenueType, Method.POST);
            string jsonData = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Fetches venue types for a club with a GET. ClubId is nullable and passed as given, and
        /// no Content-Type header is added since the request carries no body.
        /// </summary>
        public static void GetEventVenueType(long? ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetEventVenueType, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Deletes one venue type with a DELETE. The argument Id is sent under the lowercase key
        /// "id", which is the name the server sees.
        /// </summary>
        public static void DeleteEventVenueTyp(long Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteEventVenueTyp, Method.DELETE);
            request.AddParameter("id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Fetches venues together with their types for a club in one GET on ClubId, with the same
        /// headers as the venue-type lookup above.
        /// </summary>
        public static void GetEventVenueAndType(long? ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetEventVenueAndType, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Creates a venue center by posting body as JSON to the AddVenueCenter route with the API
        /// key, user token and POS version headers. As with the other void methods, no handle is
        /// returned and the result reaches only the callback.
        /// </summary>
        public static void AddVenueCenter(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddVenueCenter, Method.POST);
            string jsonData = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion
    }
}

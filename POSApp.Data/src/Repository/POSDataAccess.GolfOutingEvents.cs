/*
 * Wraps server API calls for events, campaigns, golf outing golfers, activity outings and auto-pay
 * settings as static methods. Each method builds one RestSharp request and hands it off without
 * waiting. Every method follows the same path: it creates a fresh RestClient on
 * RestConfig.EndPoint, takes a route from RestConfig and adds parameters or a JSON body. It then
 * adds the API key, user token and POS version headers and calls ExecuteAsync with the caller's
 * callback. No state is kept between calls; the shared inputs are the static RestConfig values,
 * read at the moment each request is built, and results reach callers only through the callback.
 */
using System;
using POSApp.Config;
using POSApp.Common;
using System.Net;
using Newtonsoft.Json;
using RestSharp;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        #region Bar and Restaurant Methods New
        /// <summary>
        /// Posts Body as JSON to the archive-events route; Body is serialized as it is, with
        /// Newtonsoft's default settings, so its public shape is exactly what the server receives.
        /// </summary>
        public static void GetArchiveEvent(object Body, Action<IRestResponse> callback)
        {
            // A new client is created per call, so nothing is pooled or reused between requests,
            // and a change to RestConfig.EndPoint affects the next call rather than requests
            // already in flight.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetArchiveEvents, Method.POST);
            // Serializing a null Body gives the JSON text "null", which is still sent as the
            // request body rather than being rejected here.
            string json = JsonConvert.SerializeObject(Body);
            // In RestSharp a RequestBody parameter uses its name as the content type, so
            // "application/json" here is the media type of the body, not a field name.
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            // Header names and header values both come from RestConfig, so a change to either
            // needs only a config change, not an edit to each method in this file.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // Returns at once; the callback runs when the request completes, and transport
            // failures arrive inside the IRestResponse rather than as an exception thrown from
            // this method.
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Same JSON POST steps as GetArchiveEvent, aimed at the campaign-editing route; the
        /// headers are added in a different order, which does not change the request.
        /// </summary>
        public static void CampaignEditing(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CampaignEditing, Method.POST);
            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Fetches a campaign template for one club and campaign; on a GET, RestSharp places plain
        /// parameters in the query string, so clubId 5 and campaignId "abc" are sent as
        /// clubId=5&amp;campaignId=abc.
        /// </summary>
        public static void EditCampaignTemplate(long? clubId, string campaignId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditCampaignTemplate, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("campaignId", campaignId);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts edited campaign content as a JSON body; it builds the request with the same steps
        /// as the other JSON POST methods, and only the route differs.
        /// </summary>
        public static void AddEditedCampaignContent(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddEditCampaignContent, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Deletes a golf outing event identified by id, which is sent as an ordinary request
        /// parameter rather than inside a JSON body.
        /// </summary>
        public static void DeleteGolfOutingEvent(long? id,Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);

            var request = new RestRequest(RestConfig.DeleteGolfOutingEvent, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }
        /// <summary>
        /// Uploads raw file bytes for a bulk import tied to one club and one course, in contrast to
        /// the JSON methods around it.
        /// </summary>
        public static void GolfOutingManagerBulkImport(long clubId, long courseId,byte[] fileStream, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The ids are joined into the route text by string concatenation instead of
            // AddParameter, so clubId 12 and courseId 7 give the route followed by
            // "?clubId=12&courseId=7"; the configured route must therefore hold no query string of
            // its own.
            var request = new RestRequest(RestConfig.GolfOutingManagerBulkImport + "?clubId=" + clubId + "&courseId=" + courseId, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // The byte array is sent unchanged as the body, with its media type taken from the
            // parameter name; this method adds no Content-Type header of its own, unlike the JSON
            // methods.
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);

        }
        /// <summary>
        /// Asks the server to clone event id for the given course; CourseID is nullable and is
        /// passed on as given.
        /// </summary>
        public static void CloneEvent(long id, long? CourseID, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CloneEvent, Method.GET);
            request.AddParameter("id", id);
            // The key is sent as "courseID", with that exact casing, so it is what appears on the
            // wire.
            request.AddParameter("courseID", CourseID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Builds the same request as CloneEvent apart from the route RestConfig.CloneRole; both
        /// send id and courseID under the same names.
        /// </summary>
        public static void CloneRole(long id, long? CourseID, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CloneRole, Method.GET);
            request.AddParameter("id", id);
            request.AddParameter("courseID", CourseID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Same shape as DeleteGolfOutingEvent, sending only id to the online-event delete route.
        /// </summary>
        public static void DeleteOnlineEvent(long? id,Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);

            var request = new RestRequest(RestConfig.DeleteOnlineEvent, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }
        /// <summary>
        /// Reads calendar events for a club within a date range and event type; the dates and type
        /// are passed as strings exactly as given, so their format is set by the caller and not
        /// checked here.
        /// </summary>
        public static void GetCalendarEvents(long clubId, string StartDate, string EndDate, string EventType, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCalendarEvents, Method.GET);
            request.AddParameter("clubId", clubId);
            // These keys begin with capitals (StartDate, EndDate, EventType) while clubId does
            // not, and each is sent exactly as written.
            request.AddParameter("StartDate", StartDate);
            request.AddParameter("EndDate", EndDate);
            request.AddParameter("EventType", EventType);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }
        /// <summary>
        /// Takes the same four filters as GetCalendarEvents, under the same parameter names, and
        /// sends them to the non-finalized events route.
        /// </summary>
        public static void GetNonFinalizeEvents(long clubId, string StartDate, string EndDate, string EventType, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetNonFinalizeEvents, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("StartDate", StartDate);
            request.AddParameter("EndDate", EndDate);
            request.AddParameter("EventType", EventType);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);


        }
        /// <summary>
        /// Unlike GetNonFinalizeEvents, this variant carries its filters in a JSON body posted to
        /// the server rather than in query parameters.
        /// </summary>
        public static void GetNonFinalizeForPayByEvent(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetNonFinalizeForPayByEvent, Method.POST);
            string json = JsonConvert.SerializeObject(requestBody);
            // Whatever shape requestBody has becomes the JSON body; anonymous objects work as
            // well, since serialization reads their public properties.
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Same JSON POST as GetNonFinalizeForPayByEvent, aimed at the tracking route.
        /// </summary>
        public static void GetNonFinalizeEventForTracking(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetNonFinalizeEventForTracking, Method.POST);
            string json = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Looks up orders tied to one event; the event id is sent under the lower-case parameter
        /// name "eventid".
        /// </summary>
        public static void TrackOrdersWithEventId(long clubId, long eventId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);

            var request = new RestRequest(RestConfig.TrackOrdersWithEventId, Method.GET);
            request.AddParameter("eventid", eventId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }

        #endregion
        #region Golf Outing Events
        /// <summary>
        /// Loads golfer details for one golf outing event, passing the event as the eventId query
        /// parameter.
        /// </summary>
        public static void GetGolfOutingGolfersDetail(long eventId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGolfOutingGolfersDetail, Method.GET);
            request.AddParameter("eventId", eventId);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }
        /// <summary>
        /// Posts edited golfer details as a JSON body to RestConfig.EditGolfOutingGolfersDetail.
        /// </summary>
        public static void EditGolfOutingGolfersDetail(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditGolfOutingGolfersDetail, Method.POST);
            string json = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }
        /// <summary>
        /// Posts golfer details as a JSON body, following the same steps as
        /// EditGolfOutingGolfersDetail.
        /// </summary>
        public static void SaveGolfOutingGolfersDetail(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditGolfOutingGolfersDetail, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Removes a golfer-detail record by id with an HTTP DELETE request.
        /// </summary>
        public static void DeleteGolfOutingGolfersDetail(long id,Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);

            var request = new RestRequest(RestConfig.EditGolfOutingGolfersDetail, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }
        /// <summary>
        /// Creates a golf outing event by posting Body as JSON to RestConfig.AddGolfOutingEvent.
        /// </summary>
        public static void AddGolfOutingEvent(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);

            var request = new RestRequest(RestConfig.AddGolfOutingEvent, Method.POST);
            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }
        #endregion
        #region Activity outing events  and On Submit
        /// <summary>
        /// Reads the settings that the GetTeeSheetRecourseSettings route returns for one club,
        /// identified by clubId.
        /// </summary>
        public static void GetTeeSheetRecourseSettings(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTeeSheetRecourseSettings, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Saves an activity outing event by posting a JSON body to
        /// RestConfig.ActivityOutingEventSave.
        /// </summary>
        public static void SaveActivityOutingEvent(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ActivityOutingEventSave, Method.POST);
            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts body as JSON to RestConfig.EditMailchimpCampaign, using the same header set as the
        /// other campaign methods.
        /// </summary>
        public static void EditMailchimpCampaign(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditMailchimpCampaign, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts Body as JSON to the RestConfig.OnSubmit route.
        /// </summary>
        public static void OnSubmit(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.OnSubmit, Method.POST);
            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion
        #region AUTO PAY swipe
        /// <summary>
        /// Sends a PUT in which Id travels in the URL and requestBody travels as JSON, so the
        /// record is picked by the query string while the body carries the data.
        /// </summary>
        public static void PasswordConfirmation(long? Id, object requestBody,  Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // Id is a nullable long joined into the URL; 42 gives "?Id=42", and null becomes an
            // empty string in the concatenation, giving "?Id=" with no value.
            var request = new RestRequest(RestConfig.PasswordConfirmation + "?Id=" + Id, Method.PUT);
            string json = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }



        /// <summary>
        /// Reads the auto-pay settings for one membership through a GET request.
        /// </summary>
        public static void GetAutoPaySetting(long? id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AutoPaySettingData, Method.GET);
            // The method's generic id argument is sent under the courseMembershipId key, so
            // callers must pass a course membership id.
            request.AddParameter("courseMembershipId", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }



        /// <summary>
        /// Saves auto-pay settings using the user token and POS version held in RestConfig at the
        /// time of the call.
        /// </summary>
        public static void SaveAutoPaySettingData(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveAutoPaySettingData, Method.POST);
            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Overload of SaveAutoPaySettingData that takes the user token and POS version from the
        /// caller instead of RestConfig, while the API key and endpoint still come from RestConfig.
        /// </summary>
        public static void SaveAutoPaySettingData(object Body,string APIUserTokenValue, string POSVersionValue, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveAutoPaySettingData, Method.POST);
            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            // Only these two header values come from the method's parameters, and no check is made
            // on them here before they are added.
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Adds a card to auto-pay by posting Body as JSON; the request goes to the wallet
        /// payment-method route RestConfig.AddWalletPaymentMethod, not to a separate auto-pay
        /// route.
        /// </summary>
        public static void AddThisCardtoAutoPayData(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddWalletPaymentMethod, Method.POST);
            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion
        
    }
}

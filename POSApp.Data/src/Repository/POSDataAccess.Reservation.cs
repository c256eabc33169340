/*
 * Wraps the server's reservation-side REST calls: blocked tee slots and their repetition rules,
 * customer messaging, member group sitters, event golfers, and channel partner rate and course
 * distribution settings. Each static method builds a fresh RestClient from RestConfig.EndPoint and
 * a request on a RestConfig route. Reads attach their inputs as named parameters, while writes
 * send them as a JSON body serialized with Json.NET. Every request gets the API key, user token
 * and POS version headers before ExecuteAsync starts it. Nothing is shared between calls, and the
 * response arrives only through the supplied callback. The two list lookups also return the async
 * handle, which lets a caller abort a pending request.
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
        #region Block Slots

        /// <summary>
        /// Creates a blocked slot. The typed TeeBlockedSlot is serialized whole to JSON with
        /// default Json.NET settings, so every public property is sent, including ones left null.
        /// </summary>
        public static void ReservationBlockSlot(TeeBlockedSlot body, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.ReservationAddTeeBlockedSlot;
            RestRequest request = new RestRequest(router, Method.POST);
            // Serialization finishes before the request is started, so changing body after this
            // call does not alter what is sent.
            var strbody = JsonConvert.SerializeObject(body);
            // Under ParameterType.RequestBody the first argument names the content type, and
            // strbody is sent verbatim as the request body.
            request.AddParameter("application/json", strbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Edits a blocked slot using the same payload type as the add call. Both use POST and
        /// differ only in their RestConfig route.
        /// </summary>
        public static void EditReservationBlockedSlot(TeeBlockedSlot body, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.ReservationEditTeeBlockedSlot;
            RestRequest request = new RestRequest(router, Method.POST);
            var strbody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", strbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletion also goes out as a POST with a JSON body, not an HTTP DELETE. Because it takes
        /// an untyped object, the caller decides which fields identify the slot being removed.
        /// </summary>
        public static void DeleteReservationBlockedSlot(object body, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.ReservationDeleteTeeBlockedSlot;
            RestRequest request = new RestRequest(router, Method.POST);
            var strbody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", strbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region ReservationBlock RepetitionRule
        /// <summary>
        /// Adds a repetition rule for a reservation block. Body can be any object and is serialized
        /// to JSON as it stands.
        /// </summary>
        public static void ReservationBlockAddRepetitionRule(object Body, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.AddReservationBlockRepetitionRule;
            RestRequest request = new RestRequest(router, Method.POST);
            var strbody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", strbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Edit counterpart of the add call above. It uses the same body handling and the same POST
        /// method, with only the route changed.
        /// </summary>
        public static void ReservationBlockEditRepeatitionRule(object Body, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.EditReservationBlockRepetitionRule;
            RestRequest request = new RestRequest(router, Method.POST);
            var strbody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", strbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Reads the repetition rule for one repeatable item. RepeatableId, RepeatableType and
        /// IsVirtual are all required and are each sent as a separate parameter.
        /// </summary>
        public static void ReservationBlockGetRepetitionRule(long RepeatableId,string RepeatableType,bool IsVirtual, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.GetReservationBlockRepetitionRule;
            RestRequest request = new RestRequest(router, Method.GET);
            request.AddParameter("RepeatableId", RepeatableId);
            request.AddParameter("RepeatableType", RepeatableType);
            request.AddParameter("IsVirtual", IsVirtual);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Customer Message Center
        /// <summary>
        /// Sends a customer message. The body object is serialized as it stands, so its property
        /// names and shape are exactly what the CustomerSendMessage route receives.
        /// </summary>
        public static void CustomerSendMessage(object body, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.CustomerSendMessage;
            RestRequest request = new RestRequest(router, Method.POST);
            var strbody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", strbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// gets customer message master list
        /// </summary>
        public static void CustomerMessageList(object body, Action<IRestResponse> callback)
        {
            // Although this call only reads a list, its filter object travels as a JSON POST body,
            // not as query parameters like the GET lookups below.
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.CustomerMessageList;
            RestRequest request = new RestRequest(router, Method.POST);
            var strbody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", strbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// To get messagecenter list
        /// </summary>
        public static RestRequestAsyncHandle GetMessageCenterList(long entity1Id, string entity1Type, long courseId, string searchText,int? page,int pageSize,Action<IRestResponse> callback)
        {
            // The RestRequestAsyncHandle from ExecuteAsync is returned to the caller, which lets
            // the caller abort the pending request before the callback fires.
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.GetMessageCenterList;
            RestRequest request = new RestRequest(router, Method.GET);
            request.AddParameter("entity1Id", entity1Id);
            request.AddParameter("entity1Type", entity1Type);
            request.AddParameter("courseId", courseId);
            request.AddParameter("searchText", searchText);
            // page is nullable while pageSize is not. A null page is still added as a parameter
            // rather than omitted.
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// To get Mobile users list
        /// </summary>
        public static RestRequestAsyncHandle GetMobileUsersList(long courseId, string searchText,string sorting,int? page,int pageSize,string order, Action<IRestResponse> callback)
        {
            // Follows the same pattern as the message center lookup. All six filters are sent as
            // parameters, and the async handle is returned so the request can be aborted.
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.GetMobileUsersList;
            RestRequest request = new RestRequest(router, Method.GET);
            request.AddParameter("courseId", courseId);
            request.AddParameter("searchText", searchText);
            // sorting and order are passed through as plain strings. No allowed values are checked
            // here, so whatever the caller supplies is what gets sent.
            request.AddParameter("sorting", sorting);
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("order", order);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            return client.ExecuteAsync(request, callback);
        }

        #endregion
        #region Member Group Sitter Request
        /// <summary>
        /// Fetches sitter data for one membership. clubID is nullable and is sent even when it has
        /// no value, and membershipId is sent as a string.
        /// </summary>
        public static void GetMemberGroupSitterDetail(long? clubID, string membershipId, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.GetMemberGroupSittersData;
            RestRequest request = new RestRequest(router, Method.GET);
            request.AddParameter("clubID", clubID);
            request.AddParameter("membershipId", membershipId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Adds sitter data by posting the supplied object as JSON.
        /// </summary>
        public static void AddMemberGroupSitter(object body, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.AddMemberGroupSittersData;
            RestRequest request = new RestRequest(router, Method.POST);
            var strbody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", strbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Removes one sitter record with HTTP DELETE, sending the record key as the lowercase id
        /// parameter.
        /// </summary>
        public static void DeleteMemberGroupSitterDetail(long Id, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.DeleteMemberGroupSittersData;
            RestRequest request = new RestRequest(router, Method.DELETE);
            request.AddParameter("id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion
        #region Event Golfers
        /// <summary>
        /// Lists an event's golfers one page at a time. The names sent (EventId, CourseID,
        /// pageSize, page) differ in casing from the method's arguments, and both paging values may
        /// be null.
        /// </summary>
        public static void GetEventGolfersList(long courseId, long EventId, int? page, int? pagesize, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.GetEventGolfer;
            RestRequest request = new RestRequest(router, Method.GET);
            request.AddParameter("EventId", EventId);
            request.AddParameter("CourseID", courseId);
            request.AddParameter("pageSize", pagesize);
            request.AddParameter("page", page);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Creates golfer records for an event with POST, while the update call below uses PUT on
        /// its own route.
        /// </summary>
        public static void SaveEventGolfersData(object Body, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.SaveEventGolfer;
            RestRequest request = new RestRequest(router, Method.POST);
            var strbody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", strbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Sends the golfer update as an HTTP PUT with a JSON body, the only PUT request in this
        /// class.
        /// </summary>
        public static void UpdateEventGolfersData(object Body, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.UpdateEventGolfer;
            RestRequest request = new RestRequest(router, Method.PUT);
            var strbody = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", strbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region ChannelPartner Detail, Distribution and Availability For CourseRate
        /// <summary>
        /// Reads channel partner availability for one rack rate and class rule pair. Both ids are
        /// required longs sent as parameters.
        /// </summary>
        public static void GetChannelPartnerRateAvailability(long RackRateId,long ClassRuleId, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient Client = new RestClient(config);

            var router = RestConfig.ChannelPartnerRateAvailability;
            RestRequest request = new RestRequest(router, Method.GET);
            request.AddParameter("RackRateId", RackRateId);
            request.AddParameter("ClassRuleId", ClassRuleId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            Client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Writes partner availability to the same ChannelPartnerRateAvailability route that the
        /// read above uses, so the two requests differ only in POST versus GET.
        /// </summary>
        public static void UpdatePartner(object body, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient Client = new RestClient(config);

            var router = RestConfig.ChannelPartnerRateAvailability;
            RestRequest request = new RestRequest(router, Method.POST);
            var strbody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", strbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            Client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Reads the channel partner distribution settings for one course, sent as CourseId.
        /// </summary>
        public static void GetChannelPartnerCourseDistribution(long courseId, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.ChannelPartnerDistribution;
            RestRequest request = new RestRequest(router, Method.GET);
            request.AddParameter("CourseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts to the same ChannelPartnerDistribution route as the read above, carrying the
        /// settings object as its JSON body.
        /// </summary>
        public static void UpdateChannelPartnerCourseDistribution(object body, Action<IRestResponse> callback)
        {
            var config = RestConfig.EndPoint;
            RestClient client = new RestClient(config);

            var router = RestConfig.ChannelPartnerDistribution;
            RestRequest request = new RestRequest(router, Method.POST);
            var strbody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", strbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion
    }
}

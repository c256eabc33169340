/*
 * Wraps remote API calls as static methods on the partial data-access class, grouped into regions
 * for rates and revenue, waivers and signed agreements, terminal locations, event tracking, floor
 * plan templates, payment identifiers, printers and event timelines. Every method builds a fresh
 * RestClient against RestConfig.EndPoint and takes the resource from a RestConfig field. It
 * attaches its inputs as named parameters, a JSON body or, for bulk import, raw bytes, adds the
 * API key and a user token header, and hands the request to ExecuteAsync with the caller's
 * callback. Nothing is kept between calls, so each request uses the RestConfig values current when
 * it is built. Results reach the caller only through the callback, and three methods also return
 * the async handle so a pending request can be aborted.
 */
using Newtonsoft.Json;
using POSApp.Config;
using RestSharp;
using System;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// Asks for distribution view settings for one course from the given date. courseId is
        /// nullable and is handed to AddParameter as given. This call and GetEstimatedRevenue send
        /// only the key and token headers, without the POS version header that most methods here
        /// add.
        /// </summary>
        public static void GetDistributionViewRates(long? courseId, DateTime date, Action<IRestResponse> callback)
        {
            // A new client per call means nothing is shared between requests, and a changed
            // RestConfig.EndPoint applies from the next call on.
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetDistributionViewSettings);
            // With no method given, RestSharp sends a GET, so these named values go into the query
            // string. For example, courseId 12 becomes courseId=12. The date is sent under the
            // name startDate here but under date in GetEstimatedRevenue.
            request.AddParameter("courseId", courseId);
            request.AddParameter("startDate", date);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            // ExecuteAsync returns before the response arrives. The callback then gets the
            // IRestResponse, where transport failures show in its status and error fields rather
            // than as exceptions thrown here. The callback may run on a background thread, so code
            // that touches the UI from it has to marshal back.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same shape as GetDistributionViewRates but against the revenue resource. The parameter
        /// order differs, with date first and courseId second, which matters only to the order of
        /// the query values, not their names.
        /// </summary>
        public static void GetEstimatedRevenue(long? courseId, DateTime date, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetEstimatedRevenue);
            request.AddParameter("date", date);
            request.AddParameter("courseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #region waiver

        /// <summary>
        /// Sends all four identifiers as named query values. reservationId and customerId are
        /// nullable and are passed through as given. This region adds the POS version header,
        /// unlike the two rate calls above it.
        /// </summary>
        public static void CheckWaiver(long clubId, long reservationParticipantId, long? reservationId, long? customerId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.CheckWaiver);
            request.AddParameter("clubId", clubId);
            request.AddParameter("reservationParticipantId", reservationParticipantId);
            request.AddParameter("reservationId", reservationId);
            request.AddParameter("customerId", customerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Takes the same four identifiers, in the same order and under the same names, as
        /// CheckWaiver, and differs only in its resource. A change to the parameter set of one
        /// should be mirrored in the other to keep them in step.
        /// </summary>
        public static void LoadCartWaiver(long clubId, long reservationParticipantId, long? reservationId, long? customerId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.LoadCartWaiver);
            request.AddParameter("clubId", clubId);
            request.AddParameter("reservationParticipantId", reservationParticipantId);
            request.AddParameter("reservationId", reservationId);
            request.AddParameter("customerId", customerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Serializes the whole requestBody with Json.NET's default settings and posts it as the
        /// raw request body. A null requestBody serializes to the text null and is still sent.
        /// </summary>
        public static void AddEditSignatureForAgreement(object requestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var postData = JsonConvert.SerializeObject(requestBody);
            RestRequest request = new RestRequest(RestConfig.AddEditSignatureForAgreement, Method.POST);
            // For a RequestBody parameter, RestSharp takes the parameter name as the body's
            // content type, which is why the name here is application/json rather than a field
            // name.
            request.AddParameter("application/json", postData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Builds a filtered, paged query from searchText, clubId, a paging flag, the page number,
        /// an optional pageSize, and a start and end date. For example, page 2 with pageSize 25
        /// sends page=2&amp;pageSize=25. The two dates are strings, so their format is whatever the
        /// caller supplies.
        /// </summary>
        public static RestRequestAsyncHandle GetSignedCartAgreement(string searchTextBoxVar, long clubId, bool paging, int currentPage, int? pageSize, string startDate, string endDate, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetSignedCartAgreement);
            request.AddParameter("searchText", searchTextBoxVar);
            request.AddParameter("clubId", clubId);
            request.AddParameter("paging", paging);
            request.AddParameter("page", currentPage);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // Returning the RestRequestAsyncHandle lets the caller abort an outstanding search
            // before issuing another. The result still arrives only through the callback.
            return client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Additional Terminal Locations
        /// <summary>
        /// Lists the extra locations attached to one terminal location within a club. The first
        /// parameter is sent as TerminalLocationId, with that exact casing, while clubId uses lower
        /// camel case.
        /// </summary>
        public static void GetAdditionalTerminalLocationsList(long terminalLocationId, long clubId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetAdditionalTerminalLocationsList);
            request.AddParameter("TerminalLocationId", terminalLocationId);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the body serialized to JSON. Here the request is created before serialization,
        /// unlike AddEditSignatureForAgreement, which changes nothing because nothing is sent until
        /// ExecuteAsync runs.
        /// </summary>
        public static void AddAdditionalTerminalLocation(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.AddAdditionalTerminalLocation, Method.POST);
            var postData = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", postData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uses the HTTP DELETE verb with the id as a named parameter rather than as part of the
        /// resource path, so the resource string itself stays fixed.
        /// </summary>
        public static void DeleteAdditionalTerminalLocation(long id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.DeleteAdditionalTerminalLocation, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Event Tracking Terminal Locations
        /// <summary>
        /// Reads the terminal locations tracked for one event. clubId is nullable while eventId is
        /// required.
        /// </summary>
        public static void GetEventTrackingTerminalLocation(long? clubId, long eventId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetEventTrackingTerminalLocation);
            request.AddParameter("clubId", clubId);
            request.AddParameter("eventId", eventId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the tracking entry as a JSON body to the
        /// RestConfig.AddEventTrackingTerminalLocationData resource, in the same way as the other
        /// add calls in this file.
        /// </summary>
        public static void AddEventTrackingTerminalLocation(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.AddEventTrackingTerminalLocationData, Method.POST);
            var postData = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", postData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes one tracking entry by its id, sent under the parameter name ID in capitals. Like
        /// the rate and printer calls, it adds no POS version header.
        /// </summary>
        public static void DeleteEventTrackingTerminalLocation(long Id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.DeleteEventTrackingTerminalLocation, Method.DELETE);
            request.AddParameter("ID", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Although this reads tracking data, it uses POST with the filter object serialized as a
        /// JSON body, so any filter fields the object carries go in the body and not in the query
        /// string.
        /// </summary>
        public static void GetEventOrdersTracking(object requestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetEventOrdersTracking, Method.POST);
            var postData = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", postData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Entire Floor Plan Template
        /// <summary>
        /// Issues a DELETE for one template, with the id as a named parameter. How much is removed
        /// is decided by the server resource this call reaches, not by anything on the client side.
        /// </summary>
        public static void DeleteFloorPlanTemplateEntirely(long id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.DeleteFloorPlanTemplateEntirely, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion
        #region Payment Identifiers
        /// <summary>
        /// Fetches the payment identifiers for one club with a GET and returns the async handle, so
        /// the caller can abort the fetch, for example when the view closes before the response
        /// arrives.
        /// </summary>
        public static RestRequestAsyncHandle GetPaymentIdentifiersLst(long clubId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetPaymentIdentifiersList);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            return client.ExecuteAsync(request, callback);
        }
        #endregion
        #region Printers
        /// <summary>
        /// Loads the printers for a club with a GET keyed by clubId. It sends the key and token
        /// headers but not the POS version header.
        /// </summary>
        public static void GetPrinterData(long clubId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetPrinterData);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The same POST resource is used whether the printer in the body is new or existing.
        /// Nothing in this method tells the two cases apart, so the body's contents are all the
        /// server receives to decide.
        /// </summary>
        public static void AddUpdatePrinter(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.AddUpdatePrinter, Method.POST);
            var postData = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", postData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes a printer identified by both Id and clubId, each sent as a named parameter on
        /// the DELETE request.
        /// </summary>
        public static void DeletePrinter(long Id, long clubId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.DeletePrinter, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// No method is passed to RestRequest, so RestSharp's default GET applies. The nullable Id
        /// is sent as the only query value to fetch one printer's data.
        /// </summary>
        public static void EditPrinter(long? Id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.EditPrinter);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region EventSetup

        /// <summary>
        /// Fetches the timeline entries for one event with a GET, sending eventId as the only query
        /// value.
        /// </summary>
        public static void GetEventTimeLine(long eventId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetEventTimeLime);
            request.AddParameter("eventId", eventId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Removes one timeline entry with DELETE. The nullable id is passed to AddParameter as
        /// given.
        /// </summary>
        public static void DeleteEventTimeLine(long? id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.DeleteEventTimeLine, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the timeline entry serialized with Json.NET defaults, so its property names go out
        /// as declared on the body's type unless that type carries attributes that change them.
        /// </summary>
        public static void SaveEventTimeline(object Body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.SaveEventTimeline, Method.POST);
            var postData = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", postData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches the instructions under one timeline entry. Both ids are required and sent as
        /// query values, for example eventId=5&amp;eventTimeLineID=31.
        /// </summary>
        public static void GetEventTimelineInstructionList(long eventId, long eventTimeLineID, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetEventTimelineInstructionListData);
            request.AddParameter("eventId", eventId);
            request.AddParameter("eventTimeLineID", eventTimeLineID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts instruction data as a JSON body to the RestConfig.SaveEventTimelineInstructionData
        /// resource, with the same headers as the other timeline calls.
        /// </summary>
        public static void AddEventTimelineInstructionData(object Body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.SaveEventTimelineInstructionData, Method.POST);
            var postData = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", postData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Queries venue timelines with POST and a JSON filter body. It returns the handle so an
        /// in-flight query can be aborted before a new one is started.
        /// </summary>
        public static RestRequestAsyncHandle GetEventVenueTimelineList(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetEventVenueTimelineListData, Method.POST);
            var postData = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", postData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes one venue timeline entry by its nullable id using DELETE, in the same way as
        /// DeleteEventTimeLine but against the venue resource.
        /// </summary>
        public static void DeleteEventVenueTimeLine(long? id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.DeleteEventVenueTimeLine, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Mirrors SaveEventTimeline against the venue resource: the Body is serialized to JSON and
        /// posted with the key, token and POS version headers.
        /// </summary>
        public static void SaveEventVenueTimeline(object Body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.SaveEventVenueTimeline, Method.POST);
            var postData = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", postData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uploads a tab-separated file of events for one club with PUT. Unlike the other methods,
        /// the user token and POS version header values come from the caller's arguments rather
        /// than from RestConfig, so the caller decides which token the upload is made under.
        /// </summary>
        public static void BulkImportEvents(long clubId, string fileName, String APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            // The club id is joined onto the resource by hand. For example, clubId 42 yields the
            // RestConfig.BulkImportEvents value followed by ?clubId=42, instead of going through
            // AddParameter as in the other calls.
            RestRequest request = new RestRequest(RestConfig.BulkImportEvents+"?clubId="+ clubId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            // The byte array is the whole request body, with text/tab-separated-values as its
            // content type. No JSON Content-Type header is added here, so that type is the only
            // one given for the upload.
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        #endregion EventSetup
    }
}

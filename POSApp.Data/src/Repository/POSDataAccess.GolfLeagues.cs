/*
 * Wraps the golf league, event schedule resource, day end and vendor calls of the back-end REST
 * service as static methods. Each method sends one HTTP request and hands the result to a callback
 * the caller supplies. Every method builds a new RestClient for RestConfig.EndPoint and takes its
 * route from a RestConfig field. It then adds either name-value parameters or a JSON body
 * serialized by Newtonsoft, plus the same API key, user token, POS version and content type
 * headers. The methods keep no state of their own and need no call order; RestConfig, read afresh
 * on each call, is their only shared input.
 */
using System;
using POSApp.Config;
using RestSharp;
using Newtonsoft.Json;

namespace POSApp.Data.Repository
{   
    public partial class POSDataAccess : BasePosDataAccess
    {     
        /// <summary>
        /// Fetches one golf league event's detail. The eventId is added as a GetOrPost parameter,
        /// which RestSharp puts in the query string of a GET request. An id of 42 therefore reaches
        /// the GetGolfLeagueDetailById route as eventId=42. Nothing is returned to the caller, so
        /// the callback must check the status and parse the body itself.
        /// </summary>
        public static void GetGolfLeagueDetailById(long eventId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGolfLeagueDetailById, Method.GET);
            request.AddParameter("eventId",eventId);
            // The header names and values are read from RestConfig at the moment of each call. A
            // user token that is replaced in RestConfig is used by the next request, with no
            // rebuilding needed here.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // Content-Type is set even though this GET sends no body, so the server sees the same
            // four headers on every request built in this class.
            request.AddHeader("Content-Type", "application/json");
            // ExecuteAsync starts the request and returns without waiting for it. The callback is
            // the only place the outcome can be seen, including a failed connection, which
            // RestSharp reports through the response's status and error fields.
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Deletes a golf league event by id with the DELETE verb. The id is a long? and goes to
        /// AddParameter as it stands. Nothing here filters out null, so RestSharp and the server
        /// decide what a null id produces.
        /// </summary>
        public static void DeleteGolfLeagueEvent(long? id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteGolfLeagueEvent, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Get Golf League Events Transaction Details
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="callback"></param>
        public static void GetGolfLeagueEventTransactionsDetails(long eventId, Action<IRestResponse> callback)
        {
            // Requests an event's transaction data. The route field is
            // GetGolfLeagueEventTransactionsData, so the method name and the route name differ,
            // and searching for one will not find the other.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGolfLeagueEventTransactionsData, Method.GET);
            request.AddParameter("eventId", eventId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Get Golf League Schedule information.
        /// </summary>
        /// <param name="eventId"></param>
        /// <param name="callback"></param>
        public static void GetGolfLeagueSchedule(long eventId, Action<IRestResponse> callback)
        {
            // Loads one event's schedule with a GET keyed by eventId. The methods below that
            // change schedules post JSON bodies rather than parameters.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGolfLeagueSchedule, Method.GET);
            request.AddParameter("eventId", eventId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts a schedule update. Body may be any object. JsonConvert.SerializeObject writes its
        /// public properties under their own names unless the type's attributes say otherwise. A
        /// null Body is sent as the JSON text null.
        /// </summary>
        public static void UpdateGolfLeagueSchedule(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateGolfLeagueSchedule, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            // For a RequestBody parameter, RestSharp uses the parameter name as the body's content
            // type, which is why the name here is application/json. The JSON string becomes the
            // whole request body.
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves an activity league schedule. The request has the same shape as
        /// UpdateGolfLeagueSchedule's, so the route is the only thing that tells the server which
        /// operation is meant.
        /// </summary>
        public static void SaveActivityLeagueSchedule(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveActivityLeagueSchedule, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Copies a schedule into an event with a GET that carries two parameters. Both arguments
        /// are long, so the compiler cannot catch a swapped pair. For example,
        /// CloneActivityLeagueSchedule(7, 3) sends scheduleID=7 and eventID=3.
        /// </summary>
        public static void CloneActivityLeagueSchedule(long scheduleID,long eventID, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CloneActivityLeagueSchedule, Method.GET);
            request.AddParameter("scheduleID", scheduleID);
            request.AddParameter("eventID", eventID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes an activity league schedule. Unlike DeleteGolfLeagueEvent, the id here is a
        /// plain long, so callers must have a value before calling.
        /// </summary>
        public static void DeleteActivityLeagueSchedule(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteActivityLeagueSchedule, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #region Course Info Event Schedule
    
        /// <summary>
        /// Fetches the resources attached to one event schedule. RestSharp sends the parameter
        /// under the exact name eventScheduleId, so renaming that string changes what the server
        /// receives.
        /// </summary>
        public static void GetEventScheduleResources(long eventScheduleId ,Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetEventScheduleResources, Method.GET);
            request.AddParameter("eventScheduleId", eventScheduleId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        
        /// <summary>
        /// Saves a general event schedule resource by posting Body as JSON. This method and the two
        /// below build the same request and differ only in route, so picking the method is what
        /// selects the server handler.
        /// </summary>
        public static void SaveEventScheduleResource (object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveEventScheduleResource, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves course hole information for an event schedule resource. The request is built the
        /// same way as the other two save methods and goes to its own route.
        /// </summary>
        public static void SaveCourseHoleInfoEventScheduleResource(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveCourseHoleInfoEventScheduleResource, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves a golf league course schedule resource. Body is serialized before the request goes
        /// out, so changes the caller makes to the object after this call do not reach the server.
        /// </summary>
        public static void SaveGolfLeagueCourseScheduleResource(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveGolfLeagueCourseScheduleResource, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes one event schedule resource by id with the DELETE verb. The caller learns
        /// whether it succeeded only through the callback.
        /// </summary>
        public static void DeleteEventScheduleResource(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteEventScheduleResource, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion
        /// <summary>
        /// Resets a golf league schedule by posting Body as JSON. The route field is spelled
        /// ResetgolfLeagueSchedule with a lowercase g, and that is the spelling to search for in
        /// RestConfig.
        /// </summary>
        public static void ResetGolfLeagueSchedule(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ResetgolfLeagueSchedule, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Although named as a read, this sends a POST with the criteria object as its JSON body.
        /// Any filter values travel in the body, not the URL.
        /// </summary>
        public static void GetGolfLeagueEventInstructions(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGolfLeagueEventInstructions, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Fetches the list of instructions for a golf league event, also as a POST. The criteria
        /// object is serialized into the body in the same way as GetGolfLeagueEventInstructions
        /// does.
        /// </summary>
        public static void GetGolfLeagueEventInstructionList(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGolfLeagueEventInstructionList, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts instruction data to the AddInstructionEventData route. The method name does not
        /// match the route field, so trace the server call through the field.
        /// </summary>
        public static void AddGetGolfLeagueInstructionData(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddInstructionEventData, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts Body to the SendPaymentLink route. Nothing here reads or checks the payload, so
        /// its content and whatever the server does with it depend only on the object passed in.
        /// </summary>
        public static void SendPaymentLink(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SendPaymentLink, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Deletes one golf league instruction by id with the DELETE verb. As with the other
        /// deletes, no body is sent.
        /// </summary>
        public static void DeleteGolfLeagueInstruction(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteGolfLeagueInstruction, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Get rackrate
        /// </summary>
        /// <param name="clubId"></param>
        /// <param name="callback"></param>
        public static void GetRackRateClassRateForLeague(long? clubId, Action<IRestResponse> callback)
        {
            // Gets rack rate class rates for leagues in one club. The clubId is a long? and is
            // passed to AddParameter unchecked, like the id in DeleteGolfLeagueEvent.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetRackRateClassRateForLeague, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Get RackRate Class Rate For GolfOuting
        /// </summary>
        /// <param name="clubId"></param>
        /// <param name="callback"></param>
        public static void GetRackRateClassRateForGolfOuting(long? clubId, Action<IRestResponse> callback)
        {
            // Gets rack rate class rates for golf outings in one club. The request matches
            // GetRackRateClassRateForLeague except for the route.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetRackRateClassRateForGolfOuting, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #region Golfers
        /// <summary>
        /// Fetches the golfers registered to one event, keyed by eventId on a GET.
        /// </summary>
        public static void GetGolfLeagueGolfersDetail(long eventId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGolfLeagueGolfersDetail, Method.GET);
            request.AddParameter("eventId", eventId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        public static void AddEditGolfLeagueGolfersDetail(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The body is serialized before the request object is created. Neither step depends on
            // the other, so their order does not change the request.
            var json = JsonConvert.SerializeObject(requestBody);
            var request = new RestRequest(RestConfig.AddEditGolfLeagueGolfersDetail, Method.POST);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion
        
        #region Perform Day End ExecuteAsync


        /// <summary>
        /// Perform Day End - Validate if day end can be performed on given date.
        /// </summary>
        /// <param name="clubId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="callback"></param>
        public static void ValidateDayEnd(long clubId, string startDate, string endDate, int? TerminalId, Action<IRestResponse> callback)
        {
            // Asks the server whether day end can run for a club over a date range. The dates are
            // strings passed through unchanged, so their format is whatever the caller builds and
            // the server parses. Nothing here checks that startDate comes before endDate.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ValidateDayEnd, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            // The TerminalId argument is sent under the lower-camel name terminalId, and its value
            // may be null.
            request.AddParameter("terminalId", TerminalId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion
        
        #region Vendor

        /// <summary>
        /// Get Vendor Details
        /// </summary>
        /// <param name="id"></param>
        /// <param name="callback"></param>
        public static void GetVendorData(long id, Action<IRestResponse> callback)
        {
            // Fetches one vendor by id. The @ before "Id" marks a verbatim string, but with no
            // escapes inside it the name is the same as "Id".
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetVendorDetails, Method.GET);
            request.AddParameter(@"Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Add Vendor Details
        /// </summary>
        /// <param name="Body"></param>
        /// <param name="callback"></param>
        public static void AddVendor(object Body, Action<IRestResponse> callback)
        {
            // Adds a vendor by posting Body as JSON. Any id in the body is whatever the serialized
            // object holds, since this method does not touch it.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddVendor, Method.POST);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Edit Vendor Details
        /// </summary>
        /// <param name="Body"></param>
        /// <param name="callback"></param>
        public static void EditVendor(object Body, Action<IRestResponse> callback)
        {
            // Edits a vendor. This is the only method in the class that sends PUT; the JSON body
            // is built the same way as AddVendor's.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditVendor, Method.PUT);
            var json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Get Vendor Invoice Details
        /// </summary>
        /// <param name="id"></param>
        /// <param name="callback"></param>
        public static void GetVendorInvoice(long id, Action<IRestResponse> callback)
        {
            // Fetches a vendor's invoice details by vendor id, sending the same Id parameter name
            // as GetVendorData.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetVendorInvoiceDetails, Method.GET);
            request.AddParameter(@"Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Remove Vendor
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="callback"></param>
        public static void DeleteVendor(long? Id, Action<IRestResponse> callback)
        {
            // Removes a vendor. The Id is a long? and is added under the name Id without a null
            // check.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteVendor, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion
    }
}

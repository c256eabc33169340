/*
 * Wraps the server's REST API for notes, customer emails, rate and rule schedules, class types,
 * accounts and extension records as static calls on the partial POSDataAccess class. Every method
 * builds a new RestClient against RestConfig.EndPoint, picks a resource path from RestConfig and
 * an HTTP verb, attaches the API key and user token headers, and hands the request to ExecuteAsync
 * with the caller's callback. Write methods serialize an arbitrary object to JSON with Newtonsoft
 * and send it as the body, while read and delete methods pass ids as named parameters. No method
 * returns data or keeps state; the outcome reaches the caller only through the IRestResponse given
 * to its callback, which runs after the method has returned.
 */
using POSApp.Config;
using RestSharp;
using System;
using System.Data.SQLite;
using System.Diagnostics.Eventing.Reader;
using System.Net;
using System.Windows;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {


        #region Oracle extension for Oracle manager
        /// <summary>
        /// Sends a DELETE to the same resource path that UpdateOracleExtension PUTs to, so the HTTP
        /// verb alone separates removal from update; the record key travels as a parameter named
        /// "Id".
        /// </summary>
        public static void DeleteOracleExtension(long? Id, Action<IRestResponse> callback)
        {
            // A new client is created per call, so a change to RestConfig.EndPoint takes effect on
            // the next request without any reset here.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetOracleExtension, Method.DELETE);
            // Id is nullable; its value is handed to RestSharp as given, and this method does no
            // check of its own before sending.
            request.AddParameter("Id", Id);
            // Header names and values are read from RestConfig when the request is built, so a
            // token refreshed in APIUserTokenValue is used by the next call, while a request
            // already started keeps the value it was built with.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            // The JSON Content-Type header is set even on requests without a body; every method in
            // this class does the same except the bulk import.
            request.AddHeader("Content-Type", "application/json");
            // ExecuteAsync returns at once and the callback receives the response later, so the
            // caller must not expect results right after this call. A failed connection does not
            // throw here; it shows up in the response's ResponseStatus and ErrorException, which
            // the callback has to check along with StatusCode.
            client.ExecuteAsync(request, callback);
        }
        #endregion Oracle extension for Oracle manager


        #region GreatPlains extension for Oracle manager
        /// <summary>
        /// Counterpart of the delete above for the other extension resource: a DELETE on the same
        /// path that UpdateGreatPainsExtension PUTs to, keyed by an "Id" parameter.
        /// </summary>
        public static void DeleteGreatPlainsExtension(long? Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGreatPainsExtension, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion GreatPlains extension for Oracle manager


        #region Accounts updation for Oracle manager
        /// <summary>
        /// Writes account data with PUT rather than the POST used by the note and schedule writers,
        /// sending whatever object the caller passes as the JSON body; the method imposes no shape
        /// on it.
        /// </summary>
        public static void AddUpdateAccounts(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetAccounts, Method.PUT);
            // Newtonsoft serializes with default settings, so property names go out as declared in
            // the caller's type, and a null body becomes the JSON text null rather than an empty
            // body.
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            // For a RequestBody parameter RestSharp treats the first argument as the body's
            // content type rather than a parameter name, so the JSON string is sent as the raw
            // request body.
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion Accounts updation for Oracle manager

        /*to update oracle extension data*/
        #region Oracle extension for Oracle manager

        public static void UpdateOracleExtension(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // Uses PUT on the same path as DeleteOracleExtension; the two calls differ only in
            // verb and in carrying a JSON body instead of an Id parameter.
            var request = new RestRequest(RestConfig.GetOracleExtension, Method.PUT);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion Oracle extension for Oracle manager

        #region GreatPlains extension for Oracle manager

        /// <summary>
        /// Counterpart of UpdateOracleExtension for the other extension resource, sending the
        /// serialized object by PUT to the path that DeleteGreatPlainsExtension deletes from.
        /// </summary>
        public static void UpdateGreatPainsExtension(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetGreatPainsExtension, Method.PUT);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion GreatPlains extension for Oracle manager


        #region CustomerNotes
        /// <summary>
        /// Creates a customer note by POSTing the serialized body; nothing is checked here, so
        /// whether it was stored is only visible from the response handed to the callback.
        /// </summary>
        public static void AddNewCustomerNotes(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddNewCustomerNotes, Method.POST);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }
        /// <summary>
        /// Requests the notes for one customer. For a GET, RestSharp puts a plain parameter in the
        /// query string, so customerId 42 yields a request like path?customerId=42 on the
        /// configured endpoint.
        /// </summary>
        public static void GetCustomerNotesList(long CustomerId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomerNotesList, Method.GET);
            request.AddParameter("customerId", CustomerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion CustomerNotes

        #region EventNotes
        /// <summary>
        /// Same read pattern as GetCustomerNotesList but keyed by eventId; for example, eventId 7
        /// gives ?eventId=7.
        /// </summary>
        public static void GetEventNotesList(long eventId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetEventNotesList, Method.GET);
            request.AddParameter("eventId", eventId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion EventNotes

        #region CustomerNotes
        /// <summary>
        /// Deletes one customer note by id; success or failure must be judged from the response
        /// status in the callback.
        /// </summary>
        public static void DeleteCustomerNotes(long? Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteCustomerNotes, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }

        #endregion CustomerNotes

        #region Event Notes
        /// <summary>
        /// Event-note counterpart of DeleteCustomerNotes, sending the id under the same "Id"
        /// parameter name to its own delete path.
        /// </summary>
        public static void DeleteEventNotes(long? Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteEventNotes, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }

        #endregion Event Notes

        #region Add update Notes

        /// <summary>
        /// Posts the serialized note to the combined add-or-update path; this method sends the same
        /// POST either way, so any choice between adding and updating is left to the server.
        /// </summary>
        public static void AddUpdateCustomerNotes(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddUpdateCustomerNotes, Method.POST);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }

        #region Customer Emails 

        /// <summary>
        /// Adds customer email records by POST with the caller's object as JSON, the same kind of
        /// call as AddNewCustomerNotes but aimed at the email path.
        /// </summary>
        public static void AddNewCustomerEmails(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddNewCustomerEmails, Method.POST);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }


        #endregion Customer Emails  
        #endregion Add update Notes

        #region Event Notes
        /// <summary>
        /// Creates an event note by POST; it works alongside GetEventNotesList and
        /// DeleteEventNotes, which reach event notes by eventId and Id.
        /// </summary>
        public static void AddNewEventNotes(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddNewEventNotes, Method.POST);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }

        /// <summary>
        /// Sends the update with POST, like the schedule updates below, rather than the PUT used
        /// for accounts and extensions; the verb and path together have to match the route the
        /// server accepts.
        /// </summary>
        public static void UpdateNewEventNotes(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateNewEventNotes, Method.POST);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }

        #endregion Event Notes


        #region Update Rackrate Schedule
        /// <summary>
        /// Posts a rack rate schedule; no id parameter is added, so everything the server needs has
        /// to be inside the serialized body.
        /// </summary>
        public static void UpdateNewRackRateSchedule(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateNewRackRateSchedule, Method.POST);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion Update Rackrate Schedule
        #region Update Classrule Schedule
        /// <summary>
        /// Class rule counterpart of UpdateNewRackRateSchedule, posting the serialized schedule to
        /// its own path.
        /// </summary>
        public static void UpdateNewClassRuleSchedule(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateNewClassRuleSchedule, Method.POST);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion Update Classrule Schedule


        #region DeleteRacknClassRateSchedule
        /// <summary>
        /// Takes a non-nullable long, unlike the note and email deletes, so a value is always
        /// present; it is sent under the parameter name "Id".
        /// </summary>
        public static void DeleteRACKRateSchedule(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteRACKRateSchedule, Method.DELETE);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Same as DeleteRACKRateSchedule but aimed at the class rate schedule path.
        /// </summary>
        public static void DeleteClassRateSchedule(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteClassRateSchedule, Method.DELETE);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region GetRacknClassRateSchedule
        /// <summary>
        /// One of only three calls here that add the POS version header (with GetClassRateSchedule
        /// and BulkImportClass); the rackRateId goes in the query string.
        /// </summary>
        public static void GetRackRateSchedule(long rackRateId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetRackRateSchedule, Method.GET);
            request.AddParameter("rackRateId", rackRateId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The argument is named rackRateId but is sent as the classRuleId query parameter, so
        /// callers pass the class rule's id; for example, 15 produces ?classRuleId=15.
        /// </summary>
        public static void GetClassRateSchedule(long rackRateId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetClassRateSchedule, Method.GET);
            request.AddParameter("classRuleId", rackRateId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion


        #region Customer Emails 

        /// <summary>
        /// Reads one customer's email list with customerId in the query string, in the same way as
        /// GetCustomerNotesList.
        /// </summary>
        public static void GetCustomerEmailsList(long CustomerId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomerEmailsList, Method.GET);
            request.AddParameter("customerId", CustomerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes one customer email record by its nullable Id, sent the same way as the note
        /// deletes.
        /// </summary>
        public static void DeleteCustomerEmails(long? Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteCustomerEmails, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// A single POST path for both adding and changing email records; as with
        /// AddUpdateCustomerNotes, the method itself does not tell the two apart.
        /// </summary>
        public static void AddUpdateCustomerEmails(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddUpdateCustomerEmails, Method.POST);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion Customer Emails
        #region ClassType Settings for Course Manager
        /// <summary>
        /// The only call in this class that sends a client key header next to the API key and
        /// token; courseId is nullable and is passed along as given, together with the isGlobal
        /// flag.
        /// </summary>
        public static void GetClassTypeSettings(long? courseId, bool isGlobal, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetClassTypeSettings, Method.GET);
            request.AddParameter("courseId", courseId);
            request.AddParameter("isGlobal", isGlobal);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            // ClientKey is read when the request is built, so whatever value it holds at call time
            // is the one sent.
            request.AddHeader(RestConfig.POSClientKey, ClientKey);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sends the key under the lowercase name "id", unlike the "Id" used by the other deletes;
        /// changing either spelling changes the parameter name the server receives.
        /// </summary>
        public static void DeleteClassTypes(long ID, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteClassTypes, Method.DELETE);
            request.AddParameter("id", ID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the caller's serialized object to the class types save path; SaveClassType below
        /// posts to a separate path, so the two are not interchangeable.
        /// </summary>
        public static void SaveClassTypes(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveClassTypes, Method.POST);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion ClassType Settings for Course Manager

        #region BulkImport Class
        /// <summary>
        /// Uploads a class import file. The identifying values go in the URL because the file bytes
        /// take the body; for example, clubId 3 and courseID 8 give
        /// ?clubId=3&amp;courseId=8&amp;createdBy=..., with createdBy URL-encoded by RestSharp.
        /// </summary>
        public static void BulkImportClass(long clubId, long courseID, string createdBy, byte[] fileStream, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.BulkImportClass, Method.POST);
            // On a POST, plain parameters are not placed in the query string, so the explicit
            // query form keeps these values in the URL and out of the body.
            request.AddQueryParameter("clubId", clubId.ToString());
            request.AddQueryParameter("courseId", courseID.ToString());
            request.AddQueryParameter("createdBy", createdBy);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // The raw bytes become the body, and the parameter name serves as their content type;
            // no JSON Content-Type header is added in this method, so this tab-separated type is
            // what describes the upload.
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }
        #endregion


        #region GetSubDepartment
        /// <summary>
        /// Reads sub-department data for one club, passing clubId in the query string.
        /// </summary>
        public static void GetSubDepartment(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetSubDepartmentData, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region ClassRuleCreation
        /// <summary>
        /// Fetches the details of one class type; classTypeId is nullable and is forwarded without
        /// any check.
        /// </summary>
        public static void GetClassTypeDetails(long? classTypeId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetClassTypeDetails, Method.GET);
            request.AddParameter("classTypeId", classTypeId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Reads class types for a class rule; both values go into the query, for example
        /// ?courseId=5&amp;classRuleId=9.
        /// </summary>
        public static void GetClassTypeForClassRule(long courseId, long classRuleId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetClassTypeForClassRule, Method.GET);
            request.AddParameter("courseId", courseId);
            request.AddParameter("classRuleId", classRuleId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion


        #region ClassType settings save in Course Manager Settings
        /// <summary>
        /// Posts the caller's class type settings object as JSON to RestConfig.SaveClassType, a
        /// different path from the one used by SaveClassTypes above.
        /// </summary>
        public static void SaveClassType(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveClassType, Method.POST);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts class colour data to its own path with the same JSON body handling and headers as
        /// SaveClassType.
        /// </summary>
        public static void SaveClassColor(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveClassColor, Method.POST);
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

    }
}

/*
 * Each method sends one HTTP request to the server at RestConfig.EndPoint and passes the raw
 * IRestResponse to a callback supplied by the caller. The calls cover modifier categories and
 * modifiers, bulk tab-separated imports, fee types, class and rack rate imports, customer merge
 * and a few status endpoints. Each method builds a fresh RestClient and RestRequest and attaches
 * the API key, user token and POS version headers. It then adds query parameters, a JSON body or a
 * raw byte body, and starts ExecuteAsync. The methods keep no state of their own beyond the static
 * RestConfig values read at call time, and they return before the response arrives.
 */
using POSApp.Config;
using RestSharp;
using System;
using Newtonsoft.Json;

namespace POSApp.Data.Repository
{
/// <summary>
/// giving POSAppApi server database access
/// </summary>
public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// Insert modifier category
        /// </summary>
        /// <param name="body"></param>
        /// <param name="callback"></param>
        public static void AddModifierCategory(Object body, Action<IRestResponse> callback)
        {
            // A new client is built on every call from the current RestConfig.EndPoint, so no
            // client object is shared between calls. A changed endpoint value is used from the
            // next request on.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddModifierCategory, Method.POST);
            // The body is serialized with JsonConvert and no explicit settings, so the public
            // properties of whatever object is passed become the JSON fields sent to the server;
            // nothing here checks the object's shape.
            string jsonToSend = JsonConvert.SerializeObject(body);
            // With ParameterType.RequestBody, RestSharp uses the parameter name as the body's
            // content type. The first argument is therefore the MIME type, not a field name, and
            // the JSON string is sent as the raw request body.
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);

            // These headers are read from RestConfig at this moment, so a token or version value
            // changed in RestConfig is picked up by the next call made after the change.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // ExecuteAsync returns at once and the callback later receives the IRestResponse.
            // Transport failures also arrive there as a response carrying an error status, not as
            // an exception thrown from this method, so callers must inspect the response.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Get modifier caregory list
        /// </summary>
        /// <param name="clubId">Current clubId</param>
        /// <param name="callback"></param>
        public static void GetModifierCategories(long? clubId, long? courseFoodItemId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetModifierCategory, Method.GET);
            // For a GET request, RestSharp puts these parameters in the query string. For example,
            // clubId 7 and courseFoodItemId 15 give ?clubID=7&courseFoodItemId=15 after the
            // resource path.
            request.AddParameter("clubID", clubId);
            // courseFoodItemId is nullable here, while GetModifiers takes it as a plain long.
            request.AddParameter("courseFoodItemId", courseFoodItemId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Get common modifier caregory list
        /// </summary>
        /// <param name="clubId">Current clubId</param>
        /// <param name="callback"></param>
        public static void GetComonModifierCategories(long? clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // This is the same header set as GetModifierCategories, but only the club filter is
            // sent; there is no course food item argument.
            var request = new RestRequest(RestConfig.GetCommonModifierCategory, Method.GET);
            request.AddParameter("clubID", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Delete modifier category
        /// </summary>
        /// <param name="optionCategoryId"></param>
        /// <param name="callback"></param>
        public static void DeleteCategory(long optionCategoryId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.RemoveModifierCategory, Method.DELETE);
            // The category id is the only parameter of this DELETE request, sent under the key
            // optionCategoryId. Whether the removal succeeded is known only from the response
            // handed to the callback.
            request.AddParameter("optionCategoryId", optionCategoryId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Update modifier category
        /// </summary>
        /// <param name="body"></param>
        /// <param name="callback"></param>
        public static void UpdateCategory(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The update is a POST carrying the whole serialized object, the same shape of request
            // as AddModifierCategory. Only the resource path from RestConfig separates the two
            // operations.
            var request = new RestRequest(RestConfig.UpdateModifierCategory, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Save common inventory modifier
        /// </summary>
        /// <param name="body"></param>
        /// <param name="callback"></param>
        public static void SaveCommonInventoryModifier(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // Saving a common inventory modifier sends the full object as JSON, the same pattern
            // as AddModifierCategory but against a different RestConfig resource.
            var request = new RestRequest(RestConfig.SaveCommonInventoryModifier, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Delete common inventory modifier
        /// </summary>
        /// <param name="body"></param>
        /// <param name="callback"></param>
        public static void DeleteCommonInventoryModifier(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // This delete is a POST with a JSON body, unlike DeleteCategory and DeleteModifier,
            // which send a single id on a DELETE request. Callers pass the object the server
            // expects here, not a bare id.
            var request = new RestRequest(RestConfig.DeleteCommonInventoryModifier, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Insert modifier  
        /// </summary>
        /// <param name="body"></param>
        /// <param name="callback"></param>
        public static void AddModifier(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // Inserting a modifier follows the same body-plus-headers pattern as the category
            // insert, using the RestConfig.AddModifier resource.
            var request = new RestRequest(RestConfig.AddModifier, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
       
    
        /// <summary>
        /// Get modifier
        /// </summary>
        /// <param name="clubId">Current clubId</param>
        /// <param name="callback"></param>
        public static void GetModifiers(long? clubId,long courseFoodItemId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetModifiers, Method.GET);
            request.AddParameter("clubID", clubId);
            // courseFoodItemId is a non-nullable long in this method, so a value is sent on every
            // call. Callers that lack one must still pass a number.
            request.AddParameter("courseFoodItemId", courseFoodItemId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Get common modifier
        /// </summary>
        /// <param name="clubId">Current clubId</param>
        /// <param name="callback"></param>
        public static void GetCommonModifiers(long? clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCommonModifiers, Method.GET);
            // Only the club id scopes this query, matching GetComonModifierCategories on the
            // category side.
            request.AddParameter("clubID", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Delete modifier
        /// </summary>
        /// <param name="menuOptionId"></param>
        /// <param name="callback"></param>
        public static void DeleteModifier(long menuOptionId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteModifier, Method.DELETE);
            // The modifier to remove is named by the key menuOptionId. The key string, not the C#
            // argument name, is what the request carries.
            request.AddParameter("menuOptionId", menuOptionId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uploads a tab-separated file of inventory modifier categories for one club. fileStream
        /// holds the whole file content already in memory, and its bytes form the request body
        /// unchanged.
        /// </summary>
        public static void BulkImportInventoryModifierCategory(long clubId, string fileName, byte[] fileStream, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The club id is appended to the resource path by string concatenation. For example,
            // clubId 12 gives the BulkImportInventoryModifier path followed by ?clubId=12, so the
            // configured resource must not already contain a query string.
            var request = new RestRequest(RestConfig.BulkImportInventoryModifier+"?clubId="+ clubId.ToString(), Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // A byte array body is sent as-is with the tab-separated content type taken from the
            // parameter name. No JSON Content-Type header is added in these import methods.
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This upload follows the same pattern as BulkImportInventoryModifierCategory, with the
        /// club id concatenated into the path and the file bytes as the PUT body. It targets the
        /// common modifier category import resource.
        /// </summary>
        public static void BulkImportCommonModifierCategory(long clubId, string fileName, byte[] fileStream, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.BulkImportCommonModifierCategory + "?clubId=" + clubId.ToString(), Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This is the same upload pattern, sent to the resource that imports common modifier
        /// categories together with inventory.
        /// </summary>
        public static void BulkImportCommonModifierCategoryWithInventory(long clubId, string fileName, byte[] fileStream, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.BulkImportCommonModifierCategoryWithInventory + "?clubId=" + clubId.ToString(), Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This is the same upload pattern, sent to the resource that imports inventory together
        /// with its modifier categories.
        /// </summary>
        public static void BulkImportInventoryWithModifierCategory(long clubId, string fileName, byte[] fileStream, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.BulkImportInventoryWithModifierCategory + "?clubId=" + clubId.ToString(), Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This is the same upload pattern, sent to the resource that imports modifier categories
        /// keyed by category name.
        /// </summary>
        public static void BulkImportModifierCategoryWithCategoryName(long clubId, string fileName, byte[] fileStream, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.BulkImportModifierCategoryWithCategoryName + "?clubId=" + clubId.ToString(), Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Get League roster export
        /// </summary>
        /// <param name="courseId"></param>
        /// <param name="EventId"></param>
        /// <param name="callback"></param>
        public static void GetLeagueRosterExport(long courseId, long EventId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetLeagueRosterExport, Method.GET);
            // The query keys are spelled EventId and CourseID, so renaming the C# arguments does
            // not change what is sent. For example, courseId 5 and EventId 80 give
            // ?EventId=80&CourseID=5.
            request.AddParameter("EventId", EventId);
            request.AddParameter("CourseID", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Requests fee types for a club and event, with page size, page number and a deleted flag
        /// passed through as query parameters. The callback receives the raw response to parse.
        /// </summary>
        public static void GetFeeTypeList(long? clubId, long eventid, int? pagesize, int? page, bool IsDeleted, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetFeeTypeList, Method.GET);
            request.AddParameter("clubID", clubId);
            request.AddParameter("eventid", eventid);
            request.AddParameter("pagesize", pagesize);
            request.AddParameter("page", page);
            // IsDeleted is a non-nullable bool, so it is sent on every call as True or False.
            request.AddParameter("IsDeleted", IsDeleted);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Bulk import class rate schedule
        /// </summary>
        public static void ClassRatesImport(long courseId, string fileName, bool isGuestRate, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // Both values are concatenated into the path. courseId 42 with isGuestRate true gives
            // ?courseId=42&isGuestRate=True, because bool.ToString yields capitalized True or
            // False.
            var request = new RestRequest(RestConfig.ClassRatesImport + "?courseId=" + courseId.ToString() + "&isGuestRate=" + isGuestRate.ToString(), Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            // The user token and POS version come from the arguments instead of RestConfig, so
            // this upload carries whatever credentials the caller passes. The API key still comes
            // from RestConfig.
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Import class rate schedule
        /// </summary>
        /// <param name="clubId"></param>
        /// <param name="courseId"></param>
        /// <param name="fileStream"></param>
        /// <param name="isGuestRate"></param>
        /// <param name="callback"></param>
        public static void BulkImportClassRateSchedule(long clubId, long courseId, byte[] fileStream, bool isGuestRate, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.BulkImportClassRateSchedule, Method.PUT);
            // The query values are added with AddQueryParameter instead of being concatenated into
            // the path. This keeps them in the query string on a PUT that has a raw body and lets
            // RestSharp encode them. For example, clubId 3, courseId 42 and false give
            // ?clubId=3&courseId=42&isGuestRate=False.
            request.AddQueryParameter("clubId", clubId.ToString());
            request.AddQueryParameter("courseId", courseId.ToString());
            request.AddQueryParameter("isGuestRate", isGuestRate.ToString());
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Queries a status for one club, sending the id under the key ClubId in the query string.
        /// The same three identifying headers are attached, in a different order, and no
        /// Content-Type header is set.
        /// </summary>
        public static void GetAuthorizationStatus(long? ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetAuthorizationStatus, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        public static void GetQBOnlineImportDetails(long? clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The resource path is a literal here rather than a RestConfig value. RestSharp joins
            // it to RestConfig.EndPoint like the configured paths.
            var request = new RestRequest("QBOImport/Import", Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        public static void DisconnectQBOnline(long? clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // This is a GET with only the club id, and its outcome is reported solely through the
            // response given to the callback.
            var request = new RestRequest("QBOImport/DisconnectFromQBO", Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sends the merge request object as a JSON body. Its shape is whatever the server expects
        /// and is not checked here.
        /// </summary>
        public static void MergeCustomers(Object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MergeCustomers, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        public static void RackRateActivityImport(long courseId, long AdminUserId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // courseId 42 and AdminUserId 9 give ?courseId=42&AdminUserId=9 appended to the
            // RACKRateActivityBulkImport path. Like ClassRatesImport, the token and version
            // headers use the argument values.
            var request = new RestRequest(RestConfig.RACKRateActivityBulkImport + "?courseId=" + courseId.ToString() + "&AdminUserId=" + AdminUserId.ToString(), Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }
        public static void ClassRatesActivityImport(long courseId, long AdminUserId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // This builds the same query shape as RackRateActivityImport, sent to the class rate
            // activity import resource with the file bytes as the PUT body.
            var request = new RestRequest(RestConfig.BulkImportClassRateActivity + "?courseId=" + courseId.ToString() + "&AdminUserId=" + AdminUserId.ToString(), Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Quick Generate
        /// </summary>
        /// <param name="callback"></param>
        public static void SaveQuickGenerate(Object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The quick-generate request object is serialized and posted as JSON to the
            // SaveQuickGenerates resource.
            var request = new RestRequest(RestConfig.SaveQuickGenerates, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }      

        /// <summary>
        ///Delete FeeType.
        /// </summary>
        public static void DeleteFeeType(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteFeeType, Method.DELETE);
            // The fee type id is sent under the key Id on a DELETE request. This request attaches
            // only the API key, user token and Content-Type headers.
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
    }
}

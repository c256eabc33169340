/*
 * Static helpers that each build one RestSharp request against RestConfig.EndPoint, add the API
 * key and user token headers, and start it with ExecuteAsync. Every method except
 * AddEditMultipleInventoryPricingScheduleData also sends the POS version header. No state is
 * shared between calls beyond the static RestConfig values, and each call creates a new
 * RestClient. Callers receive results only through the IRestResponse callback, and only
 * SearchCustomerV3 returns a handle to the running request. Request bodies are built by
 * serializing a dynamic object with Newtonsoft.Json, and query values come from AddParameter or
 * from strings joined onto the URL.
 */
using POSApp.Config;
using POSApp.Data.DataModels;
using RestSharp;
using RestSharp.Extensions;
using System;
using System.Net;


namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {

        #region  add edit multiple inventory pricing schdule data.
        /// <summary>
        /// Posts the serialized body as the JSON request body, and unlike the other calls here it
        /// sends no POS version header.
        /// </summary>
        public static void AddEditMultipleInventoryPricingScheduleData(dynamic body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddEditMultipleInventoryPricingSchedule, Method.POST);
            // The dynamic body is serialized by its runtime type, so an anonymous object { Id = 5
            // } becomes {"Id":5}.
            string jsonToSend = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion
        #region Get Products
        /// <summary>
        /// For a GET request, RestSharp places these AddParameter values on the query string, as in
        /// ?clubId=2&amp;itemId=7.
        /// </summary>
        public static void GetProduct(long clubId, long itemId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetProduct, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("itemId", itemId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion
        /// <summary>
        /// Returns the RestRequestAsyncHandle from ExecuteAsync, which the caller can use to abort
        /// a search that is still running.
        /// </summary>
        public static RestRequestAsyncHandle SearchCustomerV3(string searchText, string courseId, long page, long pageSize, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SearchCustomerV3, Method.GET);
            request.AddParameter("searchText", searchText);
            request.AddParameter("courseId", courseId);
            request.AddParameter("page", page);
            // The query key is the lower-case "pagesize", while the other keys match their
            // parameter names.
            request.AddParameter("pagesize", pageSize);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            return client.ExecuteAsync(request, callback);
        }

        #region  delete multiple inventory pricing schedule

        /// <summary>
        /// Sends the id under the key "Id" as a request parameter rather than in a JSON body, even
        /// though the Content-Type header says JSON.
        /// </summary>
        public static void DeleteMultipleInventoryPricingScheduleData(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteMultipleInventoryPricingSchedule, Method.DELETE);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region edit customer class type  billing schedule item
        /// <summary>
        /// Uses PUT with the serialized body, built the same way as the pricing schedule POST
        /// above.
        /// </summary>
        public static void EditCustomerClassTypeBillingScheduleItem(dynamic body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditCustomerClassTypeBillingScheduleItem, Method.PUT);
            string jsonToSend = Newtonsoft.Json.JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Get Room Types
        /// <summary>
        /// Fetches room types for a single club, and the response content is handed to the callback
        /// unparsed.
        /// </summary>
        public static void GetRoomTypes(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetRoomTypes, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Upload Room Type Image
        public static void UploadRoomTypeImage(long? ClubId, long? RoomTypeId, object fileData, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The query string is built by hand, so a null ClubId or RoomTypeId becomes an empty
            // value, as in "?ClubId=&RoomId=3". The room type id is sent under the key RoomId.
            var request = new RestRequest(RestConfig.AddRoomTypeImage + "?ClubId=" + ClubId + "&RoomId=" + RoomTypeId, Method.POST);
            // The file data is sent as the raw request body with content type image/jpeg, so no
            // separate Content-Type header is added.
            request.AddParameter("image/jpeg", fileData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Update Room Type Description
        public static void UpdateRoomTypeDesc(long? ClubId, long? RoomTypeId, string Desc, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // GetValueOrDefault turns null ids into 0, and the description is percent-escaped with
            // null treated as empty. For example, ClubId null, RoomTypeId 4 and Desc "Big room"
            // give "?clubId=0&roomTypeId=4&description=Big%20room".
            var path = "?clubId=" + ClubId.GetValueOrDefault() + "&roomTypeId=" + RoomTypeId.GetValueOrDefault() + "&description=" + Uri.EscapeDataString(Desc ?? "");
            // The POST carries all of its data in the query string and has no body.
            var request = new RestRequest(RestConfig.updateRoomTypeDescription + path, Method.POST);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }
        #endregion

        private static readonly int _maxRetries = 3;
        /// <summary>
        /// Pairs an HTTP status code with the response content as a string.
        /// </summary>
        public class HttpResponse
        {
            public HttpStatusCode StatusCode { get; set; }
            public string Content { get; set; }
        }
    }
}

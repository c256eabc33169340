/*
 * Builds and sends HTTP requests to the POS REST service for punch card types, their rates and
 * rate usage strategies, punch cards with their usage history and bulk import, plus event golfer
 * deletion and inventory item cloning. Every method creates its own RestClient, adds the method's
 * parameters and the shared API key, POS version and user token headers, and starts the call with
 * ExecuteAsync or a helper. No state is kept between calls, and no method waits for the response.
 * Results, including network failures and error status codes, reach callers only through the
 * supplied callback. Search methods also return the RestSharp handle so a caller can abort a
 * search that is still running.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Threading;
using System.Windows;
using POSApp.Config;
using RestSharp;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess:BasePosDataAccess 
    {

        /// <summary>
        /// Asks the server to delete an event golfer identified by course id and record id; neither
        /// id is checked here, so zero or negative values go to the server unchanged.
        /// </summary>
        public static void DeleteEventGolfer(long courseId, long Id, Action<IRestResponse> callback)
        {
            // A new client is built on every call, so a change to RestConfig.EndPoint applies to
            // the next request without further setup.
            RestClient client = new RestClient(RestConfig.EndPoint);

            RestRequest request = new RestRequest(RestConfig.DeleteEventGolfer, Method.DELETE);
            // Both ids are added as plain parameters, with no request body, and RestSharp decides
            // where in the request they are placed.
            request.AddParameter("CourseID", courseId);
            request.AddParameter("Id", Id);
            // The three authentication and version headers are read from RestConfig when the
            // request is built, so a token stored there after login is picked up by later calls.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            // The returned handle is discarded, so this delete cannot be aborted; the callback is
            // the only way to learn whether it succeeded.
            client.ExecuteAsync(request, callback);
        }

        #region PunchCardType
           
        /// <summary>
        /// Requests one page of punch card types for a club, filtered by search text and deleted
        /// state, and returns the RestSharp handle so a caller can abort a search that a newer one
        /// replaces.
        /// </summary>
        public static RestRequestAsyncHandle SearchPunchCardTypesTask(string searchTextBoxVar, long clubId, int currentPage, int pageSize, bool isDeleted, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetPunchCardsTyoedata, Method.GET);
            request.AddParameter("clubId", clubId);
            // The search text is sent exactly as given, with no trimming, so a blank or null value
            // is left for the server to interpret.
            request.AddParameter("searchText", searchTextBoxVar);
            request.AddParameter("isDeleted", isDeleted);
            // currentPage is passed through as pageIndex without any offset, so the caller must
            // use the same page numbering the server expects.
            request.AddParameter("pageIndex", currentPage);
            request.AddParameter("pageSize", pageSize); 
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var cancellationTokenSource = new CancellationTokenSource();
            // ExecuteAsync starts the request and returns at once; the handle's Abort stops the
            // call in flight, and the callback still receives the resulting response.
            return client.ExecuteAsync(request, callback); 
        }

        /// <summary>
        /// Creates a punch card type from any object the caller supplies; its public properties
        /// become the JSON fields.
        /// </summary>
        public static  void AddPunchCardType(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.SavePunchCardType, Method.POST);
            // Newtonsoft serializes a null body as the literal null, so a missing body still
            // produces a request rather than an exception here.
            string jsonToSend = JsonConvert.SerializeObject(body);
            // With ParameterType.RequestBody, RestSharp uses the parameter name as the body's
            // content type and the value as the raw body text.
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Edits an existing punch card type with a POST to a separate edit endpoint; the record to
        /// change must be identified inside the serialized body.
        /// </summary>
        public static void UpdatePunchCardType(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.EditPunchCardType, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Deletes a punch card type by id with an HTTP DELETE. No Content-Type header is set
        /// because the request has no body.
        /// </summary>
        public static void DeletePunchCardType(long Id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);

            RestRequest request = new RestRequest(RestConfig.DeletePunchCardType, Method.DELETE);            
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Restores an archived punch card type with a GET. Unlike its neighbours, this method
        /// builds no RestClient of its own and hands the request to Utility.RequestAPI, which
        /// chooses the endpoint and sends the request.
        /// </summary>
        public static void UnarchivePunchCardType(long Id, Action<IRestResponse> callback)
        {
            RestRequest request = new RestRequest(RestConfig.UnarchivePunchCardType, Method.GET);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            Utility.RequestAPI(request, callback);
        }
        /// <summary>
        /// Fetches the punch card types belonging to one club, without paging or search text.
        /// </summary>
        public static void GetClubPunchCardTypeData(long clubId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);

            RestRequest request = new RestRequest(RestConfig.GetClubPunchCardsList, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region PunchCardTypeRate

        /// <summary>
        /// Fetches rates for a club, optionally narrowed to one punch card type when punchCardTypId
        /// has a value.
        /// </summary>
        public static void GetPunchCardTypeRate(long clubId, long? punchCardTypId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);

            RestRequest request = new RestRequest(RestConfig.GetPunchCardTypeRate, Method.GET);
            request.AddParameter("clubId", clubId);
            // The parameter name keeps the spelling punchCardTypId, so it must stay exactly as
            // written for the server to match it.
            request.AddParameter("punchCardTypId", punchCardTypId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Creates a punch card type rate from the caller's object, sent as a JSON body.
        /// </summary>
        public static void AddPunchCardTypeRate(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.SavePunchCardTypeRate, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Updates a punch card type rate with a POST to the edit endpoint; which rate is changed
        /// depends on the ids inside the body.
        /// </summary>
        public static void UpdatePunchCardTypeRate(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.EditPunchCardTypeRate, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region PunchCardTypeRateUsageStrategy

        /// <summary>
        /// Lists rate usage strategies for a club, optionally narrowed to one punch card type and
        /// one strategy id; either filter may be left null.
        /// </summary>
        public static void GetPunchCardTypeUsageStrategyRateList(long clubId, long? punchCardTypId, long? PunchCardTypeRateUsageStrategyId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);

            RestRequest request = new RestRequest(RestConfig.GetPunchCardTypeUsageStrategyRateList, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("punchCardTypId", punchCardTypId);
            // This query parameter name starts with a capital letter while the others do not, so
            // renaming it would change what the server receives.
            request.AddParameter("PunchCardTypeRateUsageStrategyId", PunchCardTypeRateUsageStrategyId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Lists the rate usage strategies for a club, optionally narrowed to one punch card type.
        /// </summary>
        public static void GetPunchCardTypeRateUsageStrategy(long clubId, long? punchCardTypId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);

            RestRequest request = new RestRequest(RestConfig.GetPunchCardTypeRateUsageStrategyList, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("punchCardTypId", punchCardTypId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Creates a rate usage strategy from the caller's object, serialized to JSON.
        /// </summary>
        public static void AddPunchCardTypeRateUsageStrategy(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.AddPunchCardTypeRateUsageStrategy, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Updates a rate usage strategy with a POST to its edit endpoint, using the same body
        /// format as the add call.
        /// </summary>
        public static void UpdatePunchCardTypeRateUsageStrategy(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.EditPunchCardTypeRateUsageStrategy, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes a rate usage strategy by id; the outcome reaches the caller only through the
        /// callback.
        /// </summary>
        public static void DeletePunchCardTypeRateUsageStrategy(long Id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);

            RestRequest request = new RestRequest(RestConfig.DeletePunchCardTypeRateUsageStrategy, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region PunchCardTypeRate
        /// <summary>
        /// Searches the rate usage strategies attached to one punch card of a club and returns the
        /// handle so the caller can abort the search.
        /// </summary>
        public static RestRequestAsyncHandle SearchPunchCardRateUsageStrategy(long clubId, long? punchCardId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetPunchCardRateUsageStrategydata, Method.GET);
            
            
            request.AddParameter("clubId", clubId);
            // The punch card is identified as punchCardId here, while the type-level calls above
            // use punchCardTypId.
            request.AddParameter("punchCardId", punchCardId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var cancellationTokenSource = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes a punch card type rate by id with an HTTP DELETE and no body.
        /// </summary>
        public static void DeletePunchCardTypeRate(long Id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);

            RestRequest request = new RestRequest(RestConfig.DeletePunchCardTypeRate, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }


         /// <summary>
         /// Searches the rates attached to one punch card of a club, with an optional card filter,
         /// and returns an abortable handle.
         /// </summary>
         public static RestRequestAsyncHandle SearchPunchCardRates(long clubId, long? punchCardId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetPunchCardRatesdata, Method.GET);


            request.AddParameter("clubId", clubId);
            request.AddParameter("punchCardId", punchCardId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var cancellationTokenSource = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }
        #endregion

        #region PunchCard
        /// <summary>
        /// Requests one page of punch cards for a club, filtered by search text, deleted state and
        /// expiry, and returns the handle so a newer search can abort an older one.
        /// </summary>
        public static RestRequestAsyncHandle SearchPunchCardsTask(string searchTextBoxVar, long clubId, int pageIndex, int pageSize, bool isDeleted, string isExpired, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint); 
            var request = new RestRequest(RestConfig.GetPunchCardsdata, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("searchText", searchTextBoxVar);
            request.AddParameter("isDeleted", isDeleted);
            request.AddParameter("pageIndex", pageIndex);
            request.AddParameter("pageSize", pageSize);
            // The expiry filter is a string, not a bool, so it is passed as given and its accepted
            // values are whatever the server understands.
            request.AddParameter("IsExpired", isExpired);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            var cancellationTokenSource = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        //SearchPunchCardsExportTask
        public static void SearchPunchCardsExportTask(string searchTextBoxVar, bool? isDeleted, long clubId, string isExpired, Action<IRestResponse> callback)
        {
            // Requests the unpaged punch card data used for export, with the same search, deleted
            // and expiry filters as the paged search.
            var client = new RestClient(RestConfig.EndPoint);

            RestRequest request = new RestRequest(RestConfig.GetPunchCardsExportdata, Method.GET);
            // Unlike the paged search, every parameter here is forced into the query string
            // explicitly, and no page index or size is sent.
            request.AddParameter("searchText", searchTextBoxVar, ParameterType.QueryString);
            request.AddParameter("clubId", clubId, ParameterType.QueryString);
            // isDeleted is nullable here, so the caller may leave deleted state unset in this
            // request.
            request.AddParameter("isDeleted", isDeleted, ParameterType.QueryString);
            request.AddParameter("IsExpired", isExpired, ParameterType.QueryString);

            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches usage history for one punch card, with optional search term, paging and date
        /// range, all sent in the query string.
        /// </summary>
        public static void GetPunchCardUsage(long punchCardID,
           string SearchTerm, int? page, int? pageSize, DateTime? startDate, DateTime? endDate, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);

            RestRequest request = new RestRequest(RestConfig.GetPunchCardUsageList, Method.GET);
            request.AddParameter("punchCardID", punchCardID, ParameterType.QueryString);
            request.AddParameter("SearchTerm", SearchTerm, ParameterType.QueryString);
            // Page, page size and both dates are nullable, so a caller can request usage with no
            // paging or dates set.
            request.AddParameter("page", page, ParameterType.QueryString);
            request.AddParameter("pageSize", pageSize, ParameterType.QueryString);
            request.AddParameter("startDate", startDate, ParameterType.QueryString);
            request.AddParameter("endDate", endDate, ParameterType.QueryString);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches usage history for one rate of one punch card, with an optional strategy id and
        /// the same optional search, paging and date filters as GetPunchCardUsage.
        /// </summary>
        public static void GetPunchCardRateUsage(long punchCardID,long rateId, long? PunchCardRateUsageStrategyId, string SearchTerm, int? page, int? pageSize, DateTime? startDate, DateTime? endDate, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);

            RestRequest request = new RestRequest(RestConfig.GetPunchCardRateUsageList, Method.GET);
            request.AddParameter("punchCardID", punchCardID, ParameterType.QueryString);
            // rateId is required while the strategy id may be null, so a specific rate must always
            // be named.
            request.AddParameter("rateId", rateId, ParameterType.QueryString);
            request.AddParameter("PunchCardRateUsageStrategyId", PunchCardRateUsageStrategyId, ParameterType.QueryString);
            request.AddParameter("SearchTerm", SearchTerm, ParameterType.QueryString);
            request.AddParameter("page", page, ParameterType.QueryString);
            request.AddParameter("pageSize", pageSize, ParameterType.QueryString);
            request.AddParameter("startDate", startDate, ParameterType.QueryString);
            request.AddParameter("endDate", endDate, ParameterType.QueryString);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
       
        /// <summary>
        /// Deletes a punch card by id with an HTTP DELETE.
        /// </summary>
        public static void DeletePunchCard(long Id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);

            RestRequest request = new RestRequest(RestConfig.DeletePunchCard, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Restores an archived punch card with a GET through its own RestClient, unlike
        /// UnarchivePunchCardType, which sends its request through Utility.RequestAPI.
        /// </summary>
        public static void UnArchivePunchCard(long id,Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);

            RestRequest request = new RestRequest(RestConfig.UnArchivedPunchcard, Method.GET);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uploads a file of punch cards for one club as a raw tab-separated body with an HTTP PUT.
        /// </summary>
        public static void BulkImportPunchcard(long clubId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The club id is appended to the resource path as a query string by hand; because it
            // is a long, it turns into digits only and needs no escaping.
            RestRequest request = new RestRequest(RestConfig.BulkImportPunchcard + "?clubId=" + clubId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            // The token and version headers come from the method's arguments rather than
            // RestConfig, so the caller decides which values this upload sends.
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            // The file bytes are sent unchanged as the body, with the parameter name giving the
            // content type; fileName is not used in the request.
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }
        #endregion

        /// <summary>
        /// GetOnlineMeetingLink - GetOnlineMeetingLink
        /// </summary>
        ///<param name="callback">Action<IRestResponse></param>
        public static void GetOnlineMeetingLink(object Body, Action<IRestResponse> callback)
        {
            // This request goes to a fixed base address rather than RestConfig.EndPoint, and none
            // of the RestConfig headers are added to it.
            var client = new RestClient("https://meetings.example/");
            RestRequest request = new RestRequest(RestConfig.GetOnlineMeetingLink, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader("Authorization", "YOUR_MEETING_API_KEY");
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// CloneInventoryItem - CloneInventoryItem
        /// </summary>
        /// <param name="obj">request body</param>
        ///<param name="callback">Action<IRestResponse></param>
        public static void CloneInventoryItem(object obj, Action<IRestResponse> callback)
        {
            // Sends the caller's object as JSON to the clone endpoint, with the same headers as
            // the other POST calls; the cloned item's details come back only in the callback
            // response.
            var client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.CloneInventoryItem, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(obj);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
    }
}

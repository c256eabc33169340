/*
 * Wraps the POS server's HTTP API as static methods. Most of them build one RestSharp request
 * against RestConfig.EndPoint, add query or JSON-body parameters and the key and token headers
 * from RestConfig, and return the server's response without reading it. The Synergy calls, except
 * GetSynergyChartAccounts, can be awaited and return the IRestResponse. The tee-sheet, booking and
 * customer calls return at once and pass the response to a callback supplied by the caller.
 * GetGeneric uses WebClient and builds its own HttpResponse, and DeleteTeeBookingAPI passes its
 * request to Utility.RequestAPI. No state is kept between calls apart from the RestConfig values
 * and ClientKey.
 */
namespace POSApp.Data.Repository
{
    using System;
    using Models;
    using Common;
    using DataModels;
    using System.Net;
    using System.Security.Cryptography;
    using System.Media;
    using System.Threading.Tasks;
    using RestSharp;
    using POSApp.Config;
    using Newtonsoft.Json;
    using POSApp.Data.DataModels;

    /// <summary>
    /// Class for managing access to the data for outlet.
    /// </summary>
    public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="POSDataAccess"/> class.
        /// </summary>
        public POSDataAccess()
        {
        }

        /// <summary>
        /// Sends clubId, companyCode and userId as GET parameters, which RestSharp puts in the
        /// query string, and awaits the reply so the caller gets the IRestResponse directly. Like
        /// the other Synergy calls, it sends ClientKey and no POS version header.
        /// </summary>
        public static async System.Threading.Tasks.Task<IRestResponse> SyncSynergyChartAccounts(string userId, long clubId, string companyCode)
        {
            // A new client is made on each call and RestConfig.EndPoint is read each time, so a
            // changed endpoint applies from the next request on.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SyncSynergyChartAccounts, Method.GET);

            request.AddParameter("clubId", clubId);
            request.AddParameter("companyCode", companyCode);
            request.AddParameter("userId", userId);

            // Both the header names and their values come from RestConfig, so the names the server
            // expects are changed there and not in each method.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            // The Synergy methods send ClientKey under RestConfig.POSClientKey, while the
            // tee-sheet and booking methods further down send the POS version header in its place.
            request.AddHeader(RestConfig.POSClientKey, ClientKey);
            // Content-Type is set although this GET carries no body; most RestSharp calls in this
            // class set it the same way.
            request.AddHeader("Content-Type", "application/json");

            // Nothing here checks StatusCode or Content, so the caller must decide whether the
            // call succeeded and deserialize the body itself.
            return await client.ExecuteTaskAsync(request);
        }

        /// <summary>
        /// Callback form of a Synergy lookup: it returns as soon as the request starts, and
        /// callback receives the IRestResponse later.
        /// </summary>
        public static void GetSynergyChartAccounts(long clubId, string CompanyCode, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetSynergyChartAccounts, Method.GET);

            request.AddParameter("clubId", clubId);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSClientKey, ClientKey);
            request.AddHeader("Content-Type", "application/json");

            // ExecuteAsync does not block, and callback may run on a different thread from the
            // caller's, so code inside it that touches the UI must allow for that.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Asks only by clubId and awaits the raw response; the list it holds is left in Content
        /// for the caller to parse.
        /// </summary>
        public static async System.Threading.Tasks.Task<IRestResponse> GetSynergyCompanies(long clubId)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetSynergyCompanies, Method.GET);
            request.AddParameter("clubId", clubId);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSClientKey, ClientKey);
            request.AddHeader("Content-Type", "application/json");

            return await client.ExecuteTaskAsync(request);
        }

        /// <summary>
        /// Sends clubId and companyCode together as query parameters and awaits the raw response.
        /// </summary>
        public static async System.Threading.Tasks.Task<IRestResponse> GetSynergySubledgers(long clubId, string companyCode)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetSynergySubledgers, Method.GET);

            request.AddParameter("clubId", clubId);
            request.AddParameter("companyCode", companyCode);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSClientKey, ClientKey);
            request.AddHeader("Content-Type", "application/json");

            return await client.ExecuteTaskAsync(request);
        }

        /// <summary>
        /// Sends four values (userId, clubId, companyCode, subledgerCode) as a GET, so all of them
        /// go in the URL and none in a body.
        /// </summary>
        public static async System.Threading.Tasks.Task<IRestResponse> SyncSynergyVendors(string userId, long clubId, string companyCode, string subledgerCode)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SyncSynergyVendors, Method.GET);
            request.AddParameter("userId",userId);
            request.AddParameter("clubId", clubId);
            request.AddParameter("companyCode", companyCode);
            request.AddParameter("subledgerCode", subledgerCode);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSClientKey, ClientKey);
            request.AddHeader("Content-Type", "application/json");

            return await client.ExecuteTaskAsync(request);
        }

        /// <summary>
        /// Queries by batchId together with clubId and returns the raw response for the caller to
        /// read.
        /// </summary>
        public static async System.Threading.Tasks.Task<IRestResponse> GetSynergySyncMessage(long clubId, string batchId )
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetSynergySyncMessage, Method.GET);

            request.AddParameter("batchId", batchId);
            request.AddParameter("clubId", clubId);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSClientKey, ClientKey);
            request.AddHeader("Content-Type", "application/json");

            return await client.ExecuteTaskAsync(request);
        }


        /// <summary>
        /// get available discount price 
        /// </summary>
        /// <param name="inventoryId"></param>
        /// <param name="courseId"></param>
        public static void GetDiscountPriceRange(long inventoryId, long courseId, Action<IRestResponse> callback)
        {
            // Sends the inventory id under the parameter name InventoryId and reports through
            // callback, using the version header set rather than ClientKey.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetDiscountPriceRange, Method.GET);
            request.AddParameter("InventoryId",inventoryId);         
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            // From here on, the tee-sheet and booking calls send RestConfig.POSVersionValue under
            // RestConfig.POSVersionKey with the API key and user token.
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Returns tee bookings for the given date.
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="courseId"></param>
        /// <param name="callback"></param>
        public static void GetTeeBookings(DateTime dt, long courseId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookings, Method.GET);
            // The format keeps only a four-digit year, two-digit month and two-digit day joined by
            // hyphens, so the time of day is dropped and any two DateTime values on the same
            // calendar day send the same parameter.
            request.AddParameter("date", dt.ToString("yyyy-MM-dd"));
            request.AddParameter("courseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Method to get note by date
        /// </summary>
        /// <param name="ClubId"></param>
        /// <param name="CourseId"></param>
        /// <param name="Date"></param>
        public static void TeeSheetNotesGetForDate(long ClubId, long CourseId, DateTime Date, Action<IRestResponse> callback)
        {

            var client = new RestClient(RestConfig.EndPoint);
            // Same parameters and headers as StarterSheetNotesGetForDate below; only the route
            // constant differs (GetForDate here, NotesGetForDate there).
            var request = new RestRequest(RestConfig.GetForDate, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddParameter("CourseId", CourseId);
            request.AddParameter("date", Date.ToString("yyyy-MM-dd"));
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Method to get the notes according to the date
        /// </summary>
        /// <param name="ClubId"></param>
        /// <param name="Date"></param>
        public static void StarterSheetNotesGetForDate(long ClubId, long CourseId, DateTime Date, Action<IRestResponse> callback)
        {

            var client = new RestClient(RestConfig.EndPoint);
            // Same parameter set as TeeSheetNotesGetForDate, sent to the NotesGetForDate route
            // instead.
            var request = new RestRequest(RestConfig.NotesGetForDate, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddParameter("CourseId", CourseId);
            request.AddParameter("date", Date.ToString("yyyy-MM-dd"));
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Because requestBody is typed as object, any model or anonymous object can be passed; its
        /// shape is checked only by the server.
        /// </summary>
        public static void TeeBookingLightSpeedMultipleCheckin(object requestBody, Action<IRestResponse> callback)
        {
            // Json.NET with default settings writes property names as declared and includes
            // null-valued properties, so the JSON follows the passed object exactly.
            string jsonBody = JsonConvert.SerializeObject(requestBody);
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookingLightSpeedMultipleCheckin, Method.POST);
            // For a RequestBody parameter, RestSharp treats the name as the content type, so
            // "application/json" marks the string as a raw JSON body and not as a named field.
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches any route as a string through WebClient and turns every outcome into an
        /// HttpResponse, so callback gets either the body or an error message.
        /// </summary>
        public static void GetGeneric(string url, Action<HttpResponse> callback)
        {
            try
            {
                // The headers are set with a collection initializer; there is no Content-Type
                // because nothing is uploaded, and no ClientKey.
                WebClient wc = new WebClient()
                {
                    Headers =
                        {
                            { RestConfig.ApiKey, RestConfig.ApiKeyValue },
                            { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue },
                            { RestConfig.POSVersionKey, RestConfig.POSVersionValue },
                        }
                };
                // url is added to EndPoint with no separator in between, so it must carry its own
                // path separator and any query string: an endpoint "A/" with "b" gives "A/b", but
                // "A" with "b" gives "Ab".
                var REQUEST_URL = RestConfig.EndPoint + url;


                // The handler is attached before DownloadStringAsync starts, so the completion
                // event can't fire before anyone is listening.
                wc.DownloadStringCompleted += (sender, e) =>
                {
                    var responseMessage = new HttpResponse();
                    // WebClient raises HTTP error replies such as 404 as a WebException in
                    // e.Error, so error statuses and network failures all reach the else branch.
                    if (e.Error == null)
                    {
                        // Every successful download is reported as 200, whatever 2xx code the
                        // server sent.
                        responseMessage.StatusCode = HttpStatusCode.OK;
                        responseMessage.Content = e.Result;
                    }
                    else
                    {
                        // Each failure is flattened to 500 with the exception message as Content,
                        // so callers can't tell a missing route from a server error by the status
                        // code.
                        responseMessage.StatusCode = HttpStatusCode.InternalServerError;
                        responseMessage.Content = e.Error.Message;
                    }
                    callback(responseMessage);
                };
                wc.DownloadStringAsync(new Uri(REQUEST_URL));
            }
            catch (Exception ex)
            {
                // This catch handles failures thrown before the download starts, such as a URL
                // that new Uri cannot parse; in that case callback runs on the calling thread
                // before GetGeneric returns.
                var responseMessage = new HttpResponse()
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    Content = ex.Message
                };
                callback(responseMessage);
            }
        }

        /// <summary>
        /// Posts the typed TeeBookingRequestBody as JSON to TeeBookingsAdd. AddTeeBookings3,
        /// ReserveSplitTeeBookings and ReserveSplitTeeBookings2 send the same body type to other
        /// routes, so a change to that model alters all four payloads.
        /// </summary>
        public static void AddTeeBookings(DataModels.TeeBookingRequestBody teeBookingRequestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookingsAdd, Method.POST);
            var jsonbody = JsonConvert.SerializeObject(teeBookingRequestBody);
            request.AddParameter("application/json", jsonbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same body and headers as AddTeeBookings, sent to the TeeBookingsAdd3 route.
        /// </summary>
        public static void AddTeeBookings3(DataModels.TeeBookingRequestBody teeBookingRequestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookingsAdd3, Method.POST);
            var jsonbody = JsonConvert.SerializeObject(teeBookingRequestBody);
            request.AddParameter("application/json", jsonbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same TeeBookingRequestBody payload, posted to the TeeBookingsSplitReserve route.
        /// </summary>
        public static void ReserveSplitTeeBookings(DataModels.TeeBookingRequestBody teeBookingRequestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookingsSplitReserve, Method.POST);
            var jsonbody = JsonConvert.SerializeObject(teeBookingRequestBody);
            request.AddParameter("application/json", jsonbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same request as ReserveSplitTeeBookings except for the TeeBookingsSplitReserve2 route.
        /// </summary>
        public static void ReserveSplitTeeBookings2(DataModels.TeeBookingRequestBody teeBookingRequestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookingsSplitReserve2, Method.POST);
            var jsonbody = JsonConvert.SerializeObject(teeBookingRequestBody);
            request.AddParameter("application/json", jsonbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Unlike the add and reserve methods, this takes an untyped object, so the compiler does
        /// not tie the edit payload to any model.
        /// </summary>
        public static void EditTeeBookings(object teeBookingRequestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookingsEdit, Method.POST);
            var jsonbody = JsonConvert.SerializeObject(teeBookingRequestBody);
            request.AddParameter("application/json", jsonbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Single-booking counterpart of TeeBookingLightSpeedMultipleCheckin: same headers and JSON
        /// body handling, a different route constant.
        /// </summary>
        public static void TeeBookingLightSpeedCheckin(object teeBookingRequestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookingLightSpeedCheckin, Method.POST);
            var jsonbody = JsonConvert.SerializeObject(teeBookingRequestBody);
            request.AddParameter("application/json", jsonbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uses RestConfig.baseurl, a literal route, a literal "ApiKey" header name with
        /// RestConfig.apikey, and no user token or version header, so changing RestConfig.EndPoint
        /// or the shared header settings does not affect this call.
        /// </summary>
        public static void GetQBVendors(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.baseurl);
            var request = new RestRequest("JournalEntry/GetQBVendors", Method.GET);
            request.AddParameter("clubId", clubId);
           
            request.AddHeader("ApiKey", RestConfig.apikey);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts an untyped object to the LightSpeedOrder route with the same JSON body and headers
        /// as the check-in calls.
        /// </summary>
        public static void LightSpeedOrder(object teeBookingRequestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.LightSpeedOrder, Method.POST);
            var jsonbody = JsonConvert.SerializeObject(teeBookingRequestBody);
            request.AddParameter("application/json", jsonbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        ///  To Edit booking with member changes
        /// </summary>
        /// <param name="body"></param>
        /// <param name="callback"></param>
        public static void EditSplitTeeBookings(object body, Action<IRestResponse> callback)

        {
            // The body is serialized as given and posted to SplitTeeBookingsEdit; nothing is
            // validated on the client side.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SplitTeeBookingsEdit, Method.POST);
            var jsonbody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        public static void EditMultipleSplitTeeBookings(object body, Action<IRestResponse> callback)

        {
            // Same handling as EditSplitTeeBookings, sent to MultipleSplitTeeBookingsEdit.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MultipleSplitTeeBookingsEdit, Method.POST);
            var jsonbody = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Typed version of the slot edit: the body must be a TeeBookingSlotEditRequestBody, sent
        /// to EditTeeBookingSlot.
        /// </summary>
        public static void EditTeeBooking(TeeBookingSlotEditRequestBody teeBookingRequestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditTeeBookingSlot, Method.POST);
            var jsonbody = JsonConvert.SerializeObject(teeBookingRequestBody);
            request.AddParameter("application/json", jsonbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The same slot edit as EditTeeBooking, plus two optional ids that go in the URL while the
        /// slot data goes in the JSON body.
        /// </summary>
        public static void EditTeeBookingV2(TeeBookingSlotEditRequestBody teeBookingRequestBody, long? CurrentPinLockAdminUserId, long? TerminalId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditTeeBookingSlotV2, Method.POST);
            // AddQueryParameter keeps these values in the query string even on a POST, and the
            // null-conditional ToString gives a null value when an id is absent instead of
            // throwing.
            request.AddQueryParameter("CurrentPinLockAdminUserId", CurrentPinLockAdminUserId?.ToString());
            request.AddQueryParameter("TerminalId", TerminalId?.ToString());

            var jsonbody = JsonConvert.SerializeObject(teeBookingRequestBody);
            request.AddParameter("application/json", jsonbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// To Delete tee booking by id.
        /// </summary>
        /// <param name="teeBookingId"></param>
        /// <param name="courseId"></param>
        /// <param name="callback"></param>
        public static void DeleteTeeBookingAPI(long teeBookingId, string courseId, bool? isVirtual, DateTime? teeDate, Action<IRestResponse> callback)
        {
            // No RestClient or Content-Type header is set here; the request and callback go to
            // Utility.RequestAPI to be sent. The deletion itself is a GET carrying the booking's
            // ID.
            var request = new RestRequest(RestConfig.DeleteTeeBooking, Method.GET);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("ID", teeBookingId);
            request.AddParameter("CourseId", courseId);
            // isVirtual and teeDate are passed as nullable values without the hyphenated date
            // format used in the other methods, so RestSharp's own conversion decides their text.
            request.AddParameter("IsVirtual", isVirtual);
            request.AddParameter("TeeDate", teeDate);
            Utility.RequestAPI(request, callback);
        }

        /// <summary>
        /// Uses HTTP DELETE, with the customer id passed as the CustomerId parameter, and reports
        /// through callback.
        /// </summary>
        public static void DeleteCustomer(long customerId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteCustomer, Method.DELETE);
            request.AddParameter("CustomerId", customerId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// courseId is a string here while most other methods take it as long; both values are sent
        /// as request parameters as given.
        /// </summary>
        public static void SearchCustomer(string searchText, string courseId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SearchCustomer, Method.GET);
            request.AddParameter("searchText", searchText);
            request.AddParameter("courseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
    }
}

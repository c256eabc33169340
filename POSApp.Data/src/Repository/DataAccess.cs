/*
 * A static gateway with two halves: remote calls to the back-end and local storage of session
 * state. Each remote method builds a fresh RestSharp request and sends it asynchronously. Most
 * also build a fresh RestClient on RestConfig.EndPoint, or on the weather base URL for
 * WeatherReport. Those methods return before the reply arrives; the outcome reaches the caller
 * only through the callback. The local half stores JSON strings in DbCommunicator under fixed keys
 * (CurrentUser, Environment, CurrentClub and so on), and each Get method reads back what the
 * matching Save wrote. No field is shared between calls, so the methods can be called in any
 * order, but a getter sees a value only after its save has finished.
 */
using Newtonsoft.Json;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.SqlConnector;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace POSApp.Data.Repository
{
    public class DataAccess
    {
        /// <summary>
        /// Queries the weather service, which has its own base URL (RestConfig.WeatherApiBaseUrl)
        /// rather than RestConfig.EndPoint. The request carries only the client-key and
        /// content-type headers, not the API key, user token or POS version.
        /// </summary>
        public static void WeatherReport(string Latitude, string Longitude, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.WeatherApiBaseUrl);
            var request = new RestRequest();
            request.Method = Method.GET;
            // The coordinates go into the path as given, joined by a comma with no formatting or
            // escaping. For example, Latitude "40.7" and Longitude "-74.0" give the resource
            // RestConfig.WeatherForcast + "/40.7,-74.0".
            request.Resource = RestConfig.WeatherForcast + "/" + Latitude + "," + Longitude;
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            // ExecuteAsync returns at once; the callback receives the IRestResponse when the call
            // completes. Transport failures also arrive there as a response rather than as an
            // exception from this method.
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts to the ForgotPassword endpoint with requestBody attached under the parameter name
        /// "UserName". Sends the API key, POS version, client-key and content-type headers but no
        /// user-token header, so it can be called before any user token exists.
        /// </summary>
        public static void SubmitPosForgotPasswordAPI(object requestBody, Action<IRestResponse> callback)
        {

            var requestjson = JsonConvert.SerializeObject(requestBody);
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ForgotPassword, Method.POST);
            request.AddParameter("UserName", requestBody);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");

            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same shape as SubmitPosForgotPasswordAPI, but the request goes to
        /// RestConfig.ResetPassword. requestBody is again attached under "UserName", and again no
        /// user-token header is sent.
        /// </summary>
        public static void EmailResetLinkServiceAPI(object requestBody, Action<IRestResponse> callback)
        {

            var requestjson = JsonConvert.SerializeObject(requestBody);
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ResetPassword, Method.POST);
            request.AddParameter("UserName", requestBody);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");

            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Unlike most methods here, it adds no headers itself. Utility.CreateSecureRequest
        /// receives the CreatePOSOrder endpoint, the POST method and the body and returns the
        /// request, and Utility.SendRequest delivers it and invokes the callback.
        /// </summary>
        public static void SubmitPosSplitOrderAPI5(object requestBody, Action<IRestResponse> callback)
        {

            var requestjson = JsonConvert.SerializeObject(requestBody);
            var request = Utility.CreateSecureRequest(RestConfig.CreatePOSOrder, Method.POST, requestBody);

            Utility.SendRequest(request, callback);
        }

        /// <summary>
        /// Sends the club object as a JSON body, serialized by RestSharp's AddJsonBody, to the
        /// UpdateCourseDetails endpoint. It carries all four standard headers (API key, user token,
        /// POS version, client key) plus the content type.
        /// </summary>
        public static void UpdateCourseInformation(object club, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateCourseDetails, Method.POST);
            request.AddJsonBody(club);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts an order to the same CreatePOSOrder endpoint as SubmitPosSplitOrderAPI5, but
        /// builds the headers itself. The body is the Newtonsoft serialization of requestBody.
        /// </summary>
        public static void SubmitPosOrderAPI1(object requestBody, Action<IRestResponse> callback)
        {
            var requestjson = JsonConvert.SerializeObject(requestBody);

            var request = new RestRequest(RestConfig.CreatePOSOrder, Method.POST);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            // The body parameter's name doubles as its content type in RestSharp, so the
            // pre-serialized Newtonsoft JSON is sent verbatim. The field names are therefore
            // Newtonsoft's, not RestSharp's serializer's.
            request.AddParameter("application/json", requestjson, ParameterType.RequestBody);
            // No RestClient is created here. Only the request and the callback go to
            // Utility.RequestAPI, which has to supply the client and base address.
            Utility.RequestAPI(request, callback);
        }

        /// <summary>
        /// Fetches course details by sending CourseID and GolferID as plain request parameters. On
        /// a POST with no body, RestSharp sends such parameters as form fields.
        /// GetCourseInformationWithTerminalId calls the same CourseDetails endpoint with a JSON
        /// body instead.
        /// </summary>
        public static void GetCourseInformation(string courseId, string golferId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CourseDetails, Method.POST);
            request.AddParameter("CourseID", courseId);
            request.AddParameter("GolferID", golferId);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            client.ExecuteAsync(request, callback);
        }

        public static void GetCourseInformationWithTerminalId(string courseId, string golferId, int terminalId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CourseDetails, Method.POST);
            // Setting RequestFormat to Json before AddBody makes RestSharp serialize the anonymous
            // object as a JSON body rather than as form fields.
            request.RequestFormat = DataFormat.Json;
            // The property names in this anonymous type become the JSON field names. TerminalId is
            // the only field that GetCourseInformation does not send.
            request.AddBody(new { CourseID = courseId, GolferID = golferId, TerminalId = terminalId });
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");

            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// A GET request, so RestSharp puts CourseId in the query string. It carries the API key,
        /// user token and POS version headers but no client key.
        /// </summary>
        public static void GetCourseSwitchDetails(long courseId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CourseSwitchDetails, Method.GET);
            request.AddParameter("CourseId", courseId);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the Newtonsoft-serialized body to the SaveAptech endpoint with the API key, POS
        /// version and user-token headers, and no client key.
        /// </summary>
        public static void SaveAptech(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveAptech, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);

            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// A GET request, so AdminUserId and ClubId are sent as query-string values. The reply
        /// comes back through the callback like every other remote call here.
        /// </summary>
        public static void GetAptechIntegration(long AdminUserId, long ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetAptech, Method.GET);
            request.AddParameter("AdminUserId", AdminUserId);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Starts an access-token exchange for the admin user. AdminUserId goes into a JSON body as
        /// { AdminUserId } and is also attached as a named request parameter. Headers are the API
        /// key, POS version and user token, with no client key.
        /// </summary>
        public static void InitiateAccessToken(long AdminUserId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.InitiateAccessToken, Method.POST);

            request.AddJsonBody(new { AdminUserId = AdminUserId });
            request.AddParameter("AdminUserId", AdminUserId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);

            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// A GET to FetchAccessTokenForGUID with AdminUserId as a query value. It is the read
        /// counterpart of InitiateAccessToken, and MarkAccessTokenUsed reports back afterwards.
        /// </summary>
        public static void FetchAccessToken(long AdminUserId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.FetchAccessTokenForGUID, Method.GET);
            request.AddParameter("AdminUserId", AdminUserId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the Newtonsoft-serialized body to MarkAccessTokenUsed. This is the last step of
        /// the token flow that InitiateAccessToken and FetchAccessToken begin; no client-key header
        /// is sent.
        /// </summary>
        public static void MarkAccessTokenUsed(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MarkAccessTokenUsed, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);

            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);

            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Lists the users of a club. ClubId is sent as a form field on a POST, with all four
        /// standard headers.
        /// </summary>
        public static void GetCourseUsers(long ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CourseUsers, Method.POST);
            request.AddParameter("ClubId", ClubId);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sends both identifiers as form fields: the numeric userID as "ID" and the loginid string
        /// as "UserId". The server therefore receives two differently named keys for one user.
        /// </summary>
        public static void DeleteCourseUser(int userID, string loginid, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteCourseUser, Method.POST);
            request.AddParameter("ID", userID);
            request.AddParameter("UserId", loginid);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// One method serves both add and update; the flag only chooses the endpoint, and the body
        /// is the same Newtonsoft serialization of user either way. For example, isAdd true posts
        /// to AddCourseUser and false posts to UpdateCourseUser.
        /// </summary>
        public static void AddUpdateCourseUser(CourseUser user, bool isAdd, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(isAdd ? RestConfig.AddCourseUser : RestConfig.UpdateCourseUser, Method.POST);

            string jsonToSend = JsonConvert.SerializeObject(user);

            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts a Newtonsoft-serialized password payload with the API key, user token, client key
        /// and content type. The POS version header is not sent here.
        /// </summary>
        public static void AddUpdatePassword(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddUpdatePassword, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(body);

            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Paged event listing using form fields. pageIndex is sent under the name "Page". For
        /// example, ClubId 12, pageSize 20 and pageIndex 2 post ClubId=12, PageSize=20 and Page=2.
        /// </summary>
        public static void GetCourseEvents(long ClubId, int pageSize, int pageIndex, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CourseEvents, Method.POST);
            request.AddParameter("ClubId", ClubId);
            request.AddParameter("PageSize", pageSize);
            request.AddParameter("Page", pageIndex);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts a caller-built JSON filter to the same CourseEvents endpoint as GetCourseEvents.
        /// It is the one remote method here that returns the RestSharp async handle.
        /// </summary>
        public static RestRequestAsyncHandle GetOnlineEvents(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CourseEvents, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource src = new CancellationTokenSource();
            // The returned RestRequestAsyncHandle lets the caller abort the request while it is
            // still running, for example when a newer search replaces it.
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Only userID is sent, as the form field "ID"; loginid is not added to the request.
        /// </summary>
        public static void DeleteCourseEvent(int userID, string loginid, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteCourseEvent, Method.POST);

            request.AddParameter("ID", userID);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }



        /// <summary>
        /// Sends every event field as a separate form field. isAdd picks both the endpoint and the
        /// identifying field, as the branch below shows.
        /// </summary>
        public static void AddUpdateCourseEvent(CourseEvent user, string userID, bool isAdd, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(isAdd ? RestConfig.AddCourseEvent : RestConfig.UpdateCourseEvent, Method.POST);

            // An update identifies the event by its ID, and an add attaches it to a club through
            // ClubId instead. For example, isAdd false posts ID=user.ID to UpdateCourseEvent,
            // while isAdd true posts ClubId=user.ClubId to AddCourseEvent. Every field after the
            // branch is sent in both cases.
            if (!isAdd)
            {
                request.AddParameter("ID", user.ID);
            }
            else
            {
                request.AddParameter("ClubId", user.ClubId);
            }
            request.AddParameter("Title", user.Title);
            request.AddParameter("BannerImage", user.BannerImage);
            request.AddParameter("EventDate", user.EventDate);
            request.AddParameter("StartDate", user.StartDate);
            request.AddParameter("EndDate", user.EndDate);
            request.AddParameter("EventDescription", user.EventDescription);
            // The model property SignUpFee goes out under the field name "SignupFee", so renaming
            // either side needs both to stay matched.
            request.AddParameter("SignupFee", user.SignUpFee);
            request.AddParameter("IsTaxExempt", user.IsTaxExempt);
            request.AddParameter("MaximumRegistrants", user.MaximumRegistrants);
            request.AddParameter("RegistrantsPerCustomer", user.RegistrantsPerCustomer);


            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The ClubId argument is sent under the field name "CourseId", so the server reads it as a
        /// course identifier.
        /// </summary>
        public static void GetTeeTimeSettings(string ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeTimeSettings, Method.POST);

            request.AddParameter("CourseId", ClubId);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Updates a season row identified by id. The start and end strings go out as StartDate and
        /// EndDate without any formatting here, and interval is sent as "Interval".
        /// </summary>
        public static void UpdateTeeSeason(int id, string startTime, string endTime, int interval, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateTeeSeason, Method.POST);
            request.AddParameter("ID", id);
            request.AddParameter("StartDate", startTime);
            request.AddParameter("EndDate", endTime);
            request.AddParameter("Interval", interval);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the caller's JSON payload to the SaveTeeSeason endpoint. Whatever structure
        /// requestBody has is what the server receives.
        /// </summary>
        public static void SetTeeTimeSequence(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveTeeSeason, Method.POST);
            string jsonToSend = JsonConvert.SerializeObject(requestBody);

            request.AddParameter("application/json", jsonToSend, ParameterType.RequestBody);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Like UpdateTeeSeason, but it targets the UpdateTeeDailyPeriod endpoint with StartTime
        /// and EndTime fields and no interval.
        /// </summary>
        public static void UpdateTeeDailyPeriod(int id, string startTime, string endTime, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateTeeDailyPeriod, Method.POST);
            request.AddParameter("ID", id);
            request.AddParameter("StartTime", startTime);
            request.AddParameter("EndTime", endTime);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Sends the same four fields to the same UpdateTeeSeason endpoint as UpdateTeeSeason, so
        /// requests from the two methods are identical.
        /// </summary>
        public static void UpdateTeeTimeInformation(int id, string startTime, string endTime, int interval, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateTeeSeason, Method.POST);
            request.AddParameter("ID", id);
            request.AddParameter("StartDate", startTime);
            request.AddParameter("EndDate", endTime);
            request.AddParameter("Interval", interval);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// The id is wrapped in a TeeTypeDeleteRequest as TeeTypeId and sent as a JSON body, not as
        /// a form field. The content type comes from AddJsonBody.
        /// </summary>
        public static void DeleteTeeTimeSetting(int id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteTeeTimeSetting, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            TeeTypeDeleteRequest deleteRequest = new TeeTypeDeleteRequest();
            deleteRequest.TeeTypeId = id;

            request.AddJsonBody(deleteRequest);
            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// isAdd chooses SaveTeeTimeSetting or UpdateTeeTimeSetting; the same JSON body of req is
        /// sent to either.
        /// </summary>
        public static void SaveTeeTimeSetting(TeeTimeSettingSaveRequest req, bool isAdd, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(isAdd ? RestConfig.SaveTeeTimeSetting : RestConfig.UpdateTeeTimeSetting, Method.POST);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddJsonBody(req);
            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// A GET request, so clubId travels in the query string. This method uses the lowercase
        /// name "clubId", unlike the "ClubId" used elsewhere.
        /// </summary>
        public static void GetTeeSheetSettings(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTeeSheetSettings, Method.GET);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddParameter("clubId", clubId);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the settings model as a JSON body with all four standard headers.
        /// </summary>
        public static void UpdateTeeSheetSettings(TeeSheetSettingsReqModel model, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateTeeSheetSettings, Method.POST);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddJsonBody(model);
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts the account as JSON with the API key, user token and client key. The POS version
        /// header is not sent here.
        /// </summary>
        public static void UpdateBluePaySettings(BluePayAccount account, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateBluePaySettings, Method.POST);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            AddClientKeyHeader(request);
            request.AddJsonBody(account);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same header set as UpdateBluePaySettings (API key, user token, client key), with the
        /// account serialized by AddJsonBody.
        /// </summary>
        public static void UpdateAuthorizeNetAccount(AuthorizeNetAccountsInfo account, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateAuthorizeNetAccount, Method.POST);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            AddClientKeyHeader(request);
            request.AddJsonBody(account);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the SMTP settings as a JSON body with all four standard headers.
        /// </summary>
        public static void UpdateSMTPSettings(SmtpSetting settings, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateSMTPSetting, Method.POST);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddJsonBody(settings);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// GetCommunicator runs on the calling thread and only Save runs on the thread pool. The
        /// write is finished only once the returned Task completes, so GetLoggedInUser should be
        /// called after awaiting it.
        /// </summary>
        public static async Task SaveLoggedInUser(string jsonString)
        {
            DbCommunicator communicator = DbCommunicator.GetCommunicator();
            await Task.Run(() =>
            {
                communicator.Save("CurrentUser", jsonString);
            });
        }

        /// <summary>
        /// Asynchronous write of the environment under "Environment". It shares that key with
        /// SaveEnvironmentIntoDbBeforeLogin, GetSavedEnvironmentIntoDb and DeleteEnvironmentIntoDb.
        /// </summary>
        public static async Task SaveEnvironmentIntoDb(string environment)
        {
            DbCommunicator communicator = DbCommunicator.GetCommunicator();
            await Task.Run(() =>
            {
                communicator.Save("Environment", environment);
            });
        }

        /// <summary>
        /// Synchronous twin of SaveEnvironmentIntoDb: it writes the same "Environment" key and
        /// blocks until Save returns, so a read right after it sees the value.
        /// </summary>
        public static void SaveEnvironmentIntoDbBeforeLogin(string environment)
        {
            DbCommunicator communicator = DbCommunicator.GetCommunicator();
            communicator.Save("Environment", environment);
        }

        /// <summary>
        /// An exception thrown while storing offline orders reaches the caller, so it knows the save
        /// failed.
        /// </summary>
        public static void SaveOrdersOffline(string serializedData)
        {
            try
            {
                DbCommunicator communicator = DbCommunicator.GetCommunicator();
                // GetOfflineOrders and RemoveOfflineOrders use the same
                // RestConfig.OfflineOrdersTabs key, and the stored string must deserialize as an
                // OfflineOrder.
                communicator.Save(RestConfig.OfflineOrdersTabs, serializedData);
            }
            catch (Exception)
            {
                throw;
            }


        }

        /// <summary>
        /// Reads the offline-order JSON and deserializes it as an OfflineOrder. Any failure,
        /// whether from the store or from parsing, is swallowed and yields null, so callers must
        /// treat null as "nothing usable stored".
        /// </summary>
        public static OfflineOrder GetOfflineOrders()
        {
            try
            {
                DbCommunicator communicator = DbCommunicator.GetCommunicator();
                var json = communicator.Fetch(RestConfig.OfflineOrdersTabs);
                return JsonConvert.DeserializeObject<OfflineOrder>(json);
            }
            catch (Exception e)
            {
                var i = e.Message;
                return null;
            }

        }

        /// <summary>
        /// Deletes the offline-order entry, typically after those orders have been dealt with.
        /// GetOfflineOrders reads the same key.
        /// </summary>
        public static void RemoveOfflineOrders()
        {
            DbCommunicator communicator = DbCommunicator.GetCommunicator();
            communicator.Remove(RestConfig.OfflineOrdersTabs);
        }

        /// <summary>
        /// Reads the JSON that SaveLoggedInUser stored under "CurrentUser" and deserializes it.
        /// Unlike GetOfflineOrders it catches nothing, so a store or parse failure reaches the
        /// caller.
        /// </summary>
        public static User GetLoggedInUser()
        {
            DbCommunicator communicator = DbCommunicator.GetCommunicator();
            var json = communicator.Fetch("CurrentUser");
            return JsonConvert.DeserializeObject<User>(json);
        }

        /// <summary>
        /// The "CurrentManagementCompany" entry is read as a JSON array, so SaveManagementCompany
        /// must have stored a list, not a single object.
        /// </summary>
        public static List<ManagementCompany> GetManagementCompany()
        {
            DbCommunicator communicator = DbCommunicator.GetCommunicator();

            return JsonConvert.DeserializeObject<List<ManagementCompany>>(communicator.Fetch("CurrentManagementCompany"));

        }
        /// <summary>
        /// Removes the stored user written by SaveLoggedInUser. Other session entries such as the
        /// club and course have their own delete methods.
        /// </summary>
        public static void DeleteLoggedInUser()
        {
            DbCommunicator communicator = DbCommunicator.GetCommunicator();
            communicator.Remove("CurrentUser");

        }


        /// <summary>
        /// Removes the "Environment" entry written by either environment save method.
        /// </summary>
        public static void DeleteEnvironmentIntoDb()
        {
            DbCommunicator communicator = DbCommunicator.GetCommunicator();
            communicator.Remove("Environment");

        }

        /// <summary>
        /// Returns the raw stored string without deserializing it, since the environment is saved
        /// as plain text rather than JSON.
        /// </summary>
        public static string GetSavedEnvironmentIntoDb()
        {
            DbCommunicator communicator = DbCommunicator.GetCommunicator();
            return communicator.Fetch("Environment");
        }
        /// <summary>
        /// Asynchronous write under "CurrentManagementCompany". The string must be a JSON array for
        /// GetManagementCompany to read it back.
        /// </summary>
        public static async Task SaveManagementCompany(string jsonString)
        {
            DbCommunicator communicator = DbCommunicator.GetCommunicator();
            await Task.Run(() =>
            {
                communicator.Save("CurrentManagementCompany", jsonString);
            });
        }

        /// <summary>
        /// Asynchronous write of the club JSON under "CurrentClub", which GetClub deserializes as a
        /// Club. Await the Task before reading it back.
        /// </summary>
        public static async Task SaveClub(string jsonString)
        {
            DbCommunicator communicator = DbCommunicator.GetCommunicator();
            await Task.Run(() =>
            {
                communicator.Save("CurrentClub", jsonString);
            });
        }

        /// <summary>
        /// Deserializes "CurrentClub" as a Club; exceptions are not caught here.
        /// </summary>
        public static Club GetClub()
        {
            DbCommunicator communicator = DbCommunicator.GetCommunicator();
            return JsonConvert.DeserializeObject<Club>(communicator.Fetch("CurrentClub"));
        }

        /// <summary>
        /// Removes the "CurrentClub" entry only; the stored course and terminal are left in place.
        /// </summary>
        public static void DeleteClub()
        {
            DbCommunicator communicator = DbCommunicator.GetCommunicator();
            communicator.Remove("CurrentClub");
        }

        /// <summary>
        /// Asynchronous write under "CurrentCourse". GetSelectedCourse reads it back as a Record,
        /// so the JSON has to match that type.
        /// </summary>
        public static async Task SaveSelectedCourse(string jsonString)
        {
            DbCommunicator communicator = DbCommunicator.GetCommunicator();
            await Task.Run(() =>
            {
                communicator.Save("CurrentCourse", jsonString);
            });
        }

        /// <summary>
        /// The selected course is stored and returned as a Record, not a Club.
        /// </summary>
        public static Record GetSelectedCourse()
        {
            DbCommunicator communicator = DbCommunicator.GetCommunicator();
            return JsonConvert.DeserializeObject<Record>(communicator.Fetch("CurrentCourse"));
        }

        /// <summary>
        /// The terminal picked at sign-in, kept under "CurrentTerminal" so a restart resumes on it.
        /// </summary>
        public static async Task SaveSelectedTerminal(string jsonString)
        {
            DbCommunicator communicator = DbCommunicator.GetCommunicator();
            await Task.Run(() =>
            {
                communicator.Save("CurrentTerminal", jsonString);
            });
        }

        /// <summary>
        /// Deserializes the "CurrentTerminal" entry written by SaveSelectedTerminal; exceptions are
        /// not caught here.
        /// </summary>
        public static Terminal GetSelectedTerminal()
        {
            DbCommunicator communicator = DbCommunicator.GetCommunicator();
            return JsonConvert.DeserializeObject<Terminal>(communicator.Fetch("CurrentTerminal"));
        }

        /// <summary>
        /// Removes only "CurrentCourse"; the stored terminal and club stay in place.
        /// </summary>
        public static void DeleteSelectedCourse()
        {
            DbCommunicator communicator = DbCommunicator.GetCommunicator();
            communicator.Remove("CurrentCourse");
        }

        /// <summary>
        /// Builds the request with all four standard headers and hands it to Utility.RequestAPI,
        /// which supplies the client. On a GET, CourseId goes into the query string.
        /// </summary>
        public static void ListMemberships(long courseId, Action<IRestResponse> callback)
        {
            var request = new RestRequest(RestConfig.MembershipList, Method.GET);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddParameter("CourseId", courseId);
            Utility.RequestAPI(request, callback);
        }

        /// <summary>
        /// Paged variant of ListMemberships on the MembershipListV2 endpoint, with lowercase "page"
        /// and "pageSize" query names.
        /// </summary>
        public static void ListMembershipsV2(long courseId, int? page, int? pageSize, Action<IRestResponse> callback)
        {
            var request = new RestRequest(RestConfig.MembershipListV2, Method.GET);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddParameter("CourseId", courseId);
            // page and pageSize are nullable and are added whatever their value, so how a null is
            // sent depends on RestSharp.
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            Utility.RequestAPI(request, callback);
        }

        /// <summary>
        /// Posts the whole Membership as JSON to DeleteMembership. The server picks out what it
        /// needs to identify the record.
        /// </summary>
        public static void DeleteMembership(Membership membership, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteMembership, Method.POST);
            request.AddJsonBody(membership);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Mirror of DeleteMembership: the same JSON body and headers are sent to the
        /// RestoreMembership endpoint.
        /// </summary>
        public static void RestoreMembership(Membership membership, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.RestoreMembership, Method.POST);
            request.AddJsonBody(membership);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same body and headers as DeleteMembership, sent to SuspendRestoreMembership. Whether the
        /// call suspends or restores is up to the server, based on the body.
        /// </summary>
        public static void SuspendRestoreMembership(Membership membership, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SuspendRestoreMembership, Method.POST);
            request.AddJsonBody(membership);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uses the same DeleteMembership endpoint as DeleteMembership, but with a CourseMemberShip
        /// body, so the server receives a different JSON shape at that address.
        /// </summary>
        public static void DeleteSubMemberMembership(CourseMemberShip membership, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteMembership, Method.POST);
            request.AddJsonBody(membership);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Also posts to DeleteMembership, with a caller-built body. The API key, user token, POS
        /// version and content-type headers are sent, but no client key.
        /// </summary>
        public static void DeleteSubAccountMembership(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteMembership, Method.POST);
            request.AddJsonBody(body);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts the membership as JSON to AddUpdateMembership. One endpoint handles both new and
        /// existing memberships; there is no isAdd flag here.
        /// </summary>
        public static void SaveMembership(Membership membership, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddUpdateMembership, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddJsonBody(membership);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the promo code as JSON to DeletePromoCode with all four standard headers plus the
        /// content type.
        /// </summary>
        public static void DeletePromoCode(PromoCodeInfo promoCode, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeletePromoCode, Method.POST);
            request.AddJsonBody(promoCode);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts the promo code as JSON to SavePromoCode. Unlike AddUpdateCourseUser there is no
        /// add/update switch.
        /// </summary>
        public static void SavePromoCode(PromoCodeInfo promoCode, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SavePromoCode, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddJsonBody(promoCode);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the sub-merchant account as JSON to SaveBraintreeSubMerchantId with all four
        /// standard headers.
        /// </summary>
        public static void UpdateBrainTreeSubMerchantId(BTSubMerchnatIdAccount account, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveBraintreeSubMerchantId, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddJsonBody(account);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the app settings as JSON; GetAppSettings reads them back per course.
        /// </summary>
        public static void SaveAppSettings(AppSettingsInfo account, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveAppSettings, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddJsonBody(account);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// AddQueryParameter puts CourseId in the URL explicitly as a decimal string. For example,
        /// courseId 42 gives "?CourseId=42".
        /// </summary>
        public static void GetAppSettings(long courseId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetAppSettings, Method.GET);
            request.AddQueryParameter("CourseId", courseId.ToString());
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            AddClientKeyHeader(request);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same query shape as GetAppSettings, but it targets GetTeeSheetResources and sends no
        /// client-key header.
        /// </summary>
        public static void GetTeeSheetResources(long courseId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTeeSheetResources, Method.GET);
            request.AddQueryParameter("CourseId", courseId.ToString());
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Shared helper that attaches the client key under the RestConfig.POSClientKey header
        /// name. Requests that skip this call go out without that header.
        /// </summary>
        private static void AddClientKeyHeader(RestRequest request)
        {
            // Reads the "ClientKey" entry from the application's appSettings section on every
            // call; the value is not cached in this class.
            var key = System.Configuration.ConfigurationManager.AppSettings["ClientKey"];
            request.AddHeader(RestConfig.POSClientKey, key);
        }

    }
}

/*
 * Wraps calls to the back-office REST service as static methods. Each one builds a one-off
 * RestSharp client and request, then passes the outcome to a callback the caller supplies. Every
 * method reads the base address, resource paths and auth header names and values from RestConfig
 * at call time, so changing those values affects only later requests. Bodies are turned into JSON
 * with Newtonsoft, except for the SVG upload. Scalar arguments go either into the query string or
 * into placeholders in the resource path. No method waits: ExecuteAsync returns at once, and the
 * callback later receives the IRestResponse.
 */
using System;
using System.Windows;
using Dapper;
using FileHelpers;
using POSApp.Config;
using RestSharp;
using Newtonsoft.Json;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// Sends the caller's object as a JSON body by POST to the customer-class update resource.
        /// Every other method in the class follows this pattern: a fresh client and request on each
        /// call, nothing kept between calls, and no return value.
        /// </summary>
        public static void UpdateCustomerClasses(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateCusomerClasses, Method.POST);

            // SerializeObject accepts any object. A null body becomes the JSON text null rather
            // than an exception, so the server decides what an empty body means.
            string jsonObj = JsonConvert.SerializeObject(body);
            // With ParameterType.RequestBody, RestSharp uses the parameter name as the body's
            // content type. That is why the name here is a MIME type and not a field name.
            request.AddParameter("application/json", jsonObj, ParameterType.RequestBody);
            // The key and token are read from RestConfig on every call and cached nowhere here. If
            // the token is replaced after sign-in, the next request uses the new value.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            // The method returns without blocking, and the callback runs once the exchange ends.
            // Transport failures such as timeouts arrive in the response's status and error
            // fields, not as an exception thrown from this method.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same JSON POST pattern, aimed at the department edit/save resource.
        /// </summary>
        public static void EditSaveDepartmentData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditSaveDepartmentDetails, Method.POST);

            string jsonObj = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonObj, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sends the booking context as eleven query-string parameters on a GET. The price comes
        /// back from the server, and nothing is computed locally.
        /// </summary>
        public static void GetTeeBookingPrice(int customerId, long courseId, long clubId, string reservedTime, int hole, int teebookingId
          , int slotIntervalMinute, bool isOrganiser, int organiserCustomerId, int? teeBookingGroupMemberId, string holeGroup, Action<IRestResponse> callback)
        {

            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookingPrice, Method.GET);
            // For a GET, RestSharp appends each added parameter to the query string under the name
            // exactly as written. For example, customerId 12 and hole 9 give
            // ...customerid=12&...&hole=9.
            request.AddParameter("customerid", customerId);
            request.AddParameter("courseId", courseId);
            request.AddParameter("clubId", clubId);
            // reservedTime goes out as the caller formatted it. This method does no date handling,
            // so the caller must supply the format the endpoint reads.
            request.AddParameter("reservedTime", reservedTime);
            request.AddParameter("hole", hole);
            request.AddParameter("teebookingid", teebookingId);
            request.AddParameter("slotIntervalMinute", slotIntervalMinute);
            request.AddParameter("isOrganiser", isOrganiser);
            request.AddParameter("organiserCustomerId", organiserCustomerId);
            request.AddParameter("teeBookingGroupMemberId", teeBookingGroupMemberId);
            request.AddParameter("holeGroup", holeGroup);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            // The JSON Content-Type header is added even though this GET carries no body. Every
            // request in this class sends the same header block.
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Reads the intervals for one course. RestConfig.TeeTimeInterval serves this GET, the POST
        /// in UpdateTeeTimeInterval and the DELETE in DeleteTeeTimeInterval, so only the HTTP
        /// method tells those operations apart.
        /// </summary>
        public static void GetTeeTimeIntervals(long? courseId, Action<IRestResponse> callback)
        {

            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeTimeInterval, Method.GET);
            request.AddParameter("courseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts the caller's object as JSON to the same interval resource that the GET reads.
        /// </summary>
        public static void UpdateTeeTimeInterval(object body, Action<IRestResponse> callback)
        {

            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeTimeInterval, Method.POST);

            string jsonObj = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonObj, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Lists departments for one club with the club id in the query string. GetCourseDepartment
        /// and the other department calls below put it into a path placeholder instead.
        /// </summary>
        public static void GetDapartmentListForDropDown(long clubId, Action<IRestResponse> callback)
        {

            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetDapartmentListing, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The interval to remove is identified only by the Id parameter on the shared resource,
        /// and no body is sent.
        /// </summary>
        public static void DeleteTeeTimeInterval(long id, Action<IRestResponse> callback)
        {

            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeTimeInterval, Method.DELETE);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// JSON POST to the discount-rule resource. Unlike EditDiscountRuleClassType and the flag
        /// methods, it does not send the POS version header.
        /// </summary>
        public static void PostDiscountRule(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.PostDiscountRule, Method.POST);

            string jsonObj = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonObj, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Despite the Edit name, this is a GET that fetches by Id. It is one of the few methods
        /// that also send the POS version header.
        /// </summary>
        public static void EditDiscountRuleClassType(long? Id, Action<IRestResponse> callback)
        {

            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditDiscountRuleClassType, Method.GET);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Like TeeTimeInterval, the MealCoursing path serves three methods: a GET by club here, a
        /// POST with a body and a DELETE by Id in the two that follow.
        /// </summary>
        public static void GetMealCoursing(long? clubId, Action<IRestResponse> callback)
        {

            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MealCoursing, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts the caller's object as JSON to the shared meal-coursing resource.
        /// </summary>
        public static void UpdateMealCoursing(object body, Action<IRestResponse> callback)
        {

            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MealCoursing, Method.POST);

            string jsonObj = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonObj, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Removes by the Id parameter alone, on the same path the GET and POST use.
        /// </summary>
        public static void DeleteMealCoursing(long id, Action<IRestResponse> callback)
        {

            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.MealCoursing, Method.DELETE);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// This method and the two after it each post a JSON body to their own RestConfig resource,
        /// and differ only in that path.
        /// </summary>
        public static void TeeBookingAddCustomer(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookingAddCustomer, Method.POST);

            string jsonObj = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonObj, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same JSON POST as TeeBookingAddCustomer, sent to the tee-sheet customer resource.
        /// </summary>
        public static void TeeSheetAddCustomer(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeSheetAddCustomer, Method.POST);

            string jsonObj = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonObj, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Same JSON POST, sent to the tee-sheet membership resource.
        /// </summary>
        public static void TeeSheetAddMembership(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeSheetAddMembership, Method.POST);

            string jsonObj = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonObj, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// GETs the club's departments using the RestConfig.Department template, which also serves
        /// SaveDepartment (POST), EditDepartment (PUT) and DeleteDepartment (DELETE).
        /// </summary>
        public static void GetCourseDepartment(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.Department, Method.GET);
            // AddUrlSegment replaces a {ClubId} token in the resource template. If the template
            // holds {ClubId}, clubId 7 fills it with 7; a template without the token is sent
            // unchanged.
            request.AddUrlSegment("ClubId", clubId.ToString());
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Reads data with a POST, carrying the caller's object as a JSON body and the club in the
        /// path.
        /// </summary>
        public static void GetDepartmnetSubDepartmnetForRole(long ClubId, object body,Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetDepartmnetSubDepartmnetForRole, Method.POST);
            string jsonObj = JsonConvert.SerializeObject(body);
            request.AddUrlSegment("ClubId", ClubId.ToString());
            // If the template has a {checkrolesubdepartmnet} token, it is filled with that same
            // literal text. The final path then holds the word exactly as spelled here.
            request.AddUrlSegment("checkrolesubdepartmnet", "checkrolesubdepartmnet");
            request.AddParameter("application/json", jsonObj, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// PUTs the JSON body to the sub-department activation resource, with the club in the path.
        /// </summary>
        public static void UpdateSubDepartmentActive(long clubId, object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateSubDepartmentActive, Method.PUT);
            string jsonObj = JsonConvert.SerializeObject(body);
            request.AddUrlSegment("ClubId", clubId.ToString());
            // Fills an {active} token, if the template has one, with the literal word active.
            request.AddUrlSegment("active", "active");
            request.AddParameter("application/json", jsonObj, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Same PUT shape as UpdateSubDepartmentActive, aimed at the role-level activation
        /// resource.
        /// </summary>
        public static void UpdateSubDepartmentRoleActive(long clubId, object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateSubDepartmentRoleActive, Method.PUT);
            string jsonObj = JsonConvert.SerializeObject(body);
            request.AddUrlSegment("ClubId", clubId.ToString());
            // Fills an {activesubdeartmnet} token with that same literal text, spelled exactly as
            // the template expects it.
            request.AddUrlSegment("activesubdeartmnet", "activesubdeartmnet");
            request.AddParameter("application/json", jsonObj, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// POSTs the JSON body to the shared Department template, with {ClubId} filled the same way
        /// as in the GET above.
        /// </summary>
        public static void SaveDepartment(long clubId, object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.Department, Method.POST);
            string jsonObj = JsonConvert.SerializeObject(body);
            request.AddUrlSegment("ClubId", clubId.ToString());
            request.AddParameter("application/json", jsonObj, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uploads a department file as raw bytes by PUT, and the server does the import. The
        /// callback gets the server's result; nothing here reads or checks the file contents.
        /// </summary>
        public static void BulkImportDepartment(long clubId, string createdBy, string fileName, byte[] fileStream, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // EscapeDataString percent-encodes the name so spaces and reserved characters survive
            // in the query string; for example, "x y&z" becomes "x%20y%26z". A null createdBy
            // throws ArgumentNullException here, before any request is built.
            var escapedCreatedBy = System.Uri.EscapeDataString(createdBy);
            // The path is built by hand. With clubId 5 and the name above it becomes
            // Department/5/ImportDepartment?createdBy=x%20y%26z, so this request uses no
            // RestConfig resource entry.
            var request = new RestRequest(string.Format("Department/{0}/ImportDepartment?createdBy={1}", clubId, escapedCreatedBy), Method.PUT);
            request.AddUrlSegment("ClubId", clubId.ToString());
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // The bytes go out unchanged as the body, and the body parameter's name sets the
            // tab-separated content type. No JSON Content-Type header is added to this request.
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);

            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// PUTs the JSON body to the Department template, filled with the club.
        /// </summary>
        public static void EditDepartment(long clubId, object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.Department, Method.PUT);
            request.AddUrlSegment("ClubId", clubId.ToString());
            string jsonObj = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonObj, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Sends a JSON body with the DELETE and puts only the club into the path, so the body
        /// carries whatever identifies the target.
        /// </summary>
        public static void DeleteDepartment(long clubId, object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.Department, Method.DELETE);
            request.AddUrlSegment("ClubId", clubId.ToString());
            string jsonObj = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonObj, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Sends the JSON body by PUT to a check resource; the callback receives the server's
        /// answer.
        /// </summary>
        public static void CheckSubDepartmentItems(long clubId, object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CheckSubDepartmentItems, Method.PUT);
            request.AddUrlSegment("ClubId", clubId.ToString());
            // Fills a {checkitems} token, if present, with the same literal word.
            request.AddUrlSegment("checkitems", "checkitems");
            string jsonObj = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonObj, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uses the literal path "SvgIcon" instead of a RestConfig entry. UploadSvgIcon and
        /// DeleteSvgIcon share that path.
        /// </summary>
        public static void GetSvgIcons(Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest("SvgIcon", Method.GET);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Reads flags by POSTing the caller's object as JSON, and also sends the POS version
        /// header.
        /// </summary>
        public static void GetActiveMembershipFlags(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetActiveMembershipFlags, Method.POST);
            string jsonObj = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonObj, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Same shape as GetActiveMembershipFlags, aimed at the customer-flag resource.
        /// </summary>
        public static void GetActiveCustomerFlags(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetActiveCustomerFlags, Method.POST);
            string jsonObj = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonObj, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The only PATCH in the class. It sends the JSON body together with the POS version
        /// header.
        /// </summary>
        public static void DeactivateMembershipFlags(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeactivateMembershipFlags, Method.PATCH);
            string jsonObj = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonObj, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the icon to the literal SvgIcon path. Unlike the other methods, its body is built
        /// by RestSharp rather than Newtonsoft.
        /// </summary>
        public static void UploadSvgIcon(object svgIcon, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest("SvgIcon", Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            // AddJsonBody serializes with RestSharp's own default JSON serializer, not
            // Newtonsoft's SerializeObject used elsewhere here. Newtonsoft-specific attributes or
            // settings on the object may therefore not shape this body.
            request.AddJsonBody(svgIcon);
            client.ExecuteAsync(request, callback);
        }
        public static void DeleteSvgIcon(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // AddUrlSegment below fills the {id} token, so id 42 gives SvgIcon/42. The order of
            // the two calls does not matter, because segments are substituted when the request
            // executes.
            var request = new RestRequest("SvgIcon/{id}", Method.DELETE);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            request.AddUrlSegment("id", id.ToString());
            client.ExecuteAsync(request, callback);
        }
    }
}

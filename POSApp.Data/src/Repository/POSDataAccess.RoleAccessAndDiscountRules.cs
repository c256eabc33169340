/*
 * Wraps POS server REST calls for tee bookings, reconcile product updates, reservation repetition,
 * role-based access lists, discount rules, event floor plans and role settings. Each call is a
 * static method that builds one RestSharp request and returns at once. Every method reads its
 * resource path, API key and user token, and all but one the POS version, from RestConfig at call
 * time, so a token changed before a call is the one that gets sent. Read and delete methods send
 * their arguments as request parameters, while save and update methods turn a caller object into a
 * JSON body with Json.NET. Most methods create a fresh RestClient on RestConfig.EndPoint and call
 * ExecuteAsync, but the role save methods pass the request to RequestAPI; no state is kept between
 * calls and results reach callers only through the callback.
 */
using System;
using RestSharp;
using static POSApp.Data.Repository.Utility;
using POSApp.Config;
using System.Dynamic;
using System.Net;
using Newtonsoft.Json;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {

        #region POS REST and Cloud DB APIs

        #region Reservation Tee Bookings

        /// <summary>
        /// Fetches tee bookings for one course, starting at dt and running to an optional ToDate.
        /// Only the calendar day of each date is sent, so the time part of either argument has no
        /// effect on the request.
        /// </summary>
        public static void GetReservationTeeBookings(DateTime dt, DateTime? ToDate, long courseId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetReservationTeeBookings, Method.GET);
            // The zero-padded year-month-day format drops the time, so an evening dt and midnight
            // of the same day produce the same parameter.
            request.AddParameter("date", dt.ToString("yyyy-MM-dd"));
            // When ToDate has no value, the null-conditional operator yields a null string instead
            // of throwing, and that null is passed on as the parameter value.
            request.AddParameter("ToDate", ToDate?.ToString("yyyy-MM-dd"));
            request.AddParameter("courseId", courseId);
            // Header values are read from RestConfig when the request is built, so whatever key
            // and token are current at this moment are the ones sent.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // ExecuteAsync returns before the response arrives, so callers must do all follow-up
            // work, including status checks, inside the callback, which receives the
            // IRestResponse.
            client.ExecuteAsync(request, callback);
        }

        #endregion Reservation Tee Bookings

		#region Reconcile Web Call

		/// <summary>
		/// Posts reconcile results for products. The body can be any object Json.NET can serialise,
		/// and no shape is checked here.
		/// </summary>
		public static void UpdateProductsFromReconcile(object body, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(RestConfig.EndPoint);
			var request = new RestRequest(RestConfig.UpdateProductsFromReconcile, Method.POST);
			// The object is serialised to a string now, so changes the caller makes to it after
			// this call do not reach the request; a null body becomes the JSON literal null.
			var jsonsendbody = Newtonsoft.Json.JsonConvert.SerializeObject(body);
			// For a RequestBody parameter, RestSharp uses the parameter name as the content type
			// of the body, which is why the name is a media type and not a field name.
			request.AddParameter("application/json", jsonsendbody, ParameterType.RequestBody);
			request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
			request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
			request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
			request.AddHeader("Content-Type", "application/json");
			client.ExecuteAsync(request, callback);
		}
		#endregion Reconcile Web Call

		#region Reservation Repeition

		/// <summary>
		/// Looks up a resources type name by a single numeric id sent as a request parameter.
		/// </summary>
		public static void GetResourcesTypeName(long id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetResourcesTypeName, Method.GET);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }
        /// <summary>
        /// Adds reservation repetition data. It uses the same serialisation and headers as the
        /// update call below, and differs only in the resource path, so the caller chooses between
        /// add and update by choosing the method.
        /// </summary>
        public static void AddReservationsRepeatitionData(object Body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddReservationsRepeationData, Method.POST);
            var jsonsendbody = Newtonsoft.Json.JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonsendbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Updates reservation repetition data. It is also a POST; only the resource path separates
        /// it from the add call above.
        /// </summary>
        public static void UpdateReservationsRepeatitionData(object Body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateReservationsRepeationData, Method.POST);
            var jsonsendbody = Newtonsoft.Json.JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonsendbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }


        #endregion Reservation Repeition

        #region UserMgt

        /// <summary>
        /// Lists role department entries for a role. clubId may be null, and roleId is always sent.
        /// </summary>
        public static void GetRoleDepartmentList(long? clubId, long roleId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetRoleDepartmentList, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("roleId", roleId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// No RestClient is created here; RequestAPI receives the finished request and the callback
        /// and is responsible for sending it. No explicit Content-Type header is added, so the body
        /// parameter name is what marks the body as JSON.
        /// </summary>
        public static void SaveRoleDepartment(object requestBody, Action<IRestResponse> callback)
        {
            // Serialising happens before the request exists, so a serialisation exception is
            // thrown to the caller and no request is made.
            var jsonRequestBody = JsonConvert.SerializeObject(requestBody);
            var request = new RestRequest(RestConfig.SaveRoleDepartment, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("application/json", jsonRequestBody, ParameterType.RequestBody);
            RequestAPI(request, callback);

        }
        /// <summary>
        /// Deletes one role department entry. The id is nullable and is passed through as given.
        /// </summary>
        public static void DeleteRoleDepartmentById(long? id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteRoleDepartment, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

		#endregion UserMgt

		#region Open Tee Times

		/// <summary>
		/// Asks for a tee group booking price. reservedTime and endTime are plain strings passed
		/// through unchanged, with no parsing or format check here. teeGroupBookingId may be null.
		/// Unlike the other methods in this class, this one sends no POS version header.
		/// </summary>
		public static void GetTeeGroupBookingPrice(long courseId, string reservedTime, string endTime, int hole, long? teeGroupBookingId, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(RestConfig.EndPoint);
			var request = new RestRequest(RestConfig.TeeGroupBookingPrice, Method.GET);
			request.AddParameter("courseId", courseId);
			request.AddParameter("reservedTime", reservedTime);
			request.AddParameter("endTime", endTime);
			request.AddParameter("hole", hole);
			request.AddParameter("teeGroupBookingId", teeGroupBookingId);
			request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
			request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
			request.AddHeader("Content-Type", "application/json");
			client.ExecuteAsync(request, callback);
		}
		#endregion Open Tee Times


		#region Discount Rules
		/// <summary>
		/// Lists discount rules for a club, optionally narrowed by class type when classTypeId has
		/// a value.
		/// </summary>
		public static void GetDiscountRules(long? classTypeId, long clubId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetDiscountRuleList, Method.GET);
            request.AddParameter("classTypeId", classTypeId);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves a discount rule by posting the serialised requestBody; which fields the server
        /// reads depends on the object the caller passes in.
        /// </summary>
        public static void UpdateDiscountRules(object requestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DiscountRuleSave, Method.POST);
            var jsonRequestBody = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", jsonRequestBody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes a discount rule. It takes a non-nullable id, unlike the role delete methods,
        /// which accept long?.
        /// </summary>
        public static void DeleteDiscountRules(long id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteDiscountRule, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

		#endregion Discount Rules

		#region Customer Discount Rules

		/// <summary>
		/// Reads customer discount rules for one customer on one course; both ids are required
		/// longs.
		/// </summary>
		public static void GetCustomereDiscountRuleList(long customerID, long courseId, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(RestConfig.EndPoint);
			var request = new RestRequest(RestConfig.GetCustomerDiscountRuleList, Method.GET);
			request.AddParameter("customerID", customerID);
			request.AddParameter("courseId", courseId);
			request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
			request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
			request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
			client.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// Sends the same customerID and courseId parameters as the list call above but to a
		/// different resource path, so the two calls differ only in the endpoint they hit.
		/// </summary>
		public static void GetInterpretedCustDiscountRuleList(long customerID, long courseId, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(RestConfig.EndPoint);
			var request = new RestRequest(RestConfig.GetInterpretedCustDiscountRuleList, Method.GET);
			request.AddParameter("customerID", customerID);
			request.AddParameter("courseId", courseId);
			request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
			request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
			request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
			client.ExecuteAsync(request, callback);
		}
		/// <summary>
		/// Saves customer discount rules with the same JSON body pattern as the club-level discount
		/// rule save.
		/// </summary>
		public static void UpdateCustomereDiscountRules(object requestBody, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(RestConfig.EndPoint);
			var request = new RestRequest(RestConfig.CustomerDiscountRuleSave, Method.POST);
			var jsonRequestBody = JsonConvert.SerializeObject(requestBody);
			request.AddParameter("application/json", jsonRequestBody, ParameterType.RequestBody);
			request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
			request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
			request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");
			client.ExecuteAsync(request, callback);
		}
		/// <summary>
		/// Removes one customer discount rule by its id.
		/// </summary>
		public static void DeleteCustomereDiscountRules(long id, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(RestConfig.EndPoint);
			var request = new RestRequest(RestConfig.CustomerDiscountRuleDelete, Method.DELETE);
			request.AddParameter("id", id);
			request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
			request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
			request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
			client.ExecuteAsync(request, callback);
		}

		#endregion Customer Discount Rules

		#region Floor Plan API's

		/// <summary>
		/// Fetches the floor plan for an event. Both ids are nullable, and the parameter names keep
		/// their capital letters, so renaming them would change the keys the server receives.
		/// </summary>
		public static void GetFloorPlanForEvent(long? ClubId, long? EventId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetFloorPlanForEvent, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddParameter("EventId", EventId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);

        }
        /// <summary>
        /// Saves an event floor plan as a JSON body built from the caller's object.
        /// </summary>
        public static void SaveEventFloorPlan(object Body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveEventFloorPlan, Method.POST);
            var jsonsendbody = Newtonsoft.Json.JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonsendbody, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes a floor plan by eventId, not by a floor plan id, so the request targets whatever
        /// the server ties to that event.
        /// </summary>
        public static void DeleteEventFloorPlan(long eventId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteEventFloorPlan, Method.DELETE);
            request.AddParameter("eventId", eventId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

		#endregion Floor Plan API's


		#region POS Settings

		#region RoleTerminalLocation

		/// <summary>
		/// Lists terminal location entries for a role. clubId may be null, while roleId is
		/// required.
		/// </summary>
		public static void GetRoleTerminalLocationList(long? clubId, long roleId, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(RestConfig.EndPoint);
			var request = new RestRequest(RestConfig.GetRoleTerminalLocationList, Method.GET);
			request.AddParameter("clubId", clubId);
			request.AddParameter("roleId", roleId);
			request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
			request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
			request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
			request.AddParameter("Content-Type", "application/json");
			client.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// Like the role department save, it hands the request to RequestAPI and relies on the body
		/// parameter name for the JSON content type.
		/// </summary>
		public static void SaveRoleTerminalLocation(object requestBody, Action<IRestResponse> callback)
		{
			var jsonRequestBody = JsonConvert.SerializeObject(requestBody);
			var request = new RestRequest(RestConfig.SaveRoleTerminalLocation, Method.POST);
			request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
			request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
			request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
			request.AddParameter("application/json", jsonRequestBody, ParameterType.RequestBody);
			RequestAPI(request, callback);

		}
		/// <summary>
		/// Deletes a role terminal location entry by a nullable id.
		/// </summary>
		public static void DeleteRoleTerminalLocationById(long? id, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(RestConfig.EndPoint);
			var request = new RestRequest(RestConfig.DeleteRoleTerminalLocation, Method.DELETE);
			request.AddParameter("id", id);
			request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
			request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
			request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
			client.ExecuteAsync(request, callback);
		}
		#endregion RoleTerminalLocation		
		
		#region RoleManagementCompanySubGroup

		/// <summary>
		/// Lists company subgroups scoped to a role. The call below lists them for a management
		/// company instead, so the two differ in both the path and the key they filter by.
		/// </summary>
		public static void GetRoleManagementCompanySubGroupList(long roleId, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(RestConfig.EndPoint);
			var request = new RestRequest(RestConfig.GetRoleManagementCompanySubGroupList, Method.GET);
			request.AddParameter("roleId", roleId);
			request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
			request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
			request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
			request.AddParameter("Content-Type", "application/json");
			client.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// Lists subgroups for one management company; the parameter name ManagementCompanyId is
		/// sent with its capital letters.
		/// </summary>
		public static void GetManagementCompanySubGroupList(long ManagementCompanyId, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(RestConfig.EndPoint);
			var request = new RestRequest(RestConfig.GetManagementCompanySubGroupList, Method.GET);
			request.AddParameter("ManagementCompanyId", ManagementCompanyId);
			request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
			request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
			request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
			request.AddParameter("Content-Type", "application/json");
			client.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// IsAdd selects the resource path: true posts to the add path, and false posts to the edit
		/// path with exactly the request the edit method below builds. The body and headers are the
		/// same in both cases.
		/// </summary>
		public static void SaveRoleManagementCompanySubGroupList(object requestBody, bool IsAdd, Action<IRestResponse> callback)
		{
			var jsonRequestBody = JsonConvert.SerializeObject(requestBody);
			// The path is fixed when the request is constructed, so IsAdd cannot be changed for
			// this request afterwards.
			var request = new RestRequest(IsAdd ? RestConfig.AddRoleManagementCompanySubGroupList : RestConfig.EditRoleManagementCompanySubGroupList, Method.POST);
			request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
			request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
			request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
			request.AddParameter("application/json", jsonRequestBody, ParameterType.RequestBody);
			RequestAPI(request, callback);

		}
		/// <summary>
		/// Builds the same request as SaveRoleManagementCompanySubGroupList does with IsAdd set to
		/// false.
		/// </summary>
		public static void EditRoleManagementCompanySubGroupList(object requestBody, Action<IRestResponse> callback)
		{
			var jsonRequestBody = JsonConvert.SerializeObject(requestBody);
			var request = new RestRequest(RestConfig.EditRoleManagementCompanySubGroupList, Method.POST);
			request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
			request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
			request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
			request.AddParameter("application/json", jsonRequestBody, ParameterType.RequestBody);
			RequestAPI(request, callback);

		}
		/// <summary>
		/// Deletes one role company subgroup link by a nullable id through a new RestClient, not
		/// through RequestAPI.
		/// </summary>
		public static void DeleteRoleManagementCompanySubGroup(long? id, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(RestConfig.EndPoint);
			var request = new RestRequest(RestConfig.DeleteRoleManagementCompanySubGroup, Method.DELETE);
			request.AddParameter("id", id);
			request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
			request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
			request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
			client.ExecuteAsync(request, callback);
		}
		#endregion RoleManagementCompanySubGroup		
		
		#region AdditionalRoles

		/// <summary>
		/// Lists additional roles for an admin user, optionally within a club when clubId has a
		/// value.
		/// </summary>
		public static void GetAdditionalRolesList(long? clubId, long adminUserId, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(RestConfig.EndPoint);
			var request = new RestRequest(RestConfig.GetAdditionalRolesList, Method.GET);
			request.AddParameter("clubId", clubId);
			request.AddParameter("adminUserId", adminUserId);
			request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
			request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
			request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
			request.AddParameter("Content-Type", "application/json");
			client.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// Saves additional roles through RequestAPI, following the same body and header pattern as
		/// the other role save methods.
		/// </summary>
		public static void SaveAdditionalRoles(object requestBody, Action<IRestResponse> callback)
		{
			var jsonRequestBody = JsonConvert.SerializeObject(requestBody);
			var request = new RestRequest(RestConfig.SaveAdditionalRoles, Method.POST);
			request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
			request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
			request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
			request.AddParameter("application/json", jsonRequestBody, ParameterType.RequestBody);
			RequestAPI(request, callback);

		}
		/// <summary>
		/// Deletes an additional role entry by a nullable id with a DELETE request that carries no
		/// body.
		/// </summary>
		public static void DeleteAdditionalRoles(long? id, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(RestConfig.EndPoint);
			var request = new RestRequest(RestConfig.DeleteAdditionalRoles, Method.DELETE);
			request.AddParameter("id", id);
			request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
			request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
			request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
			client.ExecuteAsync(request, callback);
		}


		#endregion AdditionalRoles

		#endregion POS Settings

		#endregion POS REST and Cloud DB APIs

	}
}

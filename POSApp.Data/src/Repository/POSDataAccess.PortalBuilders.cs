/*
 * Wraps server endpoints for reports, portal and mobile app builder sections, payment types,
 * customer tags, order lists and identifiers as static HTTP calls whose results arrive through a
 * callback. Each method creates a new RestClient against RestConfig.EndPoint and picks its
 * endpoint path from RestConfig. GET and DELETE calls attach request parameters, while POST calls
 * send a JSON body serialized with Newtonsoft. Every method then adds the header names and values
 * read from the static RestConfig and starts ExecuteAsync. No state is kept between calls, so no
 * call order is required, but RestConfig must be filled in before any method runs.
 */
using POSApp.Config;
using System;
using System.Net;
using Newtonsoft.Json;
using System.Windows;
using System.Threading;
using RestSharp;

namespace POSApp.Data.Repository
{
	public partial class POSDataAccess : BasePosDataAccess
	{
		/// <summary>
		/// Queries one page of failed wallet payments for a club. The club id goes out under the
		/// query name courseId and pageIndex under page, so the server-side names differ from the
		/// C# parameter names. Date strings are forwarded unchanged, so any format the server
		/// expects must already be applied by the caller. RestSharp reports transport failures
		/// through the response's ResponseStatus and ErrorException instead of throwing, so the
		/// callback must check those as well as StatusCode.
		/// </summary>
		public static RestRequestAsyncHandle GetPaymentsFailedThroughWallet(long clubId, string startDate, string endDate, long pageIndex, long pageSize, Action<IRestResponse> callback)
		{
			// A fresh client is built on every call and nothing is cached, so a changed
			// RestConfig.EndPoint takes effect on the next request.
			RestClient restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
			IRestRequest restRequest = new RestRequest(POSApp.Config.RestConfig.GetPaymentsFailedThroughWallet, Method.GET);
			// With Method.GET, RestSharp appends default-type parameters to the URL as a query
			// string, for example ?courseId=12&startDate=...&page=1&pageSize=50.
			restRequest.AddParameter("courseId", clubId);
			restRequest.AddParameter("startDate", startDate);
			restRequest.AddParameter("endDate", endDate);
			restRequest.AddParameter("page", pageIndex);
			restRequest.AddParameter("pageSize", pageSize);
			// Header values are read from the static RestConfig when the request is built, so a
			// user token changed after this point does not reach a request already started.
			restRequest.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			restRequest.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			restRequest.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			restRequest.AddHeader("Content-Type", "application/json");
			// Returns at once with a handle the caller can use to abort; the callback runs later,
			// when a response or a failure arrives.
			return restClient.ExecuteAsync(restRequest, callback);
		}
		/// <summary>
		/// Fetches one page of the customer flag report. Page and PageSize are nullable here and
		/// are passed straight through, and the query names keep their own capitalisation (ClubId,
		/// Page, PageSize), unlike the lowercase names in the wallet report above.
		/// </summary>
		public static RestRequestAsyncHandle GetCustomersFlagReport(long ClubId, string StartDate, string EndDate, long? Page, long? PageSize, Action<IRestResponse> callback)
		{
			RestClient restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
			IRestRequest restRequest = new RestRequest(POSApp.Config.RestConfig.GetCustomersFlagReport, Method.GET);
			restRequest.AddParameter("ClubId", ClubId);
			restRequest.AddParameter("startDate", StartDate);
			restRequest.AddParameter("endDate", EndDate);
			restRequest.AddParameter("Page", Page);
			restRequest.AddParameter("PageSize", PageSize);
			restRequest.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			restRequest.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			restRequest.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			restRequest.AddHeader("Content-Type", "application/json");
			return restClient.ExecuteAsync(restRequest, callback);
		}


		/// <summary>
		/// Requests the customer flag export for a date range without paging, so the server
		/// receives only clubId, startDate and endDate. The callback gets the raw response, whose
		/// content the caller must interpret.
		/// </summary>
		public static RestRequestAsyncHandle GetCustomerFlagExport(long ClubId, string StartDate, string EndDate, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(POSApp.Config.RestConfig.EndPoint);
			IRestRequest request = new RestRequest(POSApp.Config.RestConfig.GetExportCustomersFlag, Method.GET);
			request.AddParameter("clubId", ClubId);
			request.AddParameter("startDate", StartDate);
			request.AddParameter("endDate", EndDate);
			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");
			CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
			return client.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// Fetches the member portal builder sections for one club, sending the club id as the only
		/// query parameter. The fetch, update, save-default and delete calls for the member portal
		/// each use their own RestConfig path, so changing one path does not move the others.
		/// </summary>
		public static RestRequestAsyncHandle GetMemberPortalBuilder(long clubId, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(POSApp.Config.RestConfig.EndPoint);
			IRestRequest request = new RestRequest(POSApp.Config.RestConfig.GetClubMemberPortalSection, Method.GET);
			request.AddParameter("clubId", clubId);
			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");
			CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
			return client.ExecuteAsync(request, callback);
		}


		/// <summary>
		/// Same request shape as GetMemberPortalBuilder, aimed at the customer portal section path;
		/// the club id is the only query parameter.
		/// </summary>
		public static RestRequestAsyncHandle GetCustomerPortalBuilder(long clubId, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(POSApp.Config.RestConfig.EndPoint);
			IRestRequest request = new RestRequest(POSApp.Config.RestConfig.GetClubCustomerPortalSection, Method.GET);
			request.AddParameter("clubId", clubId);
			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");
			CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
			return client.ExecuteAsync(request, callback);
		}


		/// <summary>
		/// Same request shape as the two portal fetches above, aimed at the mobile app section
		/// path, with the club id as the only filter.
		/// </summary>
		public static RestRequestAsyncHandle GetMobileAppBuilder(long clubId, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(POSApp.Config.RestConfig.EndPoint);
			IRestRequest request = new RestRequest(POSApp.Config.RestConfig.GetClubMobileAppSection, Method.GET);
			request.AddParameter("clubId", clubId);
			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");
			CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
			return client.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// Lists payment types for a club, optionally narrowed by terminal and terminal location.
		/// Both filters are nullable and are not checked here, so whether to pass null is the
		/// caller's choice.
		/// </summary>
		public static RestRequestAsyncHandle GetPaymentTypesList( long clubId, int? TerminalId, long? TerminalLocationId, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(POSApp.Config.RestConfig.EndPoint);
			IRestRequest request = new RestRequest(POSApp.Config.RestConfig.GetPaymentTypesList, Method.GET);
			request.AddParameter("clubId", clubId);
			request.AddParameter("TerminalId", TerminalId);
			request.AddParameter("TerminalLocationId", TerminalLocationId);

			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");
			CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
			return client.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// Uses the same club filter and header set as GetPaymentTypesList, but keeps only the
		/// terminal filter and calls a separate endpoint path.
		/// </summary>
		public static RestRequestAsyncHandle GetPaymentTypesByUserPreference(long clubId, int? TerminalId, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(POSApp.Config.RestConfig.EndPoint);
			IRestRequest request = new RestRequest(POSApp.Config.RestConfig.GetPaymentTypesByUserPreference, Method.GET);
			request.AddParameter("clubId", clubId);
			request.AddParameter("TerminalId", TerminalId);

			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");
			CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
			return client.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// Posts an arbitrary object to the member portal update endpoint. Newtonsoft's default
		/// settings are used, so property names go out exactly as declared on the object's type,
		/// and a null object becomes the JSON literal null. The method returns void, so the caller
		/// gets no handle and learns the outcome only through the callback.
		/// </summary>
		public static void UpdateMemberPortalBuilder(object requestBody, Action<IRestResponse> callback)
		{
			var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
			var request = new RestRequest(POSApp.Config.RestConfig.UpdateClubMemberPortalSection, Method.POST);
			// Serialization runs synchronously on the caller's thread before the request starts,
			// so an object Newtonsoft cannot serialize throws here instead of reaching the
			// callback.
			var body = JsonConvert.SerializeObject(requestBody);
			// A RequestBody parameter named with a content type makes RestSharp send the string as
			// the body with that content type. It is the only parameter, so nothing goes into the
			// query string.
			request.AddParameter("application/json", body, ParameterType.RequestBody);
			// This request carries the API key and user token headers but no POS version header.
			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader("Content-Type", "application/json");
			var response = restClient.ExecuteAsync(request, callback);
		}



		/// <summary>
		/// Same POST shape as UpdateMemberPortalBuilder, differing only in the endpoint path. The
		/// body type is not checked here, so the caller must pass whatever shape that endpoint
		/// expects.
		/// </summary>
		public static void SaveDefaultClubMemberPortalSection(object requestBody, Action<IRestResponse> callback)
		{
			var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
			var request = new RestRequest(POSApp.Config.RestConfig.SaveDefaultClubMemberPortalSection, Method.POST);
			var body = JsonConvert.SerializeObject(requestBody);
			request.AddParameter("application/json", body, ParameterType.RequestBody);
			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader("Content-Type", "application/json");
			var response = restClient.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// Customer portal counterpart of UpdateMemberPortalBuilder: the object is serialized to a
		/// JSON body, and the request is sent with the API key and user token headers only.
		/// </summary>
		public static void UpdateCustomerPortalBuilder(object requestBody, Action<IRestResponse> callback)
		{
			var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
			var request = new RestRequest(POSApp.Config.RestConfig.UpdateClubCustomerPortalSection, Method.POST);
			var body = JsonConvert.SerializeObject(requestBody);
			request.AddParameter("application/json", body, ParameterType.RequestBody);
			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader("Content-Type", "application/json");
			var response = restClient.ExecuteAsync(request, callback);
		}


		/// <summary>
		/// Same POST pattern as SaveDefaultClubMemberPortalSection, sent to the customer portal's
		/// save-default path.
		/// </summary>
		public static void SaveDefaultClubCustomerPortalSection(object requestBody, Action<IRestResponse> callback)
		{
			var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
			var request = new RestRequest(POSApp.Config.RestConfig.SaveDefaultClubCustomerPortalSection, Method.POST);
			var body = JsonConvert.SerializeObject(requestBody);
			request.AddParameter("application/json", body, ParameterType.RequestBody);
			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader("Content-Type", "application/json");
			var response = restClient.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// Fetches tags for one customer in one club through two query parameters, with the
		/// customer id under the lowercase name customerid. No handle is returned, so the caller
		/// cannot abort this request.
		/// </summary>
		public static void GetCustomerTags(long customerId, long clubId, Action<IRestResponse> callback)
		{
			var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
			var request = new RestRequest(POSApp.Config.RestConfig.GetCustomerTags, Method.GET);

			request.AddParameter("customerid", customerId);
			request.AddParameter("clubId", clubId);

			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader("Content-Type", "application/json");

			var response = restClient.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// Although this call reads data, it uses POST and sends its criteria as a JSON body built
		/// from the given object. Which filters the server receives is therefore set by that
		/// object's serialized properties, not by query parameters. Unlike the tag update and
		/// delete calls, it returns the handle.
		/// </summary>
		public static RestRequestAsyncHandle GetClubCustomerTags(object body, Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(POSApp.Config.RestConfig.EndPoint);
			IRestRequest request = new RestRequest(POSApp.Config.RestConfig.GetClubCustomerTags, Method.POST);

			var jsonBody = JsonConvert.SerializeObject(body);

			request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);

			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");

			return client.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// Serializes the given object and posts it to the club customer tag update path. The
		/// result reaches the caller only through the callback.
		/// </summary>
		public static void UpdateClubCustomerTags(object requestBody, Action<IRestResponse> callback)
		{
			var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
			var request = new RestRequest(POSApp.Config.RestConfig.UpdateClubCustomerTags, Method.POST);
			var body = JsonConvert.SerializeObject(requestBody);
			request.AddParameter("application/json", body, ParameterType.RequestBody);
			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader("Content-Type", "application/json");
			restClient.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// Deletes one club customer tag by id with an HTTP DELETE. The id travels as a named
		/// request parameter, not as a URL segment, so it is not substituted into any {id}
		/// placeholder in the RestConfig path.
		/// </summary>
		public static void DeleteClubCustomerTags(long id, Action<IRestResponse> callback)
		{
			var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
			var request = new RestRequest(POSApp.Config.RestConfig.DeleteClubCustomerTags, Method.DELETE);
			request.AddParameter("id", id);

			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");

			restClient.ExecuteAsync(request, callback);
		}

		

		/// <summary>
		/// Mobile app counterpart of the portal update calls: the same serialized JSON body, the
		/// API key and user token headers, and its own endpoint path.
		/// </summary>
		public static void UpdateMobileAppBuilder(object requestBody, Action<IRestResponse> callback)
		{
			var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
			var request = new RestRequest(POSApp.Config.RestConfig.UpdateClubMobileAppSection, Method.POST);
			var body = JsonConvert.SerializeObject(requestBody);
			request.AddParameter("application/json", body, ParameterType.RequestBody);
			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader("Content-Type", "application/json");
			restClient.ExecuteAsync(request, callback);
		}


		/// <summary>
		/// Posts the serialized payment type changes. Any terminal or club scoping must be carried
		/// inside the body object, because no query parameters are added.
		/// </summary>
		public static void UpdatePaymentTypes(object requestBody, Action<IRestResponse> callback)
		{
			var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
			var request = new RestRequest(POSApp.Config.RestConfig.UpdatePaymentType, Method.POST);
			var body = JsonConvert.SerializeObject(requestBody);
			request.AddParameter("application/json", body, ParameterType.RequestBody);
			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader("Content-Type", "application/json");
			restClient.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// Posts a filter object to fetch on-demand order history. Any paging or filtering fields
		/// live inside the serialized body, so their names come from the object's type.
		/// </summary>
		public static void GetOnDemandOrderHistoryList(object Body, Action<IRestResponse> callback)
		{
			var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
			var request = new RestRequest(POSApp.Config.RestConfig.GetOnDemandOrderHistoryList, Method.POST);
			

			var jsonBody = JsonConvert.SerializeObject(Body);


			request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);


			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");
			restClient.ExecuteAsync(request, callback);

		}

		/// <summary>
		/// Same pattern for the GetReoprnOrdersList path: the body is serialized from the given
		/// object, and the full header set, including the POS version, is sent.
		/// </summary>
		public static void GetReoprnOrdersList(object Body, Action<IRestResponse> callback)
		{
			var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
			var request = new RestRequest(POSApp.Config.RestConfig.GetReoprnOrdersList, Method.POST);
			

			var jsonBody = JsonConvert.SerializeObject(Body);


			request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);


			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");
			restClient.ExecuteAsync(request, callback);

		}
		/// <summary>
		/// Same body-and-headers pattern as the two order list calls above, aimed at the
		/// GetRemoveAllList path.
		/// </summary>
		public static void GetRemoveAllList(object Body, Action<IRestResponse> callback)
		{
			var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
			var request = new RestRequest(POSApp.Config.RestConfig.GetRemoveAllList, Method.POST);


			var jsonBody = JsonConvert.SerializeObject(Body);


			request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);


			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");
			restClient.ExecuteAsync(request, callback);

		}

		


		/// <summary>
		/// Queries members by club and course membership, both nullable and passed through
		/// unchanged. The method returns void, so unlike the identifier calls below, the caller
		/// gets no handle for aborting.
		/// </summary>
		public static void GetMemberForFilter(long? clubId, long? courseMembershipId, Action<IRestResponse> callback)
		{
			var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
			var request = new RestRequest(POSApp.Config.RestConfig.MemberForFilter, Method.GET);

			request.AddParameter("clubId", clubId);
			request.AddParameter("courseMembershipId", courseMembershipId);

			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");

			CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

			RestRequestAsyncHandle asyncHandle = restClient.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// Fetches identifiers with no query parameters, so the result depends only on the endpoint
		/// path and the headers sent, such as the user token.
		/// </summary>
		public static RestRequestAsyncHandle GetIdentifiersList(Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(POSApp.Config.RestConfig.EndPoint);
			IRestRequest request = new RestRequest(POSApp.Config.RestConfig.GetIdentifiersList, Method.GET);

			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");

			CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
			return client.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// Identical to GetIdentifiersList except for the endpoint path; the three identifier calls
		/// differ only in which configured path they hit.
		/// </summary>
		public static RestRequestAsyncHandle GetIdentifiersList2(Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(POSApp.Config.RestConfig.EndPoint);
			IRestRequest request = new RestRequest(POSApp.Config.RestConfig.GetIdentifiersList2, Method.GET);

			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");

			CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
			return client.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// Third variant of the identifier fetch, differing from the other two only in using
		/// RestConfig.GetIdentifiersLst as its path.
		/// </summary>
		public static RestRequestAsyncHandle GetIdentifiersLst(Action<IRestResponse> callback)
		{
			RestClient client = new RestClient(POSApp.Config.RestConfig.EndPoint);
			IRestRequest request = new RestRequest(POSApp.Config.RestConfig.GetIdentifiersLst, Method.GET);

			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");

			CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
			return client.ExecuteAsync(request, callback);
		}

		/// <summary>
		/// Deletes a member portal builder entry by id. The id is sent as a named request
		/// parameter, and the outcome, including a failed delete, is seen only in the callback's
		/// response.
		/// </summary>
		public static void DeleteMemberPortalBuilder(long id, Action<IRestResponse> callback)
		{
			var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
			var request = new RestRequest(POSApp.Config.RestConfig.DeleteMemberPortalBuilder, Method.DELETE);
			request.AddParameter("id", id);

			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");

			restClient.ExecuteAsync(request, callback);
		}


		/// <summary>
		/// Customer portal counterpart of DeleteMemberPortalBuilder, with the same id parameter and
		/// full header set.
		/// </summary>
		public static void DeleteCustomerPortalBuilder(long id, Action<IRestResponse> callback)
		{
			var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
			var request = new RestRequest(POSApp.Config.RestConfig.DeleteCustomerPortalBuilder, Method.DELETE);
			request.AddParameter("id", id);

			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");

			restClient.ExecuteAsync(request, callback);
		}


		/// <summary>
		/// Mobile app counterpart of the portal delete calls. Nothing is returned, so the callback
		/// is the only way to confirm the deletion.
		/// </summary>
		public static void DeleteMobileAppBuilder(long id, Action<IRestResponse> callback)
		{
			var restClient = new RestClient(POSApp.Config.RestConfig.EndPoint);
			var request = new RestRequest(POSApp.Config.RestConfig.DeleteMobileAppBuilder, Method.DELETE);
			request.AddParameter("id", id);

			request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
			request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
			request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
			request.AddHeader("Content-Type", "application/json");

			restClient.ExecuteAsync(request, callback);
		}
	}
}

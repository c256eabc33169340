/*
 * Wraps the back-end REST API for card-terminal settings, membership charge settings, posts and
 * banners, pricing and discount schedules, inventory barcodes, tip sharing and purchase history.
 * Every method follows one pattern: it builds a fresh RestClient for RestConfig.EndPoint and a
 * RestRequest for a resource path taken from RestConfig, attaches its arguments as request
 * parameters or as a JSON body, adds the API key and user-token headers, and starts ExecuteAsync.
 * No method waits for the reply or inspects it, so the caller's callback must read and check the
 * IRestResponse. The methods share no state beyond RestConfig, so they can be called in any order
 * and alongside one another.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;
using FileHelpers;
using System.Linq;
using RestSharp;
using POSApp.Config;
using Newtonsoft.Json;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {

        #region CardConnect settings
        /// <summary>
        /// Card Connect Setting
        /// </summary>
        public static void CardConnectSetting(long clubId, long? terminalId, Action<IRestResponse> callback)
        {
            // Starts a GET that puts clubId and terminalId in the query string and then returns at
            // once. The callback receives the response when it arrives, so any code that needs the
            // settings must run inside the callback. RestSharp reports a network failure through
            // the response's status and error fields passed to the callback, not as an exception
            // from this method.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CardConnectSetting, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("terminalId", terminalId);
            // The key, token and version values are read from RestConfig each time the method
            // runs, so a change made there applies to every later request.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // A Content-Type header is set even on requests that carry no body. Every method in
            // this class does the same except AddPostPhoto.
            request.AddHeader("Content-Type", "application/json");
            // The handle that ExecuteAsync returns is dropped here, so the callback is the
            // caller's only link to this request.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Get CardConnect Verify Accounts
        /// </summary>
        public static void GetCardConnectVerifyAccounts(long? ClubId, Action<IRestResponse> callback)
        {
            // Same GET pattern with a single clubId query parameter. ClubId is nullable and is
            // passed through without a check.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCardConnectVerifyAccounts, Method.GET);
            request.AddParameter("clubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Save Card Connect Setting
        /// </summary>
        public static void SaveCardConnectSetting(object body, Action<IRestResponse> callback)
        {
            // The body is serialized with Newtonsoft's default settings, so property names go out
            // as the object's type declares them or as its JSON attributes rename them. A null
            // body is sent as the literal text null.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveCardConnectSetting, Method.POST);
            string jsonString = JsonConvert.SerializeObject(body);
            // For a RequestBody parameter, RestSharp uses the name, here application/json, as the
            // body's content type and the string as the body itself.
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Clover settings
        /// <summary>
        /// Clover Connect Setting
        /// </summary>
        public static void CloverConnectSetting(long clubId, long? terminalId, Action<IRestResponse> callback)
        {
            // Mirrors CardConnectSetting and differs only in the resource path. clubId is
            // required, while terminalId may be null.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.CloverConnectSetting, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("terminalId", terminalId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Save Clover Connect Setting
        /// </summary>
        public static void SaveCloverConnectSetting(object body, Action<IRestResponse> callback)
        {
            // Same POST-with-JSON-body pattern as SaveCardConnectSetting, aimed at the Clover
            // resource.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveCloverConnectSetting, Method.POST);
            string jsonString = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Membership settings
        /// <summary>
        /// Update Membership Charge Account Setting
        /// </summary>
        public static void UpdateMembershipChargeAccountSetting(object body, Action<IRestResponse> callback)
        {
            // Posts the serialized body like the save methods above but adds no POS version
            // header. Only the API key and user token go with the request.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateMembershipChargeAccountSetting, Method.POST);
            string jsonString = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region from misc Library
        /// <summary>
        /// Get Posts List
        /// </summary>
        public static RestRequestAsyncHandle GetPostsListByClub(object body, Action<IRestResponse> callback)
        {
            // Posts the list query as a JSON body. Unlike every other method here, it hands back
            // the RestRequestAsyncHandle, which lets the caller abort a request that is still in
            // flight.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetPostsList, Method.POST);
            string jsonString = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // Returning the handle does not change when the callback fires: it still runs once the
            // response or failure arrives.
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Get IFrame Banners List
        /// </summary>
        public static void GetIFrameBannerList(object Body, Action<IRestResponse> callback)
        {
            // Sends its filter object as a JSON POST body rather than as query parameters, so
            // criteria of any shape can be passed. The parameter is named Body, but it is handled
            // exactly like body in the other methods.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetIFrameBannersList, Method.POST);
            string jsonString = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Search IFrame Banners
        /// </summary>
        public static void GetSearchIFrameBanners(object body, Action<IRestResponse> callback)
        {
            // Same POST shape as GetIFrameBannerList, aimed at the banner search resource.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetSearchIFrameBanners, Method.POST);
            string jsonString = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Add/Edit IFrame Banner
        /// </summary>
        public static void AddEditIFrameBanner(object pBannerData, bool IsAdd, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // IsAdd picks the resource path: true posts to RestConfig.AddIFrameBanner and false
            // posts to RestConfig.EditIFrameBanner. The same serialized pBannerData is the body
            // either way.
            var request = new RestRequest(IsAdd? RestConfig.AddIFrameBanner : RestConfig.EditIFrameBanner, Method.POST);
            string jsonString = JsonConvert.SerializeObject(pBannerData);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            // These headers are added in a different order from the other methods. This has no
            // effect because each header name is distinct.
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Delete IFrame Banner
        /// </summary>
        public static void DeleteIFrameBanner(long ID, Action<IRestResponse> callback)
        {
            // Issues an HTTP DELETE with the banner's ID as its only request parameter, named ID
            // in capitals as written.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteIFrameBanner, Method.DELETE);
            request.AddParameter("ID", ID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Delete Post
        /// </summary>
        public static void DeletePost(long id, Action<IRestResponse> callback)
        {
            // Same DELETE pattern as DeleteIFrameBanner, but here the parameter name is id in
            // lower case. Renaming either one changes what the server receives.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeletePosts, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Add/Edit Post
        /// </summary>
        public static void UpdatePost(object requestBody, Action<IRestResponse> callback)
        {
            // Has no add/edit switch, unlike AddEditIFrameBanner: the single UpdatePosts resource
            // receives every call, whatever requestBody holds.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdatePosts, Method.POST);
            string jsonString = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Inv Pricing Schedule
        /// <summary>
        /// Save Inventory Pricing Schedule
        /// </summary>
        public static void SaveInvPricingSchedule(object body, Action<IRestResponse> callback)
        {
            // Posts the schedule as JSON without the POS version header, as the pricing, barcode
            // and discount methods below also do.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveInvPricingSchedule, Method.POST);
            string jsonString = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches the pricing schedules for one inventory item. InventoryId is required and clubId
        /// may be null. Both go out as GET query parameters under the names written here, with no
        /// POS version header.
        /// </summary>
        public static void GetInventoryPricingSchedules(long InventoryId, long? clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetInventoryPricingSchedules, Method.GET);
            request.AddParameter("InventoryId", InventoryId);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Inventory Barcode
        /// <summary>
        /// Get Inventory Barcodes
        /// </summary>
        public static void GetInventoryBarcodes(long? InventoryId, long? clubId, Action<IRestResponse> callback)
        {
            // Unlike the pricing-schedule lookup, InventoryId is nullable here as well as clubId.
            // Both are passed through unchanged as query parameters.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetInventoryBarcodes, Method.GET);
            request.AddParameter("InventoryId", InventoryId);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Pricing Schedule

        /// <summary>
        /// Delete Pricing Schedule
        /// </summary>
        public static void DeletePricingSchedule(int Id, Action<IRestResponse> callback)
        {
            // Takes an int Id, where the banner and post deletes take a long, so a caller holding
            // a long id must convert it first. The Id is the request's only parameter.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeletePricingSchedule, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Discount Department Rule
        /// <summary>
        /// Save Discount Department
        /// </summary>
        public static void PostDiscountDepartmentRule(object body, Action<IRestResponse> callback)
        {
            // Saves a department rule by posting the serialized body to
            // RestConfig.PostDepartmentRule. The outcome reaches the caller only through the
            // callback.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.PostDepartmentRule, Method.POST);
            string jsonString = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Get Discount Department
        /// </summary>
        public static void GetDiscountDepartmentRule(long? discountId, long clubId, Action<IRestResponse> callback)
        {
            // Here discountId is nullable and clubId is not, which is the reverse of
            // GetDiscountSchedule. The query names are DiscountId and clubId, with the casing as
            // written.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetDepartmentRule, Method.GET);
            request.AddParameter("DiscountId", discountId);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Delete Discount Department Rule
        /// </summary>
        public static void DeleteDiscountDepartmentRule(int Id, Action<IRestResponse> callback)
        {
            // Same int-Id DELETE pattern as DeletePricingSchedule, aimed at the department-rule
            // resource.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteDepartmentRule, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Inventory Barcode
        /// <summary>
        /// Delete Inventory Barcode
        /// </summary>
        public static void DeleteInventoryBarcode(int Id, Action<IRestResponse> callback)
        {
            // Deletes one barcode by its int Id, using the same DELETE pattern and header set as
            // the other schedule and rule deletes.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteInventoryBarcode, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Discount Setup
        /// <summary>
        /// Save Discount Setup
        /// </summary>
        public static void PostDiscountSchedule(object body, Action<IRestResponse> callback)
        {
            // Saves a discount schedule by posting the serialized body. Like the other discount
            // methods, it sends no POS version header.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.PostDiscountSchedule, Method.POST);
            string jsonString = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Get Discount Setup
        /// </summary>
        public static void GetDiscountSchedule(long DiscountId, long? clubId, Action<IRestResponse> callback)
        {
            // DiscountId is required and clubId may be null. Both travel in the query string.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetDiscountSchedule, Method.GET);
            request.AddParameter("DiscountId", DiscountId);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Delete Discount Setup
        /// </summary>
        public static void DeleteDiscountSchedule(int Id, Action<IRestResponse> callback)
        {
            // Same int-Id DELETE pattern, aimed at RestConfig.DeleteDiscountSchedule.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteDiscountSchedule, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Get Current Discounts
        /// </summary>
        public static void GetCurrentDiscounts(long clubId, Action<IRestResponse> callback)
        {
            // Sends the club under the capitalized name ClubId, unlike the clubId used by the
            // other lookups in this class. clubId is a non-nullable long here, so a club must
            // always be given.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCurrentDiscounts, Method.GET);
            request.AddParameter("ClubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Staff Management
        /// <summary>
        /// Post Tips Sharing
        /// </summary>
        public static void PostTipsSharing(object body, Action<IRestResponse> callback)
        {
            // Posts the tip-sharing data as JSON without the POS version header.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.PostTipsSharing, Method.POST);
            string jsonString = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Save Cash Tips
        /// </summary>
        public static void PostCashTips(object body, Action<IRestResponse> callback)
        {
            // Same POST pattern as PostTipsSharing, aimed at RestConfig.PostCashTipsData.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.PostCashTipsData, Method.POST);
            string jsonString = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Search Tip Sharing
        /// </summary>
        public static void SearchTipSharing(object body, Action<IRestResponse> callback)
        {
            // A search that uses POST so its criteria travel as a JSON body. Unlike the two
            // tip-saving methods above, it also sends the version header.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTipsSharingData, Method.POST);
            string jsonString = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region posts
        /// <summary>
        /// Add Post Photo
        /// </summary>
        public static void AddPostPhoto(long clubId, long postId, byte[] fileStream, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // Builds the query string by hand and appends it to the resource path, so clubId,
            // postId and the fixed AttachmentType=Photo travel in the URL while the body carries
            // the image. For clubId 5 and postId 12, the path becomes the AddPostPhoto resource
            // followed by ?ClubId=5&PostId=12&AttachmentType=Photo. This works only while
            // RestConfig.AddPostPhoto holds no query string of its own.
            var request = new RestRequest(RestConfig.AddPostPhoto + "?ClubId=" + clubId.ToString() + "&PostId=" + postId.ToString() + "&AttachmentType=Photo", Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // The raw bytes are sent unchanged as the body, with image/png as their content type,
            // whatever format they actually hold. No JSON serialization happens and no
            // Content-Type header is added, so this body parameter alone sets the type.
            request.AddParameter("image/png", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Accounting
        /// <summary>
        /// Get Membership Purchase History
        /// </summary>
        public static void GetMembershipPurchaseHistory(string searchTerm, long? searchByIdTerm, long? courseMembershipId, long? clubId, string courseMembershipGroupType, string entityType,
            int? page, int? pageSize, string startDate, string endDate, int? accountType, Action<IRestResponse> callback)
        {
            // Passes all eleven filters as GET query parameters with no checks or conversion.
            // startDate and endDate go out exactly as the caller formatted them, so they must
            // already be in the format the server parses. page and pageSize are also passed
            // through untouched.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetMembershipPurchaseHistoryData, Method.GET);
            request.AddParameter("courseMembershipId", courseMembershipId);
            request.AddParameter("clubId", clubId);
            request.AddParameter("courseMembershipGroupType", courseMembershipGroupType);
            request.AddParameter("entityType", entityType);
            request.AddParameter("startDate", startDate);
            request.AddParameter("endDate", endDate);
            request.AddParameter("page", page);
            request.AddParameter("pageSize", pageSize);
            // The parameters are added in a different order from the method's signature. That
            // order only affects where they appear in the URL, not how they are named.
            request.AddParameter("searchTerm", searchTerm);
            request.AddParameter("searchByIdTerm", searchByIdTerm);
            request.AddParameter("accountType", accountType);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

    }
}

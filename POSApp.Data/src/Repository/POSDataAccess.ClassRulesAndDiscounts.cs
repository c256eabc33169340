/*
 * Each static method sends one settings request: it builds a RestSharp request from a RestConfig
 * route and hands it to ExecuteAsync. Most reads use GET with query parameters. Deletes use DELETE
 * with an Id. Saves, updates and the two searches use POST with the caller's object serialized by
 * Newtonsoft.Json as the raw JSON body. No method reads the response, so the callback must check
 * the status, deserialize the content and handle errors. The calls share no state apart from
 * RestConfig's static values, so calls may overlap and their callbacks may arrive in any order.
 */
using POSApp.Config;
using RestSharp;
using System;

namespace POSApp.Data.Repository
{
    /// <summary>
    /// Calls of the settings screens (prepayment rules, class rules, discounts, voucher type
    /// rules, seasons, cash rounding and expiration strategies), written like their neighbours:
    /// a new RestClient per call, the API key, user token and POS version headers, and the
    /// result delivered only through the callback.
    /// </summary>
    public partial class POSDataAccess
    {
        /// <summary>
        /// This is the only method here that returns the RestRequestAsyncHandle, so its caller can
        /// abort a pending load. The other methods return void, so their callers cannot cancel a
        /// request once it has started.
        /// </summary>
        public static RestRequestAsyncHandle GetActivityReservationPrepaymentRules(long clubId, long courseId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetActivityReservationPrepaymentRules, Method.GET);
            // For a GET, RestSharp puts these parameters in the query string, so clubId 3 and
            // courseId 7 travel as ClubId=3&CourseId=7 in the URL.
            request.AddParameter("ClubId", clubId);
            request.AddParameter("CourseId", courseId);
            // The three header values are read from RestConfig when the request is built. A user
            // token set after login applies to later calls, but not to a request that was already
            // sent.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The body is serialized by its runtime type, so the JSON keys are the public members of
        /// whatever object the caller passes. This method does not enforce any shape.
        /// </summary>
        public static void SaveActivityReservationPrepaymentRule(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveActivityReservationPrepaymentRule, Method.POST);
            // Adding the JSON text as a RequestBody parameter, with the content type as its name,
            // makes RestSharp send it as a raw application/json body instead of form fields.
            request.AddParameter("application/json", Newtonsoft.Json.JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // The method returns before the server answers, so the result of the save is known
            // only inside the callback.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes by Id alone. Unlike the voucher type rule delete, it sends no club ID.
        /// </summary>
        public static void DeleteActivityReservationPrepaymentRule(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteActivityReservationPrepaymentRule, Method.DELETE);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The same shape as the activity save, but it posts to the general reservation prepayment
        /// route, which is a separate RestConfig entry.
        /// </summary>
        public static void SaveReservationPrepaymentRule(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveReservationPrepaymentRule, Method.POST);
            request.AddParameter("application/json", Newtonsoft.Json.JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Loads the class rules of one course, with CourseId as the only query parameter.
        /// </summary>
        public static void GetClassRules(long courseId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetClassRules, Method.GET);
            request.AddParameter("CourseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The update goes out as POST rather than PUT and carries the whole rule object as JSON,
        /// not only the changed fields.
        /// </summary>
        public static void UpdateClassRule(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateClassRule, Method.POST);
            request.AddParameter("application/json", Newtonsoft.Json.JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes one class rule by its Id, with no course or club ID sent.
        /// </summary>
        public static void DeleteClassRule(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteClassRule, Method.DELETE);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// IsActive goes into the query string as the bool's text, so true is sent as IsActive=True
        /// next to the CourseId.
        /// </summary>
        public static void GetArchiveClassTypeSettings(long courseId, bool isActive, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetArchiveClassTypeSettings, Method.GET);
            request.AddParameter("CourseId", courseId);
            request.AddParameter("IsActive", isActive);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This POST sends no JSON body. Id and ClubId are added as plain parameters, so RestSharp
        /// sends them as form fields rather than as a JSON document.
        /// </summary>
        public static void UnArchiveClass(long id, long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UnArchiveClass, Method.POST);
            request.AddParameter("Id", id);
            request.AddParameter("ClubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Loads the club's tax groups; ClubId is the only parameter sent.
        /// </summary>
        public static void GetTaxGroup(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTaxGroup, Method.GET);
            request.AddParameter("ClubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Both IDs are required, so the caller must know the terminal's location as well as the
        /// club before it can ask for the rule.
        /// </summary>
        public static void GetCashRoundingRule(long clubId, long terminalLocationId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCashRoundingRule, Method.GET);
            request.AddParameter("ClubId", clubId);
            request.AddParameter("TerminalLocationId", terminalLocationId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves the cash rounding rule with the caller's object as the JSON body; that object has
        /// to carry the club and location itself.
        /// </summary>
        public static void SaveCashRoundingRule(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveCashRoundingRule, Method.POST);
            request.AddParameter("application/json", Newtonsoft.Json.JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves the class-type expiration strategy. The loyalty strategy uses its own get and save
        /// pair below.
        /// </summary>
        public static void SaveClassTypeExpirationStrategy(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveClassTypeExpirationStrategy, Method.POST);
            request.AddParameter("application/json", Newtonsoft.Json.JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Although this is a lookup, it is sent as POST so that the search filter can travel as a
        /// JSON body built by the caller.
        /// </summary>
        public static void GetDiscountsByName(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetDiscountsByName, Method.POST);
            request.AddParameter("application/json", Newtonsoft.Json.JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes a discount by its Id alone, without a club ID.
        /// </summary>
        public static void DeleteDiscount(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteDiscount, Method.DELETE);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// discountId is nullable and is passed on as given; this method does not check it. ClubId
        /// is always sent.
        /// </summary>
        public static void GetDiscountVoucherTypeRule(long? discountId, long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetDiscountVoucherTypeRule, Method.GET);
            request.AddParameter("DiscountId", discountId);
            request.AddParameter("ClubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// This method builds the JSON from its own arguments instead of taking an object, so the
        /// property names below are the keys the server receives.
        /// </summary>
        public static void PostDiscountVoucherTypeRule(long id, long discountId, long clubId, long voucherTypeId, string discountType, decimal? valuePercentage, decimal? valueAmount, bool isDeleted, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.PostDiscountVoucherTypeRule, Method.POST);
            // Newtonsoft writes the anonymous object's property names unchanged and keeps null
            // values. For example, ValuePercentage 10 with ValueAmount null is sent as
            // "ValuePercentage":10.0,"ValueAmount":null, and the null key is not dropped.
            var body = new { Id = id, DiscountId = discountId, ClubId = clubId, VoucherTypeId = voucherTypeId, DiscountType = discountType, ValuePercentage = valuePercentage, ValueAmount = valueAmount, IsDeleted = isDeleted };
            request.AddParameter("application/json", Newtonsoft.Json.JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Unlike the other deletes in this file, this one also sends ClubId together with the Id.
        /// </summary>
        public static void DeleteDiscountVoucherTypeRule(long id, long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteDiscountVoucherTypeRule, Method.DELETE);
            request.AddParameter("Id", id);
            request.AddParameter("ClubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Save and update of seasons use separate routes. Both are POSTs with the whole setting as
        /// JSON, so the caller picks the route.
        /// </summary>
        public static void SaveSeasonSetting(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveSeasonSetting, Method.POST);
            request.AddParameter("application/json", Newtonsoft.Json.JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the full season setting object to the update route, not a partial patch.
        /// </summary>
        public static void UpdateSeasonSetting(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateSeasonSetting, Method.POST);
            request.AddParameter("application/json", Newtonsoft.Json.JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes a season setting by its Id alone.
        /// </summary>
        public static void DeleteSeasonSetting(long id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteSeasonSetting, Method.DELETE);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Loads the club's loyalty expiration strategy; ClubId is the only parameter sent.
        /// </summary>
        public static void GetLoyaltyExpirationStrategy(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetLoyaltyExpirationStrategy, Method.GET);
            request.AddParameter("ClubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves the loyalty expiration strategy with the caller's object as the JSON body.
        /// </summary>
        public static void SaveLoyaltyExpirationStrategy(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveLoyaltyExpirationStrategy, Method.POST);
            request.AddParameter("application/json", Newtonsoft.Json.JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves an inventory item. Its JSON shape is whatever object the caller passes, with no
        /// fields added here.
        /// </summary>
        public static void SaveInventoryItem(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveInventoryItem, Method.POST);
            request.AddParameter("application/json", Newtonsoft.Json.JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Like GetDiscountsByName, this read is sent as POST so that its query can travel as a
        /// JSON body.
        /// </summary>
        public static void GetQuickBooksSyncDetails(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetQuickBooksSyncDetails, Method.POST);
            request.AddParameter("application/json", Newtonsoft.Json.JsonConvert.SerializeObject(body), ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }
    }
}

/*
 * Wraps the server's REST API for discounts, promo codes, event-type meals and departments,
 * voucher types, receipt emails and texts, communication records and booking confirmations. Each
 * static method builds a one-off RestSharp request to a path taken from RestConfig on the shared
 * RestConfig endpoint. It adds the API key and user-token headers, and in most methods the POS
 * version header, then starts the call with ExecuteAsync. Object bodies go out as Json.NET JSON;
 * ids and filters go as request parameters. The methods share no state beyond RestConfig, need no
 * call order, and hand the raw IRestResponse to the caller's callback unparsed and unchecked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using POSApp.Common;
using System.Windows;
using POSApp.Config;
using RestSharp;
using Newtonsoft.Json;
using System.Net;
using System.Threading;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        #region Save Discount In Register
        /// <summary>
        /// Posts requestBody as JSON to the SaveDiscountInRegister path and returns at once. The
        /// void return gives the caller no handle to cancel, so the only result is the
        /// IRestResponse passed to the callback.
        /// </summary>
        public static void SaveDiscountInRegister(object requestBody, Action<IRestResponse> callback)
        {
            // A new client is built on every call from the endpoint read now, so a change to
            // RestConfig.EndPoint takes effect on the next call without any reset.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            // Json.NET serializes the whole object graph with default settings; a null requestBody
            // becomes the JSON text null rather than an empty body.
            var json = JsonConvert.SerializeObject(requestBody);
            var request = new RestRequest(POSApp.Config.RestConfig.SaveDiscountInRegister, Method.POST);
            // With ParameterType.RequestBody the parameter name acts as the body's content type,
            // and the JSON string is sent unchanged as the raw request body.
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            // Both the header name and its value come from RestConfig, so the server sees whatever
            // key is configured at the moment of the call.
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // ExecuteAsync does not throw for network or HTTP failures; it records them on the
            // response, so the callback must check ResponseStatus and StatusCode before using
            // Content.
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Edit Discount In Register
        /// <summary>
        /// Sends only the Id to the EditDiscountInRegister path as a GET. RestSharp puts GET
        /// parameters in the query string, so Id 42 travels as Id=42 and the server's reply arrives
        /// in the callback.
        /// </summary>
        public static void EditDiscountInRegister(long? Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.EditDiscountInRegister, Method.GET);
            // Id is nullable and is passed through as given; this method does not check it first.
            request.AddParameter("Id", Id);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Edit Promo Codes
        /// <summary>
        /// Same request shape as SaveDiscountInRegister: a JSON body posted with the three standard
        /// headers. Only the configured path differs, so the server tells an edit from a save by
        /// the route, not by the body.
        /// </summary>
        public static void EditPromoCodesManagement(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var json = JsonConvert.SerializeObject(requestBody);
            var request = new RestRequest(POSApp.Config.RestConfig.EditPromoCodesManagement, Method.POST);
            // The body object is the caller's; this method only serializes it and keeps no
            // reference after the request is built.
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Add Promo Codes
        /// <summary>
        /// Posts a new promo code as JSON to the AddPromoCodesManagement path. Its request is built
        /// exactly like the edit call, with just the configured path changed.
        /// </summary>
        public static void AddPromoCodesManagement(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var json = JsonConvert.SerializeObject(requestBody);
            var request = new RestRequest(POSApp.Config.RestConfig.AddPromoCodesManagement, Method.POST);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Get Promo Codes List
        /// <summary>
        /// Posts a JSON filter to the RestConfig.GetList path and returns the
        /// RestRequestAsyncHandle from ExecuteAsync. The caller can then call Abort on the handle,
        /// for example when a newer search replaces this one.
        /// </summary>
        public static RestRequestAsyncHandle GetPromoCodesList(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var json = JsonConvert.SerializeObject(requestBody);
            var request = new RestRequest(POSApp.Config.RestConfig.GetList, Method.POST);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            // Only the API key and user-token headers are added here; this request carries no POS
            // version header, unlike most methods in this class.
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            // The handle returned at once refers to the in-flight request; the list data arrives
            // only in the callback.
            return client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Apply Promo Code
        /// <summary>
        /// Looks up a promo code for a club by sending the entered text and club id as GET
        /// parameters. The text goes as given with no trimming or empty check here, so an empty
        /// string is sent as an empty promoCode value.
        /// </summary>
        public static void ApplyPromoCode(string searchTextBoxVar, long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.ApplyPromoCode, Method.GET);
            // The parameter names promoCode and clubId must match what the server route binds;
            // renaming them here changes the query string.
            request.AddParameter("promoCode", searchTextBoxVar);
            request.AddParameter("clubId", clubId);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Delete Promo Code
        /// <summary>
        /// Sends a DELETE carrying the promo code's Id. The parameter is a non-nullable long, so a
        /// value is always sent; whether the record existed shows only in the response status.
        /// </summary>
        public static void DeletePromoCodes(long ID, Action<IRestResponse> callback)
        {
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.DeletePromoCodes, Method.DELETE);
            request.AddParameter("Id", ID);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Get Discounts
        /// <summary>
        /// Fetches the discounts for a club with a GET carrying ClubId. It adds the three standard
        /// headers but no Content-Type header, since the request has no body.
        /// </summary>
        public static void GetDiscounts(long? ClubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.GetDiscounts, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            // Header order differs from the other methods; headers are sent by name, so the order
            // has no effect.
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Edit Discount Department Rule In Register
        /// <summary>
        /// Sends a GET with the department rule's Id to the EditDiscountDepartmentRuleInRegister
        /// path. Like GetDiscounts it adds no Content-Type header.
        /// </summary>
        public static void EditDiscountDepartmentRuleInRegister(long? Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.EditDiscountDepartmentRuleInRegister, Method.GET);
            request.AddParameter("Id", Id);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Get Event Type Meals
        /// <summary>
        /// Function to get EventType Meals list
        /// </summary>
        /// <param name="ClubId"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public static RestRequestAsyncHandle GetEventTypeMeals(long? ClubId, Action<IRestResponse> callback)
        {
            // A fresh client per call means each returned handle belongs to its own request, so
            // aborting one does not touch any other request in flight.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.GetEventTypeMeals, Method.GET);
            // ClubId goes in the query string of the GET to the GetEventTypeMeals path.
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var getAsyncTokenSource = new CancellationTokenSource();
            // The caller receives the handle and can abort the fetch; the meal list itself arrives
            // only in the callback's response content.
            return client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Add Event Type Meal
        /// <summary>
        /// Function to add update EventType Meal
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="body"></param>
        public static void AddUpdateEventTypeMeal(object body, Action<IRestResponse> callback)
        {
            // One POST serves both adding and updating a meal, because the path is the same for
            // both; the server decides which from the body's content.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.AddUpdateEventTypeMeal, Method.POST);
            // Serializing after the request object is created makes no difference; the body is
            // attached in the next step, before execution.
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            // This request sends the API key and user token but no POS version header.
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Delete Event Type Meal
        /// <summary>
        /// Function to delete EventType Meal
        /// </summary>
        /// <param name="id"></param>
        /// <param name="callback"></param>
        public static void DeleteEventTypeMeal(long id, Action<IRestResponse> callback)
        {
            // Deletes a meal by id with a DELETE request that sends the id as its only parameter.
            // The reply comes back only through the callback.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.DeleteEventTypeMeal, Method.DELETE);
            // The parameter is named Id here, while the communication delete methods below use
            // lowercase id; each name has to match its own server route.
            request.AddParameter("Id", id);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Get Event Type Departments
        /// <summary>
        /// Function to get Event Type Departments
        /// </summary>
        /// <returns></returns>
        public static RestRequestAsyncHandle GetEventTypeDepartments(long? ClubId, string eventType, Action<IRestResponse> callback)
        {
            // Fetches departments filtered by both club and event type. The eventType string is
            // passed as given, and a null or empty value is not rejected here.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.GetEventTypeDepartments, Method.GET);
            request.AddParameter("ClubId", ClubId);
            // The two filters are independent parameters, so a request for club 7 and type X
            // carries both ClubId=7 and eventType=X.
            request.AddParameter("eventType", eventType);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var getAsyncTokenSource = new CancellationTokenSource();
            // Returning the handle lets the caller abort a department load that is no longer
            // needed.
            return client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Add Event Type Department
        /// <summary>
        /// Function to add update EventType Department
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="body"></param>
        public static void AddUpdateEventTypeDepartment(object body, Action<IRestResponse> callback)
        {
            // Same shape as AddUpdateEventTypeMeal: a JSON body posted to one path used for both
            // insert and update, with no POS version header.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.AddUpdateEventTypeDepartment, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Delete Event Type Department
        /// <summary>
        /// Function to delete Event Type Department
        /// </summary>
        /// <param name="id"></param>
        /// <param name="callback"></param>
        public static void DeleteEventTypeDepartment(long id, long clubId, string departmentName, Action<IRestResponse> callback)
        {
            // Besides the Id, this DELETE sends clubId and departmentName, so the server receives
            // all three values and not the id alone.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.DeleteEventTypeDepartment, Method.DELETE);
            // All three values are sent under their own parameter names; leaving any one out
            // changes the request the server receives.
            request.AddParameter("Id", id);
            request.AddParameter("clubId", clubId);
            request.AddParameter("departmentName", departmentName);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Voucher Types

        #region Get Club Voucher Types
        /// <summary>
        /// Function to get club voucher types.
        /// </summary>
        /// <param name="clubId"></param>
        /// <param name="callback"></param>
        public static void GetClubVoucherTypes(long clubId, Action<IRestResponse> callback)
        {
            // Fetches voucher types for one club with a GET carrying clubId, and sends no POS
            // version header.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.GetClubVoucherType, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #endregion

        #region Community Emails

        # region Email Receipt

        /// <summary>
        /// Asks the server to email the receipt for a sale. The sale number string is sent under
        /// the parameter name id, and no recipient address is given in this request.
        /// </summary>
        public static void EmailReceipt(string SaleNumber, Action<IRestResponse> callback)
        {
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.EmailReceipt, Method.GET);
            // SaleNumber is a string, so it is sent exactly as given, including any leading zeros.
            request.AddParameter("id", SaleNumber);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddParameter("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Like EmailReceipt, but it also sends EmailID with the sale number, so the receipt
        /// request names an explicit address.
        /// </summary>
        public static void EmailReceipt2(string EmailID, string SaleNumber, Action<IRestResponse> callback)
        {
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.EmailReceipt2, Method.GET);
            request.AddParameter("id", SaleNumber);
            // The address is passed as given; no format check happens here.
            request.AddParameter("EmailID", EmailID);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddParameter("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Text Receipt

        /// <summary>
        /// Asks the server to text the receipt for a sale to PhoneNumber. The sale number goes as
        /// id and the number as Phone, both as GET parameters.
        /// </summary>
        public static void SMSReceipt(string PhoneNumber, string SaleNumber, Action<IRestResponse> callback)
        {

            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.SMSReceipt, Method.GET);
            request.AddParameter("id", SaleNumber);
            // The phone number is sent as the caller formatted it; no normalization happens here.
            request.AddParameter("Phone", PhoneNumber);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddParameter("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Communication Request Object

        #region Email Send Request Object

        #region Get Email Send Request Object
        /// <summary>
        /// Function to get email send request objects.
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="body"></param>
        public static void GetCommunicationsEmailRequestObject(object body, Action<IRestResponse> callback)
        {
            // Despite the Get name, this POSTs a JSON body to the GetCommunicationsEmail path, so
            // the lookup criteria travel in the body and not in the query string.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.GetCommunicationsEmail, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            // The body is sent raw with the application/json content type, in the same way as the
            // other POST methods.
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Edit Email Send Request Object
        /// <summary>
        /// Function to Edit email send request objects.
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="body"></param>
        public static void EditCommunicationsEmailRequestObject(object body, Action<IRestResponse> callback)
        {
            // Posts the edited email record as JSON to the EditCommunicationsEmail path with all
            // three standard headers.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.EditCommunicationsEmail, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Delete Email Send Request Object
        /// <summary>
        /// Function to Delete email send request objects.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="callback"></param>
        public static void DeleteCommunicationsEmailRecord(long id, Action<IRestResponse> callback)
        {
            // Deletes an email communication record by id and adds no POS version header.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.DeleteCommunicationsEmail, Method.DELETE);
            // The parameter name is lowercase id, which differs from the Id used by the other
            // delete methods in this class.
            request.AddParameter("id", id);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #endregion

        #region Webhook Send Request Object

        #region Get Webhook Send Request Object
        /// <summary>
        /// Function to get webhook send request objects.
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="body"></param>
        public static void GetCommunicationsWebhookRequestObject(object body, Action<IRestResponse> callback)
        {
            // Webhook counterpart of the email lookup: it POSTs a JSON body to the
            // GetCommunicationsWebhook path and returns the reply through the callback.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.GetCommunicationsWebhook, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Edit Webhook Send Request Object
        /// <summary>
        /// Function to Edit webhook send request objects.
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="body"></param>
        public static void EditCommunicationsWebhookRequestObject(object body, Action<IRestResponse> callback)
        {
            // Posts the edited webhook record as JSON to the EditCommunicationsWebhook path with
            // all three standard headers.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.EditCommunicationsWebhook, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Delete Webhook Send Request Object
        /// <summary>
        /// Function to Delete webhook send request objects.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="callback"></param>
        public static void DeleteCommunicationsWebhookRecord(long id, Action<IRestResponse> callback)
        {
            // Deletes a webhook record by lowercase id and sends no POS version header, matching
            // the email delete method.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.DeleteCommunicationsWebhook, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion

        #endregion

        #endregion

        #endregion

        #region Booking Communications

        #region Tee Booking

        /// <summary>
        /// Function to send confirmation by email
        /// </summary>
        /// <param name="teeBookingId"></param>
        /// <param name="courseId"></param>
        public static void TeeBookingSendEmailAPI(long teeBookingId, string courseId, Action<IRestResponse> callback)
        {
            // Asks the server to send a tee booking confirmation by email, identified by booking
            // id and course id. Both are sent as GET parameters.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.SendTeeBookingEmail, Method.GET);
            // The booking id goes as ID and the course as CourseId; courseId is a string and is
            // passed without conversion.
            request.AddParameter("ID", teeBookingId);
            request.AddParameter("CourseId", courseId);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Function to send confirmation by text
        /// </summary>
        /// <param name="teeBookingId"></param>
        /// <param name="courseId"></param>
        public static void TeeBookingSendTextAPI(long teeBookingId, string courseId, Action<IRestResponse> callback)
        {
            // Text-message variant: the parameters and headers are the same as the email variant,
            // and only the configured path differs.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.SendTeeBookingText, Method.GET);
            request.AddParameter("ID", teeBookingId);
            request.AddParameter("CourseId", courseId);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Function to send confirmation by email and text
        /// </summary>
        /// <param name="teeBookingId"></param>
        /// <param name="courseId"></param>
        public static void TeeBookingSendTextAndEmailAPI(long teeBookingId, string courseId, Action<IRestResponse> callback)
        {
            // Requests both email and text with one call to a single path, so both sends hang on
            // one response and one callback.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.SendTeeBookingTextAndEmail, Method.GET);
            request.AddParameter("ID", teeBookingId);
            request.AddParameter("CourseId", courseId);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Activity

        /// <summary>
        /// Function to send confirmation by email
        /// </summary>
        /// <param name="teeBookingId"></param>
        /// <param name="courseId"></param>
        public static void ActivityBookingSendEmailAPI(long teeBookingId, string courseId, Action<IRestResponse> callback)
        {
            // Activity-booking email confirmation. It sends teeBookingId as ID and courseId as
            // CourseId to the SendActivityBookingEmail path.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.SendActivityBookingEmail, Method.GET);
            request.AddParameter("ID", teeBookingId);
            // The parameter names match the tee booking methods, so the server route must bind ID
            // and CourseId for activities too.
            request.AddParameter("CourseId", courseId);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Function to send confirmation by text
        /// </summary>
        /// <param name="teeBookingId"></param>
        /// <param name="courseId"></param>
        public static void ActivityBookingSendTextAPI(long teeBookingId, string courseId, Action<IRestResponse> callback)
        {
            // Activity-booking text confirmation. It differs from the email variant only in the
            // configured path, with the same ID and CourseId parameters.
            var client = new RestClient(POSApp.Config.RestConfig.EndPoint);
            var request = new RestRequest(POSApp.Config.RestConfig.SendActivityBookingText, Method.GET);
            request.AddParameter("ID", teeBookingId);
            request.AddParameter("CourseId", courseId);
            request.AddHeader(POSApp.Config.RestConfig.ApiKey, POSApp.Config.RestConfig.ApiKeyValue);
            request.AddHeader(POSApp.Config.RestConfig.APIUserTokenKey, POSApp.Config.RestConfig.APIUserTokenValue);
            request.AddHeader(POSApp.Config.RestConfig.POSVersionKey, POSApp.Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion

        #endregion

    }
}

/*
 * Wraps calls to a remote REST service for booking notices, custom payment types, charities,
 * voucher types, class types, rack-rate rules, late fees, ledger and activity reports, tee
 * listings, wallet payments, refunds and invoice regeneration. Each method builds a fresh
 * RestClient on RestConfig.EndPoint and names a resource. It attaches its inputs either as named
 * parameters or as a JSON body made with JsonConvert, adds the API key and user-token headers from
 * RestConfig, and hands the request to ExecuteAsync. No method waits for or inspects the response;
 * the caller's callback receives the IRestResponse once the call completes. The only shared state
 * is the static RestConfig values, read anew on every call, so a changed endpoint or token applies
 * from the next request on.
 */
using System;
using System.Data;
using System.IO.Ports;
using System.Windows;
using POSApp.Config;
using System.Data.OleDb;
using System.Data.SQLite;
using RestSharp;
using System.Net;
using System.Management;
using System.Data.Common;
using Newtonsoft.Json;
using POSApp.Data;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// Asks the service to send the text and e-mail for one activity booking. The booking id
        /// goes out under the name "ID" and the course under "CourseId", so these names must match
        /// what the resource reads. Because this is a GET, RestSharp puts both in the query string,
        /// for example ?ID=42&amp;CourseId=7. The method returns before the request finishes.
        /// </summary>
        public static void ActivityBookingSendTextAndEmailAPI(long teeBookingId, string courseId, Action<IRestResponse> callback)
        {
            // A new client is built per call, so nothing is pooled or carried over between
            // requests, and each call reads the current endpoint.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SendActivityBookingTextAndEmail, Method.GET);
            request.AddParameter("ID", teeBookingId);
            request.AddParameter("CourseId", courseId);
            // The API key, user token and POS version headers identify the caller. All three names
            // and values are read from RestConfig at this moment, so a token refreshed before the
            // call is the one sent.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // ExecuteAsync returns at once, and the callback runs later with the response.
            // RestSharp reports a network failure or timeout through the response's status and
            // error fields rather than by throwing here, so callers must check those fields.
            client.ExecuteAsync(request, callback);

        }

        /// <summary>
        /// Fetches one club's custom payment types, with clubId as a query parameter. Unlike the
        /// booking notice, this request sends no POS version header.
        /// </summary>
        public static void GetCustomPaymentTypes(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCustomPaymentType, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Follows the same GET pattern as GetCustomPaymentTypes, but reads the club's charities
        /// from the resource in RestConfig.GetCharity.
        /// </summary>
        public static void GetCharity(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCharity, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sends a voucher-type object to the service for saving, as JSON in the body of a POST
        /// that also carries the POS version header.
        /// </summary>
        public static void AddUpdateClubVocherType(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddUpdateClubVoucherType, Method.POST);
            // Default Newtonsoft settings are used, so properties go out under their declared
            // names unless the type carries Json attributes. A null body is sent as the literal
            // JSON null.
            string json = JsonConvert.SerializeObject(body);
            // With ParameterType.RequestBody, the first argument serves as the content type, and
            // the whole JSON string becomes the raw request body instead of a form field.
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Follows the same POST-with-JSON pattern as AddUpdateClubVocherType, aimed at the custom
        /// payment type resource.
        /// </summary>
        public static void AddUpdateCustomPaymentType(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddUpdateCustomPaymentType, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Follows the same POST-with-JSON pattern, aimed at the charity resource, again with the
        /// POS version header.
        /// </summary>
        public static void AddUpdateCharity(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddUpdateCharity, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Removes a club voucher type on a DELETE with no body. It sends both the item Id and the
        /// owning clubId as named parameters, so callers must supply both.
        /// </summary>
        public static void DeleteClubVoucherType(long Id, long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteClubVoucherType, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Follows the same DELETE pattern as DeleteClubVoucherType, with Id plus clubId, against
        /// the custom payment type resource.
        /// </summary>
        public static void DeleteCustomPaymentType(long Id, long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteCustomPaymentType, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Follows the same DELETE pattern, with Id plus clubId, against the charity resource.
        /// </summary>
        public static void DeleteCharity(long Id, long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteCharity, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Reads the club's chart of accounts by clubId.
        /// </summary>
        static public void GetChartOfAccounts(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            // The resource path is written out here rather than taken from RestConfig, so editing
            // RestConfig does not move this call.
            var request = new RestRequest("JournalEntry/GetGF_ChartOfAccounts", Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Reads class-type data, sending both clubId and classTypeId in the query string.
        /// </summary>
        static public void GetClassTypeClub(long clubId, long classTypeId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetClassTypeClub, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddParameter("classTypeId", classTypeId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves a class-type object as a JSON POST body. Like the other add or update calls, it
        /// includes the POS version header.
        /// </summary>
        static public void AddUpdateClassTypeClub(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddUpdateClassTypeClub, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes a class type by Id alone. Unlike the voucher, payment-type and charity deletes,
        /// it sends no clubId.
        /// </summary>
        static public void DeleteClassTypeClub(long Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteClassTypeClub, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        //Rack Rate Class Rule For Product
        static public void SearchRackRateClassRuleForProduct(long courseId, long courseFoodItemID, Action<IRestResponse> callback)
        {
            // Looks up rack-rate class rules for one product. It sends courseId and
            // courseFoodItemID as query parameters and leaves the reply for the callback to parse.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetSearchRackRateClassRuleForProduct, Method.GET);
            request.AddParameter("courseId", courseId);
            request.AddParameter("courseFoodItemID", courseFoodItemID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        //Late Fee
        static public void GetLateFee(long clubId, Action<IRestResponse> callback)
        {
            // Reads the late fee settings for one club, with clubId sent as a query parameter.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetLateFee, Method.GET);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts a new late fee as a JSON body to the RestConfig.SaveLateFee resource. Unlike most
        /// other POST methods here, it adds no POS version header.
        /// </summary>
        static public void AddLateFee(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SaveLateFee, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes a late fee by Id. The Id is nullable and is handed to AddParameter unchanged, so
        /// callers should decide what a missing Id means before calling.
        /// </summary>
        public static void DeleteLateFee(long? Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteLateFee, Method.DELETE);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Sends late fee changes as a JSON body on a PUT, the only PUT in this set, to a resource
        /// separate from the one AddLateFee uses.
        /// </summary>
        public static void UpdateLateFee(Object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateLateFee, Method.PUT);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #region Ledger 
        /// <summary>
        /// Requests ledger adjustment report data with the filter object as a JSON POST body. It
        /// returns the RestRequestAsyncHandle from ExecuteAsync, so a caller can call Abort on it
        /// to drop a slow report request, for example when a new search replaces the old one.
        /// </summary>
        public static RestRequestAsyncHandle GetLedgerAdjustmentReportData(object body, Action<IRestResponse> callback)
        {

            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetLedgerAdjustmentReportData, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Works like GetLedgerAdjustmentReportData, but posts to the event ledger adjustment
        /// resource and returns the handle in the same way.
        /// </summary>
        public static RestRequestAsyncHandle GetEventLedgerAdjustmentReportData(object body, Action<IRestResponse> callback)
        {

            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetEventLedgerAdjustmentReportData, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        #endregion Ledger


        #region Tees View
        /// <summary>
        /// Posts a wallet payment. The object parameter named Body is serialized into the local
        /// string body, which becomes the JSON request body along with the POS version header.
        /// </summary>
        public static void PaymentByCustomerWallet(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.PaymentByCustomerWallet, Method.POST);
            string body = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Fetches the customers linked to an order. It sends customerID, clubID and the nullable
        /// orderId in the query string, with orderId under the name "orderID". No Content-Type
        /// header is added because the request carries no body.
        /// </summary>
        public static void GetAssociateCustomerToOrder(long customerID, long clubID, long? orderId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetAssociatedCustomersToOrder, Method.GET);
            request.AddParameter("customerID", customerID);
            request.AddParameter("clubID", clubID);
            request.AddParameter("orderID", orderId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        #endregion Tees View
        /// <summary>
        /// Requests tee listing data. It uses a POST so the filter object travels as a JSON body
        /// rather than as query parameters.
        /// </summary>
        public static void Tees(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTees, Method.POST);
            string body = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Mirrors Tees with the same JSON body and headers, but targets the tee export resource.
        /// </summary>
        public static void TeesExport(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetTeesExport, Method.POST);
            string body = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the activity filter object as JSON and returns the async handle. The caller can
        /// then abort an outstanding activity search.
        /// </summary>
        public static RestRequestAsyncHandle GetActivities(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetActivities, Method.POST);

            string body = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Mirrors GetActivities against the activity export resource and likewise returns a handle
        /// for aborting.
        /// </summary>
        public static RestRequestAsyncHandle GetActivitiesExport(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetActivitiesExport, Method.POST);
            string body = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            return client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts a refund object as JSON to the resource in RestConfig.Refund4, with the POS
        /// version header. The outcome reaches only the callback.
        /// </summary>
        public static void AddRefund4(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.Refund4, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #region Quickpaypax
        /// <summary>
        /// Posts the body as JSON to the resource in RestConfig.AddPAX4Validation, with the same
        /// headers as AddRefund4.
        /// </summary>
        public static void AddRefund4Pax(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddPAX4Validation, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the body as JSON to the resource in RestConfig.AddPAX4SavePAX. Apart from the
        /// target resource, it is built exactly like AddRefund4Pax.
        /// </summary>
        public static void AddRefund4SavePAX(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddPAX4SavePAX, Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        #endregion Quickpaypax
        /// <summary>
        /// Asks the service to regenerate one invoice, passing invoiceId in the query string of a
        /// GET. The headers are added in a different order from the other methods, but header order
        /// has no effect on the request.
        /// </summary>
        public static void RegenerateInvoice(long invoiceId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ReGenerateInvoice, Method.GET);
            request.AddParameter("invoiceId", invoiceId);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
    }
}

/*
 * Wraps back-end REST endpoints for inventory, categories, cash payouts, sales reports and
 * tee-time policies, each as one static method that starts a request and hands the reply to a
 * callback the caller supplies. Every method takes the same path: it creates a RestClient on
 * RestConfig.EndPoint and builds a RestRequest for an endpoint path taken from RestConfig. It then
 * attaches the payload, adds the API key, user token and (in all but one method) POS version
 * headers, calls ExecuteAsync and returns at once. No state is kept between calls, and the only
 * shared inputs are RestConfig values, read fresh each time a request is built. Results, including
 * HTTP errors and transport failures, arrive only through the callback's IRestResponse, and five
 * of the report queries also return a handle the caller can use to abort the request.
 */
using POSApp.Config;
using RestSharp;
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {


        /// <summary>
        /// Sends an HTTP DELETE for one combo detail row. Because the verb is DELETE, RestSharp
        /// places the GetOrPost "Id" parameter in the query string, so id 42 becomes ?Id=42 on the
        /// DeleteInventoryComboDetail path. This is the only method here that sends no POS version
        /// header.
        /// </summary>
        public static void DeleteInventoryComboDetail(long id, Action<IRestResponse> callback)
        {
            // A new RestClient is built on every call, so no client-level settings carry over from
            // one request to the next.
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteInventoryComboDetail, Method.DELETE);
            request.AddParameter("Id", id);
            // Header names and values are read from RestConfig while the request is being built. A
            // token updated there is picked up by the next call, while a request already started
            // keeps the value it was built with.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            // ExecuteAsync returns immediately. The caller learns the outcome only in the
            // callback, where a failed connection shows up in the response's ResponseStatus and
            // ErrorException rather than as a thrown exception.
            client.ExecuteAsync(request, callback);

        }

        /// <summary>
        /// Fetches the combo components of a course food item with a GET, so the value goes into
        /// the query string. The key is spelled courseFooditemDetailId exactly as written in the
        /// string, and renaming the C# parameter does not change what the server receives.
        /// </summary>
        public static void GetInventoryCombo(long? CourseFooditemDetailId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetInventoryCombo, Method.GET);
            request.AddParameter("courseFooditemDetailId", CourseFooditemDetailId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uploads a customer photo as the raw request body, not as multipart form data. The ids
        /// are interpolated into the URL, so clubId 7 and customerId 1201 give
        /// ?ClubId=7&amp;CustomerId=1201&amp;AttachmentType=Photo, with AttachmentType always
        /// Photo.
        /// </summary>
        public static void AddCustomerPhoto(long clubId, long customerId, byte[] fileStream, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest($"{RestConfig.AddCustomerPhoto}?ClubId={clubId}&CustomerId={customerId}&AttachmentType=Photo", Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // For a RequestBody parameter, RestSharp uses the parameter name as the content type,
            // so the bytes are labelled image/png. This method, unlike the others, adds no JSON
            // Content-Type header.
            request.AddParameter("image/png", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts an edited menu item as JSON. Json.NET's default settings are used, so public
        /// properties keep their C# names, and a null body is sent as the JSON literal null rather
        /// than as an empty body.
        /// </summary>
        public static void UpdateMenuItem(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UpdateMenuItem, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Creates or updates an event remark. ID and EventDescription are GetOrPost parameters and
        /// no body is attached, so on this POST RestSharp encodes them as form fields, e.g.
        /// ID=5&amp;EventDescription=Late+start, and no JSON is serialized here.
        /// </summary>
        public static void AddEditEventRemarks(long ID, string EventDescription, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddEditEventRemarks, Method.POST);
            request.AddParameter("ID", ID);
            request.AddParameter("EventDescription", EventDescription);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);

        }

        /// <summary>
        /// Registers a barcode by posting the caller's object as JSON. Nothing here checks the
        /// object's shape, so every field the endpoint needs must already be on the object passed
        /// in.
        /// </summary>
        public static void AddInventoryBarcode(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddInventoryBarcode, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Removes an inventory item through the DeleteProduct path with a JSON POST, not an HTTP
        /// DELETE, so the identifying fields travel inside the body rather than in the URL.
        /// </summary>
        public static void DeleteInventoryItem(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteProduct, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Restores an archived item through the UnArchiveProduct path. Its request is built
        /// exactly like DeleteInventoryItem's and differs only in the endpoint path.
        /// </summary>
        public static void UnArchiveInventoryItem(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.UnArchiveProduct, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes a category with a JSON POST. Apart from DeleteInventoryComboDetail, every delete
        /// in this class is sent as a POST.
        /// </summary>
        public static void DeleteCategory(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteCategory, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Product search posts its filter object as JSON, so the criteria travel in the body and
        /// are not limited by URL length.
        /// </summary>
        public static void SearchProducts(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SearchProducts, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Lists categories with a POST whose JSON body carries the query criteria.
        /// GetCategoryByCourse below builds its request the same way and differs only in the
        /// endpoint.
        /// </summary>
        public static void GetCategories(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCategories, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Returns categories scoped to a course. Nothing here adds a course id, so the course
        /// filter is whatever the caller puts in body.
        /// </summary>
        public static void GetCategoryByCourse(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCategoryByCourse, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Adds a category whose fields come entirely from the serialized body.
        /// </summary>
        public static void AddCategory(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddCategory, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Edits a category with the same request shape as AddCategory, so the server tells an add
        /// from an edit only by the endpoint path.
        /// </summary>
        public static void EditCategory(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditCategory, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Records a cash payout by posting the caller's object as JSON to the AddCashPayout path.
        /// </summary>
        public static void AddCashPayOut(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.AddCashPayout, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Requests the cash payout list. It sends the same headers to the same GetCashPayoutList
        /// endpoint as GetCashPayoutPagingData, so the two build identical requests for the same
        /// body, and any paging comes from fields in body.
        /// </summary>
        public static void GetCashpayoutsListData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCashPayoutList, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves changes to an existing payout. Which record changes is decided only by the fields
        /// in body.
        /// </summary>
        public static void EditCashpayoutData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.EditCashPayout, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes a payout by id with a POST. Id is a GetOrPost parameter with no body attached,
        /// so RestSharp sends it as a form field, e.g. Id=88.
        /// </summary>
        public static void DeleteCashPayout(long? id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.DeleteCashPayout, Method.POST);
            request.AddParameter("Id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// A second entry point to GetCashPayoutList that builds the same request as
        /// GetCashpayoutsListData.
        /// </summary>
        public static void GetCashPayoutPagingData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetCashPayoutList, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches item report data. It returns void, unlike the report queries below, so the
        /// request cannot be aborted once it has started.
        /// </summary>
        public static void GetItemReportData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ItemReportData, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Returns the handle from ExecuteAsync, so a screen that reruns the report, for example
        /// after a filter change, can call Abort on the previous handle before the old response
        /// arrives. A request whose handle is ignored runs to completion, and its callback still
        /// fires.
        /// </summary>
        public static RestRequestAsyncHandle GetProductSummaryData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ProductSummaryData, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sales by payment method. The endpoint is
        /// RestConfig.TransactionDetailsByPaymentMethodReport, whose name differs from this
        /// method's, so a search for one name will not find the other.
        /// </summary>
        public static RestRequestAsyncHandle GetSalesByPaymentMethodData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TransactionDetailsByPaymentMethodReport, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sales detail per department, which can be aborted through the returned handle.
        /// </summary>
        public static RestRequestAsyncHandle SalesDetailByDepartment(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SalesDetailByDepartmentData, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Comparative department sales. This method adds nothing beyond headers, so the periods
        /// being compared are carried entirely in body.
        /// </summary>
        public static RestRequestAsyncHandle ComparativeSalesDetailByDepartment(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.ComparativeSalesDetailByDepartmentData, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            return client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Requests the department sales report for PDF export and returns void. Whatever the
        /// server sends back, including any file content, reaches the caller only through the
        /// IRestResponse in the callback.
        /// </summary>
        public static void SalesDetailByDepartmentExportToPdf(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SalesDetailsByDeptExportToPdf, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sales tax detail report, returning an abort handle like the other report queries that
        /// return one.
        /// </summary>
        public static RestRequestAsyncHandle GetSalesTaxDetailData(object body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.SalesTaxDetailsData, Method.POST);
            string jsonResult = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonResult, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            return client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Despite its Get prefix, this method POSTs to the VoidCashPayOut path with Id sent as a
        /// form field, so calling it changes server state and does not just read data.
        /// </summary>
        public static void GetVoidCashPayOutData(long? Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.VoidCashPayOut, Method.POST);
            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Reads tee-time policies for a course with a GET, so CourseId goes into the query string,
        /// e.g. ?CourseId=3.
        /// </summary>
        public static void GetTeeTimePoliciesData(long? CourseId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeTimePolicyData, Method.GET);
            request.AddParameter("CourseId", CourseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
    }
}

/*
 * Wraps a set of server API calls for the POS client. Each call is a static method that builds one
 * HTTP request with RestSharp, sends it without blocking and hands the raw response to the
 * caller's callback. Nearly every method creates its own RestClient on RestConfig.EndPoint and
 * serializes any request object to JSON with Json.NET. It attaches the API key and user token
 * headers from RestConfig and, in most cases, the POS version header. No state is kept between
 * calls and no method parses the reply, so status checks and deserialization fall to each
 * callback.
 */
using Newtonsoft.Json;
using POSApp.Config;
using RestSharp;
using System;
using System.Collections.Generic;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {
        /// <summary>
        /// Posts the given object as a JSON body to the ERangeGenerateLsOrder endpoint and returns
        /// as soon as the request is started. The callback later receives the response, including
        /// transport failures, which RestSharp reports through the response's status fields instead
        /// of throwing here.
        /// </summary>
        public static void ERangeGenerateLsOrder(object body, Action<IRestResponse> callback)
        {
            // A fresh client per call means nothing is shared between requests, and a change to
            // RestConfig.EndPoint affects only calls made after it.
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.ERangeGenerateLsOrder, Method.POST);
            // Json.NET turns the object into text here; a null body becomes the JSON literal null,
            // so the server still receives a body.
            string jsonSerializeObject = JsonConvert.SerializeObject(body);
            // For a RequestBody parameter RestSharp uses the parameter name as the body's content
            // type, so the name has to stay "application/json".
            request.AddParameter("application/json", jsonSerializeObject, ParameterType.RequestBody);
            // The key and token values are read from RestConfig when this line runs, so the
            // request carries whatever token is set at that moment.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // The handle returned by ExecuteAsync is dropped, so the caller cannot abort this
            // request once it is sent.
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Reads item associations for a club, narrowed by an entity id and entity type.
        /// </summary>
        public static void GetLsItemsAssociation(long clubId, long? entityId,string entityType, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetLsItemsAssociation, Method.GET);
            // RestSharp places parameters of a GET request in the query string, so clubId,
            // entityId and entityType end up in the URL under exactly these names.
            request.AddParameter("clubId", clubId);
            request.AddParameter("entityId", entityId);
            request.AddParameter("entityType", entityType);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Posts an item association object as JSON, with the same header set and the same
        /// send-and-forget flow as the order call above.
        /// </summary>
        public static void SaveLsItemsAssociation(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.SaveLsItemsAssociation, Method.POST);
            string jsonSerializeObject = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonSerializeObject, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Saves a sub-department setting by posting JSON to the UpdateSubDepartmentPrinterSetting
        /// endpoint; unlike most calls here it sends no POS version header.
        /// </summary>
        public static void SaveSubDepartmentSetting(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.UpdateSubDepartmentPrinterSetting, Method.POST);
            string jsonSerializeObject = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonSerializeObject, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Fetches the sub-department setting for one CourseMenuId passed as a query value; as with
        /// the save call, no POS version header is sent.
        /// </summary>
        public static void GetSubDepartmentSetting(long? CourseMenuId,Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetSubDepartmentPrinter, Method.GET);
            request.AddParameter("CourseMenuId", CourseMenuId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the storage key setting as JSON; no explicit Content-Type header is added, so the
        /// content type comes only from the body parameter's name.
        /// </summary>
        public static void SaveAzureStorageKeySetting(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.AddAzureStorageKey, Method.POST);
            string jsonSerializeObject = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonSerializeObject, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Sends a DELETE with ClubId as a request parameter and no body, so the club id is the
        /// only thing that tells the server which setting to reset.
        /// </summary>
        public static void ResetAzureStorageKeySetting(long? ClubId,Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.ResetAzureStorageKey, Method.DELETE);
            request.AddParameter("ClubId",ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Requests an order together with its refunds by its string id; the id goes out unchanged
        /// as the "id" query value, so any format checks happen on the server.
        /// </summary>
        public static void OrderWithRefunds(string ID,Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.OrderWithRefunds, Method.GET);
            request.AddParameter("id",ID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts a membership password update as JSON without the POS version header; the method
        /// only serializes and sends the body and does nothing else with its content.
        /// </summary>
        public static void UpdateMembershipPassword(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.UpdateMembershipPassword, Method.POST);
            string jsonSerializeObject = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonSerializeObject, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts the mail request object as JSON; the recipients and invoice data it carries are
        /// whatever the caller put into the object.
        /// </summary>
        public static void SendInvoiceMail(object Body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.SendInvoiceMail, Method.POST);
            string jsonSerializeObject = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonSerializeObject, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts a floor plan as JSON; unlike the template calls further down, it sends no POS
        /// version header.
        /// </summary>
        public static void SaveFloorPlan(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.SaveFloorPlan, Method.POST);
            string jsonSerializeObject = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", jsonSerializeObject, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Gets the floor plan for a club and a terminal location, both sent as query values of the
        /// GET.
        /// </summary>
        public static void GetFloorPlan(long? ClubId, long? TerminalLocationId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetFloorPlan, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddParameter("TerminalLocationId", TerminalLocationId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Although it only reads a list, this call uses POST so that the filter object can travel
        /// as a JSON body instead of as query values.
        /// </summary>
        public static void GetGroupBookingCheckinList(object Body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GroupBookingCheckinList, Method.POST);
            string jsonSerializeObject = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", jsonSerializeObject, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Builds the same kind of JSON POST as the other methods but creates no RestClient here;
        /// the base address and execution are left to Utility.RequestAPI.
        /// </summary>
        public static void SaveBilliedTillDate(object requestBody, Action<IRestResponse> callback)
        {
            // Serialization happens before the request object exists; the resulting string is
            // attached as the body further down.
            var body = JsonConvert.SerializeObject(requestBody);
            RestRequest request = new RestRequest(RestConfig.SaveBilliedTillDate, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            // The callback is handed over as is, so when it runs is decided by Utility.RequestAPI
            // rather than by this method.
            Utility.RequestAPI(request, (callback));
        }

        /// <summary>
        /// Returns the RestRequestAsyncHandle, the only method here that does so, which lets the
        /// caller abort a report request that is still running.
        /// </summary>
        public static RestRequestAsyncHandle GetSalesByEmployeeReportData(object requestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var body = JsonConvert.SerializeObject(requestBody);
            RestRequest request = new RestRequest(RestConfig.SalesByEmployeemReportData, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            // The returned handle is the one ExecuteAsync gives back for this request, and the
            // callback is passed through unchanged.
            return client.ExecuteAsync(request, (callback));
        }
        /// <summary>
        /// Posts an inventory audit object as JSON with the full set of API key, user token, POS
        /// version and Content-Type headers.
        /// </summary>
        public static void SaveInventoryAudit(object requestBody, Action<IRestResponse> callback) 
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var body = JsonConvert.SerializeObject(requestBody);
            RestRequest request = new RestRequest(RestConfig.SaveInventoryAudit, Method.POST);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Creates a floor plan template from the posted JSON object.
        /// </summary>
        public static void SaveFloorPlanTemplate(object requestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var body = JsonConvert.SerializeObject(requestBody);
            RestRequest request = new RestRequest(RestConfig.SaveFloorPlanTemplate, Method.POST);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Edits a template through its own endpoint, using the same POST and JSON flow as the save
        /// call above. The server tells the two operations apart by endpoint, not by HTTP verb.
        /// </summary>
        public static void EditFloorPlanTemplate(object requestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            var body = JsonConvert.SerializeObject(requestBody);
            RestRequest request = new RestRequest(RestConfig.EditFloorPlanTemplate, Method.POST);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Lists floor plan templates for one club; ClubId is not nullable here, so a value is
        /// always sent, for example 0 if the caller passes the default.
        /// </summary>
        public static void GetFloorPlanTemplateList(long ClubId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetFloorPlanTemplateList, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The signature lets a caller leave classTypeId null while clubId always carries a value;
        /// what a missing class type means is left to the server.
        /// </summary>
        public static void GetMinimumSpendRules(long? classTypeId, long clubId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetMinimumSpendRuleList, Method.GET);
            request.AddParameter("classTypeId", classTypeId);
            request.AddParameter("clubId", clubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts minimum spend rule data as JSON to the MinimumSpendRuleSave endpoint with the full
        /// header set.
        /// </summary>
        public static void UpdateMinimumSpendRules(object requestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.MinimumSpendRuleSave, Method.POST);
            string jsonSerializeObject = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", jsonSerializeObject, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Gets inventory audits for a club, with ClubId as the only query value.
        /// </summary>
        public static void GetInventoryAudit(long? ClubId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetInventoryAudit, Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Looks up one product by barcode within a club. The query names are sent in lower case
        /// (clubId, barcode) even though the arguments are capitalised, so any renaming must follow
        /// the server's names, not the C# ones.
        /// </summary>
        public static void GetInventoryByBarcodeForInventoryAudit(long? ClubId,string Barcode, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetInventoryByBarcodeForInventoryAudit, Method.GET);
            request.AddParameter("clubId", ClubId);
            request.AddParameter("barcode", Barcode);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes one minimum spend rule, identified only by the id sent as a parameter of the
        /// DELETE request.
        /// </summary>
        public static void DeleteMinimumSpendRules(long id, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.DeleteMinimumSpendRule, Method.DELETE);
            request.AddParameter("id", id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Reads sale strategies with the same pattern of a nullable type and a required club as
        /// GetMinimumSpendRules, but sends them as ClassTypeID and ClubID.
        /// </summary>
        public static void GetClassTypeClubSaleStrategy(long? ClassTypeID, long ClubID, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetClassTypeClubSaleStrategyList, Method.GET);
            request.AddParameter("ClassTypeID", ClassTypeID);
            request.AddParameter("ClubID", ClubID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts a sale strategy object as JSON with the full header set.
        /// </summary>
        public static void UpdateClassTypeClubSaleStrategy(object requestBody, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.ClassTypeClubSaleStrategySave, Method.POST);
            string jsonSerializeObject = JsonConvert.SerializeObject(requestBody);
            request.AddParameter("application/json", jsonSerializeObject, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Deletes one sale strategy by ID; the callback receives the server's reply, which this
        /// method never inspects.
        /// </summary>
        public static void DeleteClassTypeClubSaleStrategy(long ID, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.DeleteClassTypeClubSaleStrategy, Method.DELETE);
            request.AddParameter("ID", ID);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Gets the products already counted in one audit of a club.
        /// </summary>
        public static void GetCountedProductsForInventoryAudit(long? ClubId,int? InventoryAuditId,Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetCountedProductsForInventoryAudit, Method.GET);
            request.AddParameter("ClubId", ClubId);
            // GetValueOrDefault turns a null audit id into 0, so a call with no audit sends
            // InventoryAuditId=0 instead of an empty value. A call with 15 sends 15.
            request.AddParameter("InventoryAuditId", InventoryAuditId.GetValueOrDefault());
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Gets the minimum spend rules that apply to one customer on one course; both ids are
        /// non-nullable, so both are always sent.
        /// </summary>
        public static void GetCustomerMinimumSpendRuleList(long customerID,long courseId, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetCustomerMinimumSpendRuleList, Method.GET);
            request.AddParameter("customerID", customerID);
            request.AddParameter("courseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.ExecuteAsync(request, callback);
        }
    }
}

/*
 * Sends point-of-sale data to a remote REST service. Each static method builds one RestSharp
 * request against RestConfig.EndPoint and attaches the API key, user token and POS version
 * headers. It then adds query values, a raw tab-separated file body (CSV for one export) or a
 * JSON-serialized object, and hands the request to ExecuteAsync. Nothing is returned: the caller's
 * callback receives the IRestResponse once the server answers, so each call returns before any
 * result exists. No state is shared between calls, and some methods take the token and version as
 * arguments where others read them from RestConfig.
 */
using FileHelpers;
using POSApp.Common;
using POSApp.Config;
using RestSharp;
using System;

namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {

        /// <summary>
        /// Asks for the products linked to one modifier category of a club. Because the request is
        /// a GET, RestSharp places both AddParameter values in the query string, so clubId 7 and
        /// modifierCategoryId 12 become ClubId=7&amp;ModifierCategoryId=12 after the
        /// RestConfig.GetSelectedProducts path.
        /// </summary>
        public static void GetSelectedProducts(Int64 clubId, Int64 modifierCategoryId, Action<IRestResponse> callback)
        {
            // A fresh client is created on every call, so nothing is cached or reused between
            // requests and calls can run side by side.
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetSelectedProducts, Method.GET);
            request.AddParameter("ClubId", clubId);
            request.AddParameter("ModifierCategoryId", modifierCategoryId);
            // The API key, user token and POS version all come from RestConfig statics here, so
            // whatever those hold at call time is what the server sees.
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // ExecuteAsync returns at once; transport failures reach the callback through the
            // response's status and error fields rather than being thrown from this method.
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Searches a club's products by free text. The search term goes through AddParameter,
        /// unlike the integer ids concatenated into URLs elsewhere in this class, so RestSharp
        /// URL-encodes it. A term such as "golf &amp; tee" therefore reaches the server whole
        /// instead of splitting the query at the ampersand.
        /// </summary>
        public static void GetSearchedProduct(Int64 clubId, string searchTerm, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.GetSearchedProducts, Method.GET);
            request.AddParameter("ClubId", clubId);
            request.AddParameter("SearchTerm", searchTerm);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uploads an inventory file for one club with PUT. The club id is appended directly to the
        /// path, so clubId 42 yields BulkImportInventory + "?clubId=42". No escaping is needed
        /// because an Int64 renders only as digits and an optional minus sign.
        /// </summary>
        public static void BulkImport(Int64 clubId, string fileName, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.BulkImportInventory + "?clubId=" + clubId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            // For a RequestBody parameter RestSharp treats the first argument as the content type,
            // so the bytes are sent unchanged as the body, labeled text/tab-separated-values.
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Unlike BulkImport, this carries no club id in the URL and uses POST, so apart from the
        /// headers the raw file body is the only data sent.
        /// </summary>
        public static void BulkExport(string fileName, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.BulkExportInventory, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Uploads a customer file for a club. This method and the later ones with
        /// APIUserTokenValue and POSVersionValue parameters send those arguments as the token and
        /// version headers. The API key header still comes from RestConfig.ApiKeyValue.
        /// </summary>
        public static void CustomersBulkImport(Int64 clubId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.CustomersBulkImport + "?clubId=" + clubId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            // The header value is the argument, so RestConfig.APIUserTokenValue is not consulted
            // here; a caller passing an outdated token gets that token sent as is.
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Same shape as CustomersBulkImport, with the same club-id query and caller-supplied
        /// headers; only the target path, RestConfig.CustomersGHINBulkImport, differs.
        /// </summary>
        public static void CustomersGHINBulkImport(Int64 clubId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.CustomersGHINBulkImport + "?clubId=" + clubId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Uploads a vendor file for a club. The tab-separated body and the caller-supplied token
        /// and version headers match the customer imports.
        /// </summary>
        public static void VendorsBulkImport(Int64 clubId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.VendorsBulkImport + "?clubId=" + clubId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uploads a chart-of-accounts file; the request differs from VendorsBulkImport only in its
        /// RestConfig path.
        /// </summary>
        public static void ChartOfAccountsBulkImport(Int64 clubId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.ChartOfAccountsBulkImport + "?clubId=" + clubId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Keyed by course rather than club: the URL carries courseId and AdminUserId, so courseId
        /// 3 and AdminUserId 15 give RackRatesImport + "?courseId=3&amp;AdminUserId=15".
        /// </summary>
        public static void RackRatesImport(Int64 courseId, Int64 AdminUserId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.RackRatesImport + "?courseId=" + courseId + "&AdminUserId=" + AdminUserId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Needs both a club id and a course id in the query. Unlike RackRatesImport it takes no
        /// token or version arguments, so it sends the RestConfig values.
        /// </summary>
        public static void BulkImportRackRateSchedule(Int64 clubId, Int64 courseId, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.BulkImportRackRateSchedule + "?clubId=" + clubId + "&courseId=" + courseId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Sends the admin user id alongside the club id, giving for example
        /// "?clubId=42&amp;AdminUserId=15". The club-plus-admin imports below build the same query
        /// against their own paths.
        /// </summary>
        public static void CourseUserInfoBulkImport(Int64 clubId, Int64 AdminUserId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.CourseUserInfoBulkImport + "?clubId=" + clubId + "&AdminUserId=" + AdminUserId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uploads membership rows; RestConfig.MembersshipsBulkImportPut supplies the path, and the
        /// rest of the request matches CourseUserInfoBulkImport.
        /// </summary>
        public static void MembershipsBulkImport(Int64 clubId, Int64 AdminUserId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.MembersshipsBulkImportPut + "?clubId=" + clubId + "&AdminUserId=" + AdminUserId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Carries three ids in the query in this order: clubId, courseId and AdminUserId, for
        /// example "?clubId=42&amp;courseId=3&amp;AdminUserId=15".
        /// </summary>
        public static void MemberSubMemberBulkImport(Int64 clubId, Int64 courseId, Int64 AdminUserId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.MemberSubmemberBulkImport + "?clubId=" + clubId + "&courseId=" + courseId + "&AdminUserId=" + AdminUserId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Identical in parameters, headers and query to MemberSubMemberBulkImport. Only the
        /// RestConfig path, MemberSubmemberBulkImportByNotes, separates the two, so choosing the
        /// method is what selects the server-side handling.
        /// </summary>
        public static void MemberSubMemberBulkImportByNotes(Int64 clubId, Int64 courseId, Int64 AdminUserId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.MemberSubmemberBulkImportByNotes + "?clubId=" + clubId + "&courseId=" + courseId + "&AdminUserId=" + AdminUserId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uploads member class rows under the club-plus-admin query used by
        /// CourseUserInfoBulkImport, with caller-supplied token and version headers.
        /// </summary>
        public static void MemberClassesBulkImport(Int64 clubId, Int64 AdminUserId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.MembersClassesBulkImportPut + "?clubId=" + clubId + "&AdminUserId=" + AdminUserId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uploads member balance rows. The two balance imports share parameters, headers and body
        /// type and differ only in path.
        /// </summary>
        public static void MemberBalancesBulkImport(Int64 clubId, Int64 AdminUserId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.MembersBalancesBulkImportPut + "?clubId=" + clubId + "&AdminUserId=" + AdminUserId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Same request as MemberBalancesBulkImport but sent to
        /// RestConfig.MembersBalancesBulkImportByMembershipIdPut; calling this method is the only
        /// way a caller reaches that endpoint.
        /// </summary>
        public static void MemberBalancesBulkImportByMembershipId(Int64 clubId, Int64 AdminUserId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.MembersBalancesBulkImportByMembershipIdPut + "?clubId=" + clubId + "&AdminUserId=" + AdminUserId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uploads sub-member rows for a club with the admin user id. Unlike
        /// MemberSubMemberBulkImport, it sends no course id.
        /// </summary>
        public static void SubMemberBulkImport(Int64 clubId, Int64 AdminUserId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.SubMemberBulkImport + "?clubId=" + clubId + "&AdminUserId=" + AdminUserId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }



        /// <summary>
        /// Aging balances upload. This method, the V2 method and the event variant build identical
        /// requests apart from their RestConfig paths.
        /// </summary>
        public static void MemberAgingBalancesBulkImport(Int64 clubId, Int64 AdminUserId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.MembersAgingBalancesBulkImportPut + "?clubId=" + clubId + "&AdminUserId=" + AdminUserId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Same as MemberAgingBalancesBulkImport but sent to the V2 path, so moving a caller
        /// between the two changes only which endpoint is reached.
        /// </summary>
        public static void MemberAgingBalancesBulkImportV2(Int64 clubId, Int64 AdminUserId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.MembersAgingBalancesBulkImportV2Put + "?clubId=" + clubId + "&AdminUserId=" + AdminUserId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Sends aging balances to the event path, with the club and admin ids in the query and
        /// caller-supplied token and version headers.
        /// </summary>
        public static void EventAgingBalancesBulkImport(Int64 clubId, Int64 AdminUserId, string fileName, string APIUserTokenValue, string POSVersionValue, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.EventAgingBalancesBulkImportPut + "?clubId=" + clubId + "&AdminUserId=" + AdminUserId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Uploads a member file with only the club id in the URL. Unlike the member imports above,
        /// it reads the token and version from RestConfig.
        /// </summary>
        public static void BulkImportMember(Int64 clubId, string fileName, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.BulkImportMember + "?clubId=" + clubId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The only upload here that labels its body text/csv instead of tab-separated values. It
        /// is POSTed with no id in the URL and with the RestConfig token and version.
        /// </summary>
        public static void BulkExportMember(string fileName, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.BulkExportMember, Method.POST);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("text/csv", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Keyed by course like RackRatesImport, so courseId 3 gives "?courseId=3"; the token and
        /// version headers come from RestConfig.
        /// </summary>
        public static void BulkImportCreditVoucher(long courseId, string fileName, byte[] fileStream, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.BulkImportCreditVoucher + "?courseId=" + courseId, Method.PUT);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddParameter("text/tab-separated-values", fileStream, ParameterType.RequestBody);
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Asks the server whether a barcode is already in use. The body object is turned into JSON
        /// with Newtonsoft, so its public properties become JSON fields: an anonymous object new {
        /// A = 1 } is sent as {"A":1}.
        /// </summary>
        public static void CheckBarcodeIsUnique(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.CheckBarcodeIsUnique, Method.POST);

            // A null body serializes to the literal text null, which is still posted as the
            // request body.
            String bodyData = Newtonsoft.Json.JsonConvert.SerializeObject(body);

            // The JSON string goes in as the raw body; the Content-Type header added below repeats
            // the same media type.
            request.AddParameter("application/json", bodyData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Creates a menu item by POSTing the caller's object as JSON, following the same steps as
        /// CheckBarcodeIsUnique.
        /// </summary>
        public static void AddMenuItem(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.AddMenuItem, Method.POST);

            String bodyData = Newtonsoft.Json.JsonConvert.SerializeObject(body);

            request.AddParameter("application/json", bodyData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Creates an inventory combo by POSTing the caller's object as JSON. The server's reply,
        /// including any error status, reaches the caller only through the callback's response.
        /// </summary>
        public static void AddInventoryCombo(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.AddInventoryCombo, Method.POST);

            String bodyData = Newtonsoft.Json.JsonConvert.SerializeObject(body);

            request.AddParameter("application/json", bodyData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// The only JSON method here that uses PUT; otherwise the body and headers are built
        /// exactly as in AddInventoryCombo.
        /// </summary>
        public static void EditInventoryComboDetail(object body, Action<IRestResponse> callback)
        {
            RestClient client = new RestClient(RestConfig.EndPoint);
            RestRequest request = new RestRequest(RestConfig.EditInventoryComboDetail, Method.PUT);

            String bodyData = Newtonsoft.Json.JsonConvert.SerializeObject(body);

            request.AddParameter("application/json", bodyData, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
    }

}

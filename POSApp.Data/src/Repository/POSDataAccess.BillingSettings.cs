/*
 * Sends point-of-sale configuration, billing, invoice export, campaign, upload and
 * range-integration requests to a remote REST service, with one static method per remote operation
 * and each response handed to the caller's callback. Every method builds a fresh RestClient on the
 * configured endpoint and a RestRequest on a resource path read from Config.RestConfig. It then
 * attaches the API key, user token and POS version headers, starts the call with ExecuteAsync and
 * returns at once. Object bodies are turned into JSON with Json.NET, lookups pass their values as
 * request parameters, and uploads send raw bytes. No state is kept between calls, so the methods
 * can be called in any order and the caller handles success and failure inside the callback.
 */
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Data.SQLite;


namespace POSApp.Data.Repository
{
    public partial class POSDataAccess : BasePosDataAccess
    {


        #region API Call

        #region Campaign
        /// <summary>
        /// Serializes the campaign object to JSON and POSTs it, returning before the request
        /// finishes. The server's reply arrives only through callback, including transport
        /// failures, which RestSharp records in the response status rather than throwing.
        /// </summary>
        public static void NewCampaign(object body, Action<IRestResponse> callback)
        {
            // A new client is built per call, so no client-level settings are reused between
            // requests. The endpoint is read from configuration at call time, so a changed value
            // applies to the next call.
            var Client = new RestClient(Config.RestConfig.EndPoint);
            // The resource path comes from configuration rather than a literal, so sending a call
            // to another path is a configuration change, not a code change.
            var request = new RestRequest(Config.RestConfig.NewCampaign,
               Method.POST);
            // A null body serializes to the JSON text null, which is still sent as the request
            // body.
            string json = JsonConvert.SerializeObject(body);
            // For a RequestBody parameter, RestSharp uses the name as the body's content type, so
            // the first argument here is a media type, not a field name.
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            // Each method in this file adds these three headers itself rather than through a
            // shared helper, so a header change must be repeated in every method.
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            // The handle returned by ExecuteAsync is discarded, so the request cannot be cancelled
            // from here. The callback may run on a different thread from the caller, so UI work
            // inside it has to be marshalled back.
            Client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Uploads one campaign attachment. Despite its name, fileName holds the file's bytes,
        /// which become the raw POST body, while the file name sent to the server is always
        /// attachment1.
        /// </summary>
        public static void CampaignAttachment(long? clubId, string campaignId, string extension, byte[] fileName, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            // The query string is built by plain concatenation: a null clubId becomes an empty
            // value (clubId=), and campaignId and extension are inserted exactly as given. For
            // example, clubId 12, campaignId "7" and extension "png" give
            // ?clubId=12&campaignId=7&extension=png&fileName=attachment1.
            var request = new RestRequest(Config.RestConfig.CampaignAttachment
                + "?clubId=" + clubId + "&campaignId=" + campaignId + "&extension=" + extension + "&fileName=attachment1",
               Method.POST);
            // The bytes go out with an image/jpeg content type whatever the extension argument
            // says, and no JSON serialization is involved.
            request.AddParameter("image/jpeg", fileName, ParameterType.RequestBody);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);

            Client.ExecuteAsync(request, callback);
        }
        #endregion
        #region Banner

        /// <summary>
        /// Posts banner image data for a club event. fileData is handed to RestSharp as the raw
        /// request body without any conversion in this method.
        /// </summary>
        public static void UploadBanner(long? ClubId, long? EventId, string AttachmentType, object fileData, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);

            // The AttachmentType value sent is always the literal BannerImage. A null ClubId or
            // EventId leaves its query value empty.
            var request = new RestRequest(Config.RestConfig.UploadBanner + "?ClubId=" + ClubId + "&EventId=" + EventId + "&AttachmentType=" + "BannerImage",
               Method.POST);
            request.AddParameter("image/jpeg", fileData, ParameterType.RequestBody);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            Client.ExecuteAsync(request, callback);
        }

        #endregion
        #region Events
        /// <summary>
        /// Uploads an event's online-registration image as raw bytes and reports the server's reply
        /// through callback.
        /// </summary>
        public static void UploadEventOnlineRegistrationImage(long? eventId,
           string attachmentType, string extension, string fileName,
           byte[] fileStream, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);

            // Unlike the campaign and banner uploads, the text values here are escaped with
            // Uri.EscapeDataString, and a null one becomes an empty value through ?? "". For
            // example, a file name of "my photo.png" travels as my%20photo.png, while a null
            // eventId leaves eventId= empty.
            var request = new RestRequest(Config.RestConfig.EventOnlineRegistrationImage
                + "?&eventId=" + eventId + "&attachmentType=" + Uri.EscapeDataString(attachmentType ?? "") + "&extension=" + Uri.EscapeDataString(extension ?? "") + "&fileName=" + Uri.EscapeDataString(fileName ?? ""),
               Method.POST);

            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            // The whole byte array is sent as the request body, so the full image is held in
            // memory for the length of the upload.
            request.AddParameter("file", fileStream, ParameterType.RequestBody);
            Client.ExecuteAsync(request, callback);


        }
        #endregion
        #region Settings
        /// <summary>
        /// Posts application settings as JSON, following the same build, header and send steps as
        /// NewCampaign but on the SaveAppSettings resource.
        /// </summary>
        public static void SaveAppSettings(object body, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.SaveAppSettings,
               Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            Client.ExecuteAsync(request, callback);
        }

        #region Billing Methodology Settings

        /// <summary>
        /// Uses the same JSON POST pattern for billing methodology settings. What the body must
        /// contain is decided by the server and is not checked here.
        /// </summary>
        public static void SaveBillingMethodologySettings(object body, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.SaveBillingMethodologySetting,
               Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            Client.ExecuteAsync(request, callback);
        }

        #endregion


        #region Recurring Billing And Charge Settings

        /// <summary>
        /// Uses the same JSON POST pattern again, aimed at the recurring billing and charge
        /// settings resource.
        /// </summary>
        public static void SaveRecurringBillingAndChargeSettings(object body, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.SaveRecurringBillingAndChargeSettings,
               Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            Client.ExecuteAsync(request, callback);
        }

        #region Send Latest Invoices settings

        /// <summary>
        /// Although it concerns settings, this is a GET, so RestSharp places the date, club id and
        /// preference in the query string instead of a body.
        /// </summary>
        public static void SendLatestInvoicesSettings(DateTime InvoiceDate, long? clubId, string preference, Action<IRestResponse> callback)
        {
            // Only the calendar date is sent, as a four-digit year, two-digit month and two-digit
            // day joined by hyphens. The time of day and the DateTime kind are dropped, and no
            // time-zone conversion happens here.
            string _invoiceDate = InvoiceDate.ToString("yyyy-MM-dd");
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.GetSendLatestInvoicesSettings,
               Method.GET);
            request.AddParameter("InvoiceDate", _invoiceDate);
            request.AddParameter("clubId", clubId);
            request.AddParameter("Preference", preference);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            Client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Bulk Export LatestInvoices
        /// <summary>
        /// Asks the server with a GET to export the latest invoices for InvoiceDate to the ToEmail
        /// address for one club. The export itself happens on the server, and this method only
        /// passes the three values as query parameters.
        /// </summary>
        public static void BulkExportLatestInvoices(DateTime InvoiceDate, string ToEmail, long? clubId, Action<IRestResponse> callback)
        {
            // Uses the same date-only formatting as SendLatestInvoicesSettings, so both calls send
            // a given day in identical form.
            string _invoiceDate = InvoiceDate.ToString("yyyy-MM-dd");
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.BulkExportLatestInvoices,Method.GET);
            request.AddParameter("InvoiceDate", _invoiceDate);
            request.AddParameter("ToEmail", ToEmail);
            request.AddParameter("clubId", clubId);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            Client.ExecuteAsync(request, callback);
        }

        #endregion
        #region Bulk Export Print Invoices
        /// <summary>
        /// Has the same request shape as BulkExportLatestInvoices but goes to the print-invoices
        /// export resource. The parameter names InvoiceDate, ToEmail and clubId are sent as written
        /// here, so renaming them changes what the server receives.
        /// </summary>
        public static void BulkExportPrintInvoices(DateTime InvoiceDate, string ToEmail, long? clubId, Action<IRestResponse> callback)
        {
            string _invoiceDate = InvoiceDate.ToString("yyyy-MM-dd");
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.BulkExportPrintInvoices, Method.GET);
            request.AddParameter("InvoiceDate", _invoiceDate);
            request.AddParameter("ToEmail", ToEmail);
            request.AddParameter("clubId", clubId);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            Client.ExecuteAsync(request, callback);
        }

        #endregion


        #region Membership Recurring Billing Items

        /// <summary>
        /// Creates a recurring billing item for a membership by POSTing the serialized body. The
        /// WithClassType variant below differs only in its resource path.
        /// </summary>
        public static void AddMembershipRecurringBillingItem(object body, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.AddMembershipRecurringBillingItem,
               Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            Client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Builds and sends exactly like AddMembershipRecurringBillingItem, so the choice between
        /// the two is made by the caller through which method it calls.
        /// </summary>
        public static void AddMembershipRecurringBillingItemWithClassType(object body, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.AddMembershipRecurringBillingItemWithClassType,
               Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            Client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Reads the recurring billing items for one course membership. The id argument is sent
        /// under the name courseMembershipId, so callers pass the membership's id, not an item's
        /// id.
        /// </summary>
        public static void GetMembershipRecurringBillingItems(long? id, long? clubId, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.GetMembershipRecurringBillingItems,
               Method.GET);
            request.AddParameter("courseMembershipId", id);
            request.AddParameter("clubId", clubId);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            Client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Removes one recurring billing item with an HTTP DELETE, passing id as the
        /// membershipRecurringBillingItemId parameter, with no JSON body.
        /// </summary>
        public static void DeleteMembershipRecurringBillingItem(long? id, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.DeleteMembershipRecurringBillingItem,
               Method.DELETE);
            request.AddParameter("membershipRecurringBillingItemId", id);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            Client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Edits a recurring billing item. It differs from the add method only in its resource path
        /// and in using PUT instead of POST.
        /// </summary>
        public static void EditMembershipRecurringBillingItem(object body, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.EditMembershipRecurringBillingItem,
               Method.PUT);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            Client.ExecuteAsync(request, callback);
        }

        #endregion


        #region Select Pi Settings
        /// <summary>
        /// Saves the Select Pi settings as JSON. No Content-Type header is added here, but the body
        /// parameter's name still labels the JSON as application/json.
        /// </summary>
        public static void SaveSelectPiSetting(object body, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.SaveSelectPiSettings,
               Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            Client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Fetches one club's Select Pi settings, with ClubId carried in the query string of the
        /// GET.
        /// </summary>
        public static void GetSelectPiSetting(long? ClubId, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.GetSelectPiSettings,
               Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            Client.ExecuteAsync(request, callback);
        }
        #endregion


        #region InRange

        /// <summary>
        /// Enables the range integration by POSTing the JSON body. ErangeDisableSetting has the
        /// same shape, so enabling and disabling are told apart by the resource path alone.
        /// </summary>
        public static void ErangeEnableSetting(object body, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.ErangeEnable,
                Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
           Client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Posts membership class data to the membership-settings classes resource, in the same
        /// JSON form as the other save methods.
        /// </summary>
        public static void AddMembershipClasses(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.AddMembershipSettingsClasses,
                Method.POST);
            string json = JsonConvert.SerializeObject(Body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Mirrors ErangeEnableSetting except for the resource path, and it also sets the
        /// Content-Type header explicitly.
        /// </summary>
        public static void ErangeDisableSetting(object body, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.ErangeDisable,
                Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            Client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// This is one of four per-club GET lookups in this region that differ only in resource
        /// path, and each sends the club as the ClubId query parameter.
        /// </summary>
        public static void GetErangeSetting(long? ClubId, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.GetErangeSetting,
               Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            Client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Follows the same per-club GET lookup as GetErangeSetting, aimed at the range express
        /// settings resource.
        /// </summary>
        public static void GetRangeExpressSetting(long? ClubId, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.GetRangeExpressSetting,
               Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            Client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Follows the same per-club GET lookup, aimed at the critical impact settings resource.
        /// </summary>
        public static void GetCriticalImpactSetting(long? ClubId, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.GetCriticalImpactSetting,
               Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            Client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Follows the same per-club GET lookup, aimed at the range integration resource.
        /// </summary>
        public static void GetInrangeIntegration(long? ClubId, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.GetInrangeIntegration,
               Method.GET);
            request.AddParameter("ClubId", ClubId);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");

            Client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Enables range express by POSTing the JSON body. Like SaveCriticalImpact, it relies on
        /// the body parameter's name for the content type rather than an explicit header.
        /// </summary>
        public static void RangeExpressEnable(object body, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.RangeExpressEnable,
                Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            Client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Saves critical impact settings as JSON, following the same steps as RangeExpressEnable
        /// on a different resource path.
        /// </summary>
        public static void SaveCriticalImpact(object body, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.SaveCriticalImpact,
                Method.POST);
            string json = JsonConvert.SerializeObject(body);
            request.AddParameter("application/json", json, ParameterType.RequestBody);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            Client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Asks the server to sync customers for the critical impact integration. This POST has no
        /// body and carries only the club id.
        /// </summary>
        public static void SyncCustomersCriticalImpact(long? ClubId, Action<IRestResponse> callback)
        {
            var Client = new RestClient(Config.RestConfig.EndPoint);
            var request = new RestRequest(Config.RestConfig.SyncCustomersCriticalImpact,
                Method.POST);
            // ParameterType.QueryString is needed because, on a POST, RestSharp would otherwise
            // put a plain parameter into a form-encoded body. The name here is clubId in lower
            // camel case, unlike the ClubId used by the GET lookups.
            request.AddParameter("clubId", ClubId,ParameterType.QueryString);
            request.AddHeader(Config.RestConfig.ApiKey, Config.RestConfig.ApiKeyValue);
            request.AddHeader(Config.RestConfig.APIUserTokenKey, Config.RestConfig.APIUserTokenValue);
            request.AddHeader(Config.RestConfig.POSVersionKey, Config.RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            Client.ExecuteAsync(request, callback);
        }
        #endregion

        #endregion

        #endregion

        #endregion
    }
}

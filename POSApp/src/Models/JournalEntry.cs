/*
 * Wraps journal-entry setup endpoints in static helpers, together with the JSON shapes those
 * endpoints exchange. Each lookup region has an item class, a Data class that names the list, and
 * a Body envelope that holds that Data under Record beside the paging counters, Status and
 * Message. Each region also has one method that sends a GET filtered by clubId. Every method
 * builds a fresh RestClient from a RestConfig address, adds an API key header and calls
 * ExecuteAsync, so results reach the caller only through its callback as a raw IRestResponse.
 * Save, update and delete calls send journal setups, and the default setup goes to a separate
 * address that also carries a user token.
 */
using Newtonsoft.Json;
using POSApp.Config;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace POSApp.Models
{
   public class JournalEntry
    {
        #region TransactionTypes
        /// <summary>
        /// One transaction type row; Newtonsoft fills it by matching JSON keys to these property
        /// names.
        /// </summary>
        public class TransactionTypes
        {
            public long Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }        
        }

        /// <summary>
        /// Envelope for the transaction type list: the rows sit two levels down at
        /// Record.TransactionTypes, while the paging counters and Status/Message describe the call
        /// as a whole.
        /// </summary>
        public class TransactionTypesBody
        {
            public TransactionTypesData Record { get; set; }
            public int TotalPages { get; set; }
            public int Page { get; set; }
            public int PageSize { get; set; }
            public int TotalRecords { get; set; }
            public int Status { get; set; }
            public string Message { get; set; }
        }
        public class TransactionTypesData
        {
            /// <summary>
            /// The property name is the JSON key that carries the list, so renaming it leaves the
            /// list null after deserialization.
            /// </summary>
            public List<TransactionTypes> TransactionTypes { get; set; }
        }

        /// <summary>
        /// Because the request is a GET, clubId goes on the query string; the returned handle lets
        /// the caller abort the request.
        /// </summary>
        public static RestRequestAsyncHandle GetTransactionTypes(long clubId, Action<IRestResponse> callback)
        {
            // A new client per call, so a change to RestConfig.baseurl takes effect on the next
            // request.
            var client = new RestClient(RestConfig.baseurl);

            var request = new RestRequest("JournalEntry/GetTransactionTypes", Method.GET);
            request.AddParameter("clubId", clubId);

            request.AddHeader("ApiKey", RestConfig.apikey);
            request.AddHeader("Content-Type", "application/json");

            return client.ExecuteAsync(request, callback);
        }

        #endregion

        #region Departments
        public class DepartmentTypes
        {
            public long DepartmentId { get; set; }
            public string DepartmentAndSubDepartment { get; set; }
        }

        public class DepartmentTypesBody
        {
            public DepartmentTypesData Record { get; set; }
            public int TotalPages { get; set; }
            public int Page { get; set; }
            public int PageSize { get; set; }
            public int TotalRecords { get; set; }
            public int Status { get; set; }
            public string Message { get; set; }
        }
        public class DepartmentTypesData
        {
            public List<DepartmentTypes> DepartmentTypes { get; set; }
        }

        /// <summary>
        /// Same pattern as GetTransactionTypes against the departments endpoint; the matching shape
        /// is DepartmentTypesBody, with rows under Record.DepartmentTypes.
        /// </summary>
        public static RestRequestAsyncHandle GetDepartmets(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.baseurl);

            var request = new RestRequest("JournalEntry/GetAllDepartmentsAndSubDepartments", Method.GET);
            request.AddParameter("clubId", clubId);

            request.AddHeader("ApiKey", RestConfig.apikey);
            request.AddHeader("Content-Type", "application/json");

            return client.ExecuteAsync(request, callback);
        }
        #endregion

        #region GetChartOfAccounts
        public class ChartOfAccounts
        {
            public long Id { get; set; }
            public string CodeAndName { get; set; }
        }

        public class ChartOfAccountsBody
        {
            public ChartOfAccountsData Record { get; set; }
            public int TotalPages { get; set; }
            public int Page { get; set; }
            public int PageSize { get; set; }
            public int TotalRecords { get; set; }
            public int Status { get; set; }
            public string Message { get; set; }
        }
        public class ChartOfAccountsData
        {
            public List<ChartOfAccounts> ChartOfAccounts { get; set; }
        }

        /// <summary>
        /// Same GET-by-clubId pattern; the matching shape is ChartOfAccountsBody, with rows under
        /// Record.ChartOfAccounts.
        /// </summary>
        public static RestRequestAsyncHandle GetChartOfAccounts(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.baseurl);

            var request = new RestRequest("JournalEntry/GetGF_ChartOfAccounts", Method.GET);
            request.AddParameter("clubId", clubId);

            request.AddHeader("ApiKey", RestConfig.apikey);
            request.AddHeader("Content-Type", "application/json");

            return client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Class

        public class ChartOfClasses
        {
            public long Id { get; set; }
            public string Name { get; set; }
        }

        public class ChartOfClassesBody
        {
            public ChartOfClassesData Record { get; set; }
            public int TotalPages { get; set; }
            public int Page { get; set; }
            public int PageSize { get; set; }
            public int TotalRecords { get; set; }
            public int Status { get; set; }
            public string Message { get; set; }
        }
        public class ChartOfClassesData
        {
            /// <summary>
            /// The JSON key is ChartOfAccountClassifications rather than the type name, so the
            /// property name must keep matching that key.
            /// </summary>
            public List<ChartOfClasses> ChartOfAccountClassifications { get; set; }
        }

        /// <summary>
        /// Unlike the other lookups, this targets the ChartOfAccountClassifications controller
        /// rather than JournalEntry.
        /// </summary>
        public static RestRequestAsyncHandle GetChartOfClasses(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.baseurl);

            var request = new RestRequest("ChartOfAccountClassifications/GetGF_ChartOfAccountClassifications", Method.GET);
            request.AddParameter("clubId", clubId);

            request.AddHeader("ApiKey", RestConfig.apikey);
            request.AddHeader("Content-Type", "application/json");

            return client.ExecuteAsync(request, callback);
        }
        #endregion

        #region QBVendors
        public class QBVendors
        {
            public long Id { get; set; }
            public string VendorName { get; set; }
        }

        public class QBVendorsBody
        {
            public QBVendorsData Record { get; set; }
            public int TotalPages { get; set; }
            public int Page { get; set; }
            public int PageSize { get; set; }
            public int TotalRecords { get; set; }
            public int Status { get; set; }
            public string Message { get; set; }
        }
        public class QBVendorsData
        {
            /// <summary>
            /// Vendor rows arrive under the key QBVendorList, not under the type name.
            /// </summary>
            public List<QBVendors> QBVendorList { get; set; }
        }

        public static RestRequestAsyncHandle GetQBVendors(long clubId, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.baseurl);
            var request = new RestRequest("JournalEntry/GetQBVendors", Method.GET);

            request.AddParameter("clubId", clubId);

            request.AddHeader("ApiKey", RestConfig.apikey);
            request.AddHeader("Content-Type", "application/json");

            return client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Journal Entry List & CRUD

        /// <summary>
        /// Stored setup row with audit fields; its ids are non-nullable longs, so a JSON null in
        /// any of them fails Newtonsoft conversion, unlike the nullable ids in JournalEntryList and
        /// SpecificEntityJournalEntry.
        /// </summary>
        public class QuickBooksJournalEntry
        {
            public long ID { get; set; }
            public long EntityID { get; set; }
            public string EntityType { get; set; }
            public long DebitChartofAccountID { get; set; }
            public long CreditChartofAccountID { get; set; }
            public long ClassificationID { get; set; }
            public long VendorID { get; set; }
            public string Memo { get; set; }
            public Boolean UseItemCost { get; set; }
            public Boolean IsDeleted { get; set; }
            public long ClubID { get; set; }
            public string CreatedBy { get; set; }
            public DateTime CreatedAt { get; set; }
            public string UpdatedBy { get; set; }
            public DateTime UpdatedAt { get; set; }
        }

        public class QuickBooksJournalEntryBody
        {
            public QuickBooksJournalEntryData Record { get; set; }
            public int TotalPages { get; set; }
            public int Page { get; set; }
            public int PageSize { get; set; }
            public int TotalRecords { get; set; }
            public int Status { get; set; }
            public string Message { get; set; }
        }
        public class QuickBooksJournalEntryData
        {
            /// <summary>
            /// Holds a single entry, not a list, under the key QuickBooksJournalEntry.
            /// </summary>
            public QuickBooksJournalEntry QuickBooksJournalEntry { get; set; }
        }

        /// <summary>
        /// One list row that carries ids beside display names for the entity, accounts,
        /// classification, vendor and terminal location; a JSON null leaves an id such as VendorID
        /// null rather than 0.
        /// </summary>
        public class JournalEntryList
        {
            public long ID { get; set; }
            public long EntityID { get; set; }
            public string EntityName { get; set; }
            public string EntityType { get; set; }
            public long? DebitChartofAccountID { get; set; }
            public long? CreditChartofAccountID { get; set; }
            public string CreditAccountName { get; set; }
            public string DebitAccountName { get; set; }
            public long? ClassificationID { get; set; }
            public string ClassificationName { get; set; }
            public long? VendorID { get; set; }
            public string VendorName { get; set; }
            public string Memo { get; set; }
            public Boolean UseItemCost { get; set; }
            public long? TerminalLocationId { get; set; }
            public string TerminalLocation { get; set; }

        }

        public class JournalEntryBody
        {
            public JournalEntryData Record { get; set; }
            public int TotalPages { get; set; }
            public int Page { get; set; }
            public int PageSize { get; set; }
            public int TotalRecords { get; set; }
            public int Status { get; set; }
            public string Message { get; set; }
        }
        public class JournalEntryData
        {
            /// <summary>
            /// ObservableCollection, so a bound list view updates when rows are added or removed
            /// after deserialization.
            /// </summary>
            public ObservableCollection<JournalEntryList> JournalEntryList { get; set; }
        }

        /// <summary>
        /// Fetches one page of journal entries filtered by type and searchterm, with all five
        /// values on the query string; it returns void, so the request handle is dropped and the
        /// caller cannot abort the call.
        /// </summary>
        public static void GetJournalEnrty(long clubId, string type, string searchterm, int? pageSize, int? pageindex, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.baseurl);
            var request = new RestRequest("JournalEntry/GetJournalEntryList", Method.GET);

            request.AddParameter("clubId", clubId);
            request.AddParameter("type", type);
            request.AddParameter("searchterm", searchterm);
            request.AddParameter("pageSize", pageSize);
            request.AddParameter("pageindex", pageindex);


            request.AddHeader("ApiKey", RestConfig.apikey);
            request.AddHeader("Content-Type", "application/json");

            client.ExecuteAsync(request, callback);
        }

        /// <summary>
        /// Single-entry shape with nullable links and the terminal location id, but without the
        /// display names that JournalEntryList carries.
        /// </summary>
        public class SpecificEntityJournalEntry
        {
            public long ID { get; set; }
            public long EntityID { get; set; }
            public string EntityType { get; set; }
            public long? DebitChartofAccountID { get; set; }
            public long? CreditChartofAccountID { get; set; }
            public long? ClassificationID { get; set; }
            public long? VendorID { get; set; }
            public string Memo { get; set; }
            public Boolean UseItemCost { get; set; }
            public string CreatedBy { get; set; }
            public DateTime CreatedAt { get; set; }
            public long? TerminalLocationId { get; set; }

        }
        /// <summary>
        /// Envelope for the single-entry fetch: Record is the entry itself, with no Data wrapper
        /// and no paging fields.
        /// </summary>
        public class JournalEntriesResponseBody
        {
            public SpecificEntityJournalEntry Record { get; set; }
            public int Status { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// Fetches one entry by Id and the Entity string within a club; the matching shape is
        /// JournalEntriesResponseBody.
        /// </summary>
        public static RestRequestAsyncHandle TaxSpecificJournalEntry(long clubId, long Id, string Entity, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.baseurl);
            var request = new RestRequest("JournalEntry/GetSingleJournalEntry", Method.GET);

            request.AddParameter("clubId", clubId);
            request.AddParameter("Id", Id);
            request.AddParameter("Entity", Entity);


            request.AddHeader("ApiKey", RestConfig.apikey);
            request.AddHeader("Content-Type", "application/json");

            return client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// A flat shape whose rows sit in a plain List under JournalEntryObject, without Record or
        /// paging fields.
        /// </summary>
        public class JournalEntrylistResponse
        {
            public int Status { get; set; }
            public string Message { get; set; }
            public List<JournalEntryList> JournalEntryObject { get; set; }
        }

        /// <summary>
        /// Serializes any object with Newtonsoft and posts it as the raw body; with RequestBody,
        /// RestSharp uses the parameter name application/json as the body's content type. The
        /// passed object's property names become the JSON keys.
        /// </summary>
        public static RestRequestAsyncHandle SaveJournalEnrty(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.baseurl);
            var request = new RestRequest("JournalEntry/SaveGF_JournalEntrySetup", Method.POST);


            var body = JsonConvert.SerializeObject(Body);

            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader("ApiKey", RestConfig.apikey);
            request.AddHeader("Content-Type", "application/json");


            return client.ExecuteAsync(request, callback);
        }
        /// <summary>
        /// Same as SaveJournalEnrty but sent as a PUT to the update endpoint; the entry being
        /// changed can be identified only from inside Body, because no other parameter is sent.
        /// </summary>
        public static RestRequestAsyncHandle UpdateJournalEnrty(object Body, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.baseurl);
            var request = new RestRequest("JournalEntry/UpdateGF_JournalEntrySetup", Method.PUT);


            var body = JsonConvert.SerializeObject(Body);

            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader("ApiKey", RestConfig.apikey);
            request.AddHeader("Content-Type", "application/json");


            return client.ExecuteAsync(request, callback);
        }


        /// <summary>
        /// Deletes by Id alone, without clubId, and like GetJournalEnrty it returns void, so no
        /// handle is exposed.
        /// </summary>
        public static void DeleteJournalEntry(long Id, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.baseurl);
            var request = new RestRequest("JournalEntry/DeleteGF_JournalEntrySetup", Method.DELETE);

            request.AddParameter("Id", Id);

            request.AddHeader("ApiKey", RestConfig.apikey);
            request.AddHeader("Content-Type", "application/json");


            client.ExecuteAsync(request, callback);
        }
        #endregion

        #region Default any job levl journal setup
        /// <summary>
        /// Posts to RestConfig.EndPoint rather than baseurl and takes the API key header name and
        /// value from RestConfig.ApiKey and ApiKeyValue; it is the only call here that also sends a
        /// user token header, carrying whatever APIUserTokenValue holds at call time.
        /// </summary>
        public static void SaveDefaultJournalEntry(object requestBody, Action<IRestResponse> callback)
        {
            var client = new RestClient(RestConfig.EndPoint);


            var request = new RestRequest("JournalEntry/SaveDefault", Method.POST);

            var body = JsonConvert.SerializeObject(requestBody);

            request.AddParameter("application/json", body, ParameterType.RequestBody);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            client.ExecuteAsync(request, callback);
        }
        #endregion
    }
}

/*
 * Connects the POS app to accounting in two ways: a process-wide QuickBooks Desktop session held
 * in requestProcessor, ticket and connectionOpen, and synchronous or awaited REST calls to the
 * club API. A qbXML request is built with GetXMLDocument, then GetInnerXMLforQB, then
 * MakeSimpleElem children appended under the returned element, and sent by
 * SendRequestToQuickBooksDesktop, which opens the session on demand. CloseQuickBooksConnection
 * resets all three fields. API calls get their key, user token, version and content-type headers
 * from AddHeaders. Most return the raw reply text from Execute without checking the status.
 */
using System;
using System.Threading.Tasks;
using System.Xml;
using Interop.QBXMLRP2Lib;
using log4net;
using Newtonsoft.Json;
using POSApp.Config;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using RestSharp;

namespace POSApp.App_Code
{
    /// <summary>
    /// The accounting connections: the QuickBooks Desktop session (through the QuickBooks XML
    /// request processor, when QuickBooks is installed), the qbXML request documents, and the club
    /// API calls that read and record the journal batches of a sync.
    /// </summary>
    public static class GlobalClass
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(GlobalClass));

        private const string QuickBooksApplicationName = "POSApp";

        /// <summary>
        /// Late-bound COM object, so its method calls resolve only at run time; it is set by
        /// OpenQuickBooksDesktopConnection and cleared by CloseQuickBooksConnection.
        /// </summary>
        private static dynamic requestProcessor;
        /// <summary>
        /// Session ticket from BeginSession; ProcessRequest and EndSession both need it.
        /// </summary>
        private static string ticket;

        /// <summary>
        /// Set to true only after both OpenConnection2 and BeginSession have succeeded.
        /// </summary>
        public static bool connectionOpen { get; private set; }

        /// <summary>
        /// The signed-in user's id as the sync records keep it.
        /// </summary>
        public static string LoggedInUserID
        {
            // Null when no user is signed in, through the null-conditional access.
            get { return ApplicationData.Instance.CurrentUser?.Id; }
        }

        /// <summary>
        /// Opens a session with the company file open in QuickBooks Desktop; false when QuickBooks
        /// or its request processor is not there.
        /// </summary>
        public static bool OpenQuickBooksDesktopConnection()
        {
            // An open session is reused as is; it is not checked before reuse.
            if (connectionOpen)
                return true;
            try
            {
                // Returns null when the ProgID is not registered, so this path returns false
                // without writing a log entry.
                var processorType = Type.GetTypeFromProgID("QBXMLRP2.RequestProcessor");
                if (processorType == null)
                    return false;
                requestProcessor = Activator.CreateInstance(processorType);
                // The connection must be open before BeginSession can return a ticket, so these
                // two calls keep this order.
                requestProcessor.OpenConnection2("", QuickBooksApplicationName, (int)QBXMLRPConnectionType.localQBD);
                ticket = requestProcessor.BeginSession("", (int)QBFileMode.qbFileOpenDoNotCare);
                connectionOpen = true;
            }
            catch (Exception ex)
            {
                logger.Error("QuickBooks connection failed", ex);
                // After any failure the state reads as not connected, so the next call tries the
                // whole open sequence again.
                requestProcessor = null;
                connectionOpen = false;
            }
            return connectionOpen;
        }

        public static void CloseQuickBooksConnection()
        {
            try
            {
                if (requestProcessor != null)
                {
                    // The session is ended before the connection it runs inside is closed.
                    if (ticket != null)
                        requestProcessor.EndSession(ticket);
                    requestProcessor.CloseConnection();
                }
            }
            catch (Exception ex)
            {
                logger.Error("QuickBooks disconnection failed", ex);
            }
            finally
            {
                // Runs even when EndSession or CloseConnection throws, so a later open always
                // starts from an empty state.
                ticket = null;
                requestProcessor = null;
                connectionOpen = false;
            }
        }

        /// <summary>
        /// A new qbXML request document; GetInnerXMLforQB adds its message set.
        /// </summary>
        public static XmlDocument GetXMLDocument()
        {
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));
            // The processing instruction has to come before the root element, which
            // GetInnerXMLforQB appends after it; calling that method twice on one document throws,
            // because a document can hold only one root element.
            doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"13.0\""));
            return doc;
        }

        /// <summary>
        /// Adds QBXML/QBXMLMsgsRq to the document and returns QBXMLMsgsRq, the parent of the
        /// requests.
        /// </summary>
        public static XmlElement GetInnerXMLforQB(XmlDocument doc)
        {
            XmlElement outer = doc.CreateElement("QBXML");
            doc.AppendChild(outer);
            XmlElement inner = doc.CreateElement("QBXMLMsgsRq");
            outer.AppendChild(inner);
            // With stopOnError, QuickBooks skips the remaining requests in the set after the first
            // one that fails.
            inner.SetAttribute("onError", "stopOnError");
            return inner;
        }

        public static XmlElement MakeSimpleElem(XmlDocument doc, string tagName, string tagValue)
        {
            XmlElement element = doc.CreateElement(tagName);
            // InnerText escapes markup characters, so "A&B" is written out as A&amp;B.
            element.InnerText = tagValue;
            return element;
        }

        /// <summary>
        /// Sends the request to QuickBooks Desktop, opening the session first when needed, and
        /// returns the response document's text.
        /// </summary>
        public static string SendRequestToQuickBooksDesktop(XmlDocument doc)
        {
            // When no session can be opened, the caller gets InvalidOperationException; the
            // underlying error appears only in the log.
            if (!OpenQuickBooksDesktopConnection())
                throw new InvalidOperationException("QuickBooks Desktop is not connected.");
            // OuterXml includes the declaration and the version instruction, so the text
            // QuickBooks receives is a complete document.
            return requestProcessor.ProcessRequest(ticket, doc.OuterXml);
        }

        /// <summary>
        /// Posts a journal entry to the JCM ledger through the club API; a post the API does not
        /// accept returns null.
        /// </summary>
        public static async Task<JournalEntrySyncResponse> SendRequestToJcmAccounting(JcmJournalEntry journalEntry)
        {
            var request = NewRequest(RestConfig.SendRequestToJcmAccounting, Method.POST);
            request.AddParameter("application/json", JsonConvert.SerializeObject(journalEntry), ParameterType.RequestBody);
            var response = await new RestClient(RestConfig.EndPoint).ExecuteTaskAsync(request);
            // Any status other than 200, including 201 or a request that never got a reply, gives
            // null.
            return response.StatusCode == System.Net.HttpStatusCode.OK ? JsonConvert.DeserializeObject<JournalEntrySyncResponse>(response.Content) : null;
        }

        /// <summary>
        /// Posts a UTF-8 JSON body to the given address with the POS API headers and returns the
        /// reply text.
        /// </summary>
        public static string CallPostAPI(string url, byte[] body)
        {
            // No resource is set here, so the url passed in is the full address and serves as the
            // client's base URL.
            var request = new RestRequest(Method.POST);
            AddHeaders(request);
            request.AddParameter("application/json", body, ParameterType.RequestBody);
            // Blocks the calling thread until the reply arrives; Content is returned whatever the
            // status code.
            return new RestClient(url).Execute(request).Content;
        }

        public static string GetBatchSync(DateTime fromDate, DateTime toDate, long? lastSyncOrderId)
        {
            return GetBatches(RestConfig.GetBatchSync, fromDate, toDate, lastSyncOrderId);
        }

        public static string GetBatchSyncItems(DateTime fromDate, DateTime toDate, long? lastSyncOrderId)
        {
            return GetBatches(RestConfig.GetBatchSyncItems, fromDate, toDate, lastSyncOrderId);
        }

        public static string GetQBOnlineTransactions(DateTime fromDate, DateTime toDate, long? lastSyncOrderId)
        {
            return GetBatches(RestConfig.GetQBOnlineTransactions, fromDate, toDate, lastSyncOrderId);
        }

        public static string GetLastSyncDetails(int clubId)
        {
            var request = NewRequest(RestConfig.GetLastSyncDetails, Method.GET);
            request.AddParameter("ClubId", clubId);
            return Execute(request);
        }

        public static string SyncWithQBOnline(QuickBooksSyncDetails syncDetails)
        {
            return SendSyncDetails(RestConfig.SyncWithQBOnline, Method.POST, syncDetails);
        }

        public static string PostSyncDetails(QuickBooksSyncDetails syncDetails)
        {
            return SendSyncDetails(RestConfig.PostSyncDetails, Method.POST, syncDetails);
        }

        public static string PutSyncDetails(QuickBooksSyncDetails syncDetails)
        {
            return SendSyncDetails(RestConfig.PutSyncDetails, Method.PUT, syncDetails);
        }

        private static string GetBatches(string resource, DateTime fromDate, DateTime toDate, long? lastSyncOrderId)
        {
            var request = NewRequest(resource, Method.GET);
            // The null-conditional chain sends a null ClubId when no course or club is selected.
            request.AddParameter("ClubId", ApplicationData.Instance.SelectedCourse?.Club?.ClubId);
            // The ':' in this custom format is the current culture's time separator, and no offset
            // is sent; for example, 5 March 2024 at 14:07:09 becomes "2024-03-05 14:07:09" under a
            // culture that uses a colon.
            request.AddParameter("FromDate", fromDate.ToString("yyyy-MM-dd HH:mm:ss"));
            request.AddParameter("ToDate", toDate.ToString("yyyy-MM-dd HH:mm:ss"));
            request.AddParameter("LastSyncOrderId", lastSyncOrderId);
            return Execute(request);
        }

        private static string SendSyncDetails(string resource, Method method, QuickBooksSyncDetails syncDetails)
        {
            var request = NewRequest(resource, method);
            // Newtonsoft defaults are used, so properties go out under their declared names.
            request.AddParameter("application/json", JsonConvert.SerializeObject(syncDetails), ParameterType.RequestBody);
            return Execute(request);
        }

        private static RestRequest NewRequest(string resource, Method method)
        {
            var request = new RestRequest(resource, method);
            AddHeaders(request);
            return request;
        }

        /// <summary>
        /// Takes IRestRequest so that CallPostAPI and NewRequest can share it; the client key
        /// header is not added here.
        /// </summary>
        private static void AddHeaders(IRestRequest request)
        {
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
        }

        private static string Execute(IRestRequest request)
        {
            // Each call creates a new client and returns the body even for error statuses, so
            // callers get error text as if it were a result.
            return new RestClient(RestConfig.EndPoint).Execute(request).Content;
        }
    }
}

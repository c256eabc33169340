/*
 * Adds one inventory item to QuickBooks Desktop: it builds an ItemInventoryAddRq qbXML request,
 * sends it through GlobalClass and reads the status in the ItemInventoryAddRs. DoInventoryAdd runs
 * the steps in this order: open the connection, get a request document and its parent element,
 * append the request, send it, then walk the response. The instance field syncsuccess is shared by
 * DoInventoryAdd and WalkInventoryAddRs, so the walk's verdict replaces the value set right after
 * sending. The build and walk helpers rethrow their exceptions, and DoInventoryAdd turns any of
 * them into a logged error and a false return.
 */
using System;
using System.Xml;
using POSApp.Config;
using POSApp.Models;
using Newtonsoft.Json;
using log4net;
using log4net.Config;

namespace POSApp.App_Code
{
    class AddInventoryQuickBooks
    {
        //Define logger
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddInventoryQuickBooks));

        /// <summary>
        /// Result of the latest DoInventoryAdd call. It is set true once a response arrives, may be
        /// overwritten by WalkInventoryAddRs, and is set false in the catch.
        /// </summary>
        bool syncsuccess;
        /// <summary>
        /// Returns true when the request was sent and the response either had no single
        /// ItemInventoryAddRs or had one with statusCode 0. Returns false when any step throws or
        /// QuickBooks reports a non-zero code; for example, statusCode 1 logs the error response
        /// and returns false.
        /// </summary>
        public bool DoInventoryAdd(QuickBooksInventory quickBooksInventory)
        {
            try
            {
                GlobalClass.OpenQuickBooksDesktopConnection();
                logger.Info("Inventory sync started, DoInventoryAdd");
                //Create the XML document request
                XmlDocument inventoryAddRqDoc = GlobalClass.GetXMLDocument();
                logger.Info("Request xml document  created, DoInventoryAdd");
                //Build the Request
                BuildInventoryAddRq(inventoryAddRqDoc, GlobalClass.GetInnerXMLforQB(inventoryAddRqDoc), quickBooksInventory);
                logger.Info("Request parameters added to document, DoInventoryAdd");
                //Send and get the response
                string inventoryAddRsXML = GlobalClass.SendRequestToQuickBooksDesktop(inventoryAddRqDoc);
                logger.Info("Received response for the insert request, DoInventoryAdd, response: " + inventoryAddRsXML);
                // Set before the walk so that a response without exactly one ItemInventoryAddRs
                // still counts as success. A walk that finds one replaces this value based on its
                // status code.
                syncsuccess = true;
                //Process the response
                WalkInventoryAddRs(inventoryAddRsXML);
            }
            catch (Exception ex)
            {

                // Every failure ends here and makes the method return false. That includes a send
                // error, malformed response XML, or a missing or non-numeric status attribute
                // rethrown from the helpers.
                logger.Error(ex.Message, ex);
                syncsuccess = false;

            }
            return syncsuccess;
        }

        /// <summary>
        /// Appends ItemInventoryAddRq &gt; ItemInventoryAdd under parent, holding the name, sales
        /// description, sales price and three account references. qbXML checks child order against
        /// its schema, so a new field must go at its schema position rather than simply at the end.
        /// </summary>
        void BuildInventoryAddRq(XmlDocument doc, XmlElement parent, QuickBooksInventory quickBooksInventory)
        {
            try
            {
                //Create the ItemInventoryAddRq element
                XmlElement inventoryAddRq = doc.CreateElement("ItemInventoryAddRq");
                parent.AppendChild(inventoryAddRq);

                //Create the ItemInventoryAdd element

                XmlElement InventoryAdd = doc.CreateElement("ItemInventoryAdd");
                inventoryAddRq.AppendChild(InventoryAdd);

                InventoryAdd.AppendChild(GlobalClass.MakeSimpleElem(doc, "Name", quickBooksInventory.Name));
                // SalesDesc takes the same Name value as the Name element above.
                InventoryAdd.AppendChild(GlobalClass.MakeSimpleElem(doc, "SalesDesc", quickBooksInventory.Name));
                InventoryAdd.AppendChild(GlobalClass.MakeSimpleElem(doc, "SalesPrice", Convert.ToString(quickBooksInventory.SalesPrice)));

                //Create IncomeAccountRef Element
                XmlElement incomeAccountRef = doc.CreateElement("IncomeAccountRef");
                // Each account reference is a wrapper element with a FullName child, which names a
                // QuickBooks account by its full name rather than by an id.
                InventoryAdd.AppendChild(incomeAccountRef);

                incomeAccountRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", quickBooksInventory.IncomeAccountRef));



                //Create COGSAccountRef Element
                XmlElement cOGSAccountRef = doc.CreateElement("COGSAccountRef");
                InventoryAdd.AppendChild(cOGSAccountRef);

                cOGSAccountRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", quickBooksInventory.COGSAccountRef));

                //Create AssetAccountRef Element
                XmlElement assetAccountRef = doc.CreateElement("AssetAccountRef");
                InventoryAdd.AppendChild(assetAccountRef);

                assetAccountRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", quickBooksInventory.AssetAccountRef));


            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
        void BuildNonInventoryAddRq(XmlDocument doc, XmlElement parent, QuickBooksInventory quickBooksInventory)
        {
            try
            {
                //Create the ItemNonInventoryAddRq element
                XmlElement inventoryAddRq = doc.CreateElement("ItemNonInventoryAddRq");
                parent.AppendChild(inventoryAddRq);

                //Create the ItemNonInventoryAdd element

                XmlElement InventoryAdd = doc.CreateElement("ItemNonInventoryAdd");
                inventoryAddRq.AppendChild(InventoryAdd);

                InventoryAdd.AppendChild(GlobalClass.MakeSimpleElem(doc, "Name", quickBooksInventory.Name));

                //Create SaleOrPurchase Element
                XmlElement incomeAccountRef = doc.CreateElement("SalesOrPurchase");
                InventoryAdd.AppendChild(incomeAccountRef);

                incomeAccountRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "Desc", quickBooksInventory.Name));
                incomeAccountRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "Price", Convert.ToString(quickBooksInventory.SalesPrice)));
                 //Create AccountRef Element
                XmlElement accountRef = doc.CreateElement("AccountRef");
                incomeAccountRef.AppendChild(accountRef);

                accountRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", quickBooksInventory.Name));
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
        /// <summary>
        /// Parses the add response. When it holds exactly one ItemInventoryAddRs, syncsuccess is
        /// set from its statusCode: 0 logs the new ListID and sets true, and any other code logs
        /// the full response and sets false. With zero or several ItemInventoryAddRs elements, the
        /// field keeps the value DoInventoryAdd gave it.
        /// </summary>
        void WalkInventoryAddRs(string response)
        {
            try
            {
                //Get the response into an XMLDocument
                XmlDocument responseXmlDoc = new XmlDocument();
                responseXmlDoc.LoadXml(response);

                //We know there is only one response since we
                // only sent one request in the first place

                XmlNodeList listResposnse = responseXmlDoc.GetElementsByTagName("ItemInventoryAddRs");

                if (listResposnse.Count == 1)
                {
                    XmlNode InventoryRet = listResposnse.Item(0);
                    //these Attributes are present in all response
                    XmlAttributeCollection rsAttributes = InventoryRet.Attributes;
                    // GetNamedItem returns null for an absent attribute, so a response missing
                    // statusCode, statusSeverity or statusMessage throws here. DoInventoryAdd then
                    // reports failure.
                    String statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;

                    // Convert.ToInt32 throws on a non-numeric statusCode, which also comes out as
                    // a false result from DoInventoryAdd.
                    if (Convert.ToInt32(statusCode) == 0)
                    {
                        // The leading // searches the whole response document from its root, not
                        // only below this ItemInventoryAddRs node. The first ItemInventoryRet
                        // found supplies the ListID.
                        XmlNodeList listQuickbooksInventoryRet = InventoryRet.SelectNodes("//ItemInventoryRet");
                        if (listQuickbooksInventoryRet != null)
                        {
                            // A missing ListID only skips the success log line; syncsuccess is
                            // still set true below.
                            if (listQuickbooksInventoryRet[0].SelectSingleNode("./ListID") != null)
                            {
                                string quickBooksInventoryId = listQuickbooksInventoryRet[0].SelectSingleNode("./ListID").InnerText;

                                logger.Info("Inventory successfully synced , Quickbooks Inventory number " + quickBooksInventoryId + ", response: " + response);
                            }
                        }
                        else
                        { logger.Error("Inventory successfully synced, ItemInventoryRetList object is null, response: " + response); };
                        syncsuccess = true;
                    }
                    else

                    {
                        logger.Error("Inventory not synced successfully, error response: " + response);

                        syncsuccess = false;
                    }
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
        /// <summary>
        /// Builds and sends an ItemInventoryQueryRq with the same GlobalClass document helpers as
        /// the add path. Exceptions are logged rather than rethrown, so callers get no failure
        /// signal.
        /// </summary>
        public void DoInventoryQuery()
        {
            try
            {
                //Create the XML document request
                XmlDocument InventoryAddRqDoc = GlobalClass.GetXMLDocument();
                //Build the Request
                BuildInventoryQueryRq(InventoryAddRqDoc, GlobalClass.GetInnerXMLforQB(InventoryAddRqDoc));
                //Send and get the response
                string InventoryAddRsXML = GlobalClass.SendRequestToQuickBooksDesktop(InventoryAddRqDoc);

            }
            catch (Exception ex)
            {

                logger.Error("Error in DoAccountQuery " + ex.Message, ex);
            }
        }

        /// <summary>
        /// IncludeRetElement limits each returned item record to the listed field, here Name.
        /// </summary>
        void BuildInventoryQueryRq(XmlDocument doc, XmlElement parent)
        {

            try
            {
                //Create the ItemInventoryQueryRq element
                XmlElement InventoryAddRq = doc.CreateElement("ItemInventoryQueryRq");
                parent.AppendChild(InventoryAddRq);

                //Create Filter element

                InventoryAddRq.AppendChild(GlobalClass.MakeSimpleElem(doc, "IncludeRetElement", "Name"));
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

    }
}

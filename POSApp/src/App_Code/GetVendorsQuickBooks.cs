/*
 * Fetches active vendors from QuickBooks Desktop with a VendorQueryRq and posts them to the
 * ImportQuickBooksVendors REST endpoint for the selected club. DoVendorQuery runs build, send and
 * walk in order and is the only place exceptions are caught; they are logged, not rethrown. The
 * walk maps each VendorRet that has both Name and ListID to a QuickBooksVendor. It then sends the
 * list as UTF-8 JSON through GlobalClass.CallPostAPI and reads Status from the JSON reply.
 */
using log4net;
using log4net.Config;
using Newtonsoft.Json;
using POSApp.Config;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace POSApp.App_Code
{
    class GetVendorsQuickBooks
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(GetVendorsQuickBooks));
        public GetVendorsQuickBooks()
        {
            XmlConfigurator.Configure();
        }
        public void DoVendorQuery()
        {
            try
            {
                //Create the XML document request
                XmlDocument accountQueryRqDoc = GlobalClass.GetXMLDocument();
                //Build the Request
                BuildVendorQueryRq(accountQueryRqDoc, GlobalClass.GetInnerXMLforQB(accountQueryRqDoc));
                //Send and get the response
                string accountQueryRsXML = GlobalClass.SendRequestToQuickBooksDesktop(accountQueryRqDoc);
                //Process the response
                WalkVendorQueryRs(accountQueryRsXML);
            }
            catch (Exception ex)
            {

                logger.Error("Error in DoVendorQuery " + ex.Message, ex);
            }
        }

        /// <summary>
        /// ActiveOnly keeps inactive vendors out of the query result.
        /// </summary>
        void BuildVendorQueryRq(XmlDocument doc, XmlElement parent)
        {

            //Create the VendorQueryRq element
            XmlElement accountQueryRq = doc.CreateElement("VendorQueryRq");
            parent.AppendChild(accountQueryRq);

            accountQueryRq.AppendChild(GlobalClass.MakeSimpleElem(doc, "ActiveStatus", "ActiveOnly"));

        }  
        /// <summary>
        /// Does nothing unless the response holds exactly one VendorQueryRs whose statusCode parses
        /// to 0. A missing status attribute or a non-numeric code throws to DoVendorQuery.
        /// </summary>
        void WalkVendorQueryRs(string response)
        {


            //Get the response into an XMLDocument
            XmlDocument responseXmlDoc = new XmlDocument();
            responseXmlDoc.LoadXml(response);
            //We know there is only one response since we
            // only sent one request in the first place

            XmlNodeList listResposnse = responseXmlDoc.GetElementsByTagName("VendorQueryRs");

            if (listResposnse.Count == 1)
            {
                XmlNode AccountRet = listResposnse.Item(0);
                //Go to the Ret level to get the response attributes
                XmlAttributeCollection rsAttributes = AccountRet.Attributes;

                //these Attributes are present in all response
                String statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;

                if (Convert.ToInt32(statusCode) == 0)
                {
                    // Because of the leading //, VendorRet nodes are collected from anywhere in
                    // the response document.
                    XmlNodeList listAccountRet = AccountRet.SelectNodes("//VendorRet");
                    Encoding utf8 = new UTF8Encoding();
                    List<QuickBooksVendor> quickBooksVendors = new List<QuickBooksVendor>();
                    for (int i = 0; i < listAccountRet.Count; i++)
                    {

                        XmlNode xmlNode = listAccountRet.Item(i);
                        if (xmlNode != null)
                        {
                            QuickBooksVendor quickBooksVendor = new QuickBooksVendor();
                            // Vendors missing Name or ListID are dropped, and ListID is stored as
                            // VendorQBId. For example, 10 VendorRet nodes with one lacking ListID
                            // post 9 vendors and log 9.
                            if (xmlNode.SelectSingleNode("./Name") != null && xmlNode.SelectSingleNode("./ListID") != null)
                            {
                                quickBooksVendor.VendorName = xmlNode.SelectSingleNode("./Name").InnerText;
                                quickBooksVendor.VendorQBId = xmlNode.SelectSingleNode("./ListID").InnerText;
                                quickBooksVendors.Add(quickBooksVendor);
                            }
                        }

                    }

                    // Reading ClubId throws if no course or club is selected. The JSON is built
                    // and posted even for an empty vendor list.
                    var json = JsonConvert.SerializeObject(new QuickBooksVendorRequest { ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId, QuickBooksVendors = quickBooksVendors });
                    var buffer = utf8.GetBytes(json);
                    var resp = JsonConvert.DeserializeObject<Response>(GlobalClass.CallPostAPI(RestConfig.baseurl + "ImportQuickBooksVendors", buffer));
                    // Status 1 in the deserialized Response is the only outcome logged as success.
                    if (resp.Status == 1)
                    {
                        logger.Info(quickBooksVendors.Count.ToString() + " quickbooks vendors saved successfully.");
                    }
                    else
                        logger.Error(quickBooksVendors.Count.ToString() + " quickbooks vendors couldn't be saved saved successfully.");


                }
            }

        }
    }
}

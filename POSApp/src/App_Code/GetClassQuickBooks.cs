/*
 * Reads the active QuickBooks Desktop classes with a ClassQueryRq and posts them as
 * classifications to the ImportClassifications REST endpoint for the selected club. DoClassQuery
 * runs build, send and walk in order. The build and walk methods have no try blocks, so their
 * exceptions go straight to DoClassQuery, which logs the message and stack trace and does not
 * rethrow.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using POSApp.Config;
using POSApp.Models;
using log4net;
using System.Text;
using Newtonsoft.Json;
using log4net.Config;

namespace POSApp.App_Code
{
    class GetClassQuickBooks
    {
        //Define logger
        private static readonly ILog logger = LogManager.GetLogger(typeof(GetClassQuickBooks));
        public GetClassQuickBooks()
        {
            XmlConfigurator.Configure();
        }

        public void DoClassQuery()
        {
            try
            {

                //Create the XML document request
                XmlDocument classQueryRqDoc = GlobalClass.GetXMLDocument();
                //Build the Request
                BuildClassQueryRq(classQueryRqDoc, GlobalClass.GetInnerXMLforQB(classQueryRqDoc));
                //Send and get the response
                string classQueryRsXML = GlobalClass.SendRequestToQuickBooksDesktop(classQueryRqDoc);
                //Process the response
                WalkClassQueryRs(classQueryRsXML);
                

            }
            catch (Exception ex)
            {

                // Message and stack trace are joined into one log entry; the exception object
                // itself is not passed to the logger.
                logger.Error(ex.Message + " " + ex.StackTrace);
            }
        }
        void BuildClassQueryRq(XmlDocument doc, XmlElement parent)
        {

            //Create the ClassQueryRq element
            XmlElement accountQueryRq = doc.CreateElement("ClassQueryRq");
            parent.AppendChild(accountQueryRq);

            accountQueryRq.AppendChild(GlobalClass.MakeSimpleElem(doc, "ActiveStatus", "ActiveOnly"));

        }
        /// <summary>
        /// Acts only when exactly one ClassQueryRs arrives with a statusCode that parses to 0;
        /// otherwise it returns without posting or logging.
        /// </summary>
        void WalkClassQueryRs(string response)
        {


            //Get the response into an XMLDocument
            XmlDocument responseXmlDoc = new XmlDocument();
            responseXmlDoc.LoadXml(response);
            //We know there is only one response since we
            // only sent one request in the first place

            XmlNodeList listResposnse = responseXmlDoc.GetElementsByTagName("ClassQueryRs");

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
                    // The // path searches the entire response document for ClassRet nodes.
                    XmlNodeList listAccountRet = AccountRet.SelectNodes("//ClassRet");
                    Encoding utf8 = new UTF8Encoding();
                    List<Classifications> classifications = new List<Classifications>();
                    for (int i = 0; i < listAccountRet.Count; i++)
                    {

                        XmlNode xmlNode = listAccountRet.Item(i);
                        if (xmlNode != null)
                        {
                            Classifications classification = new Classifications();
                            // A class is sent only if it has both ListID and Name. The QuickBooks
                            // ListID becomes the classification Code.
                            if (xmlNode.SelectSingleNode("./ListID") != null && xmlNode.SelectSingleNode("./Name") != null)
                            {
                                classification.Code = xmlNode.SelectSingleNode("./ListID").InnerText;
                                classification.Name = xmlNode.SelectSingleNode("./Name").InnerText;
                                classifications.Add(classification);
                            }
                        }

                    }

                    // ClubID comes from the selected course's club, and reading it throws if none
                    // is selected. The list is posted even when it is empty.
                    var json = JsonConvert.SerializeObject(new ClassificationstRequest { ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId, Classifications = classifications });
                    var buffer = utf8.GetBytes(json);
                    var resp = JsonConvert.DeserializeObject<Response>(GlobalClass.CallPostAPI(RestConfig.baseurl + "ImportClassifications", buffer));
                    if (resp.Status == 1)
                    {
                        // The logged total is listAccountRet.Count, which counts every ClassRet
                        // node, including ones skipped for lacking ListID or Name. For example, 4
                        // ClassRet nodes with one lacking a Name post 3 classifications but log 4.
                        logger.Info("Total " + listAccountRet.Count.ToString() + " classes saved successfully.");
                    }
                    else
                        logger.Error("Total " + listAccountRet.Count.ToString() + " clases could not be saved.");


                }
            }

        }
    }
}

/*
 * Pulls the active chart of accounts from QuickBooks Desktop with an AccountQueryRq and posts it
 * to the ImportChartOfAccounts REST endpoint for the selected club. DoAccountQuery runs build,
 * send and walk in that order. The walk maps each AccountRet that has both AccountNumber and Name
 * to a ChartOfAccount and sends the list as UTF-8 JSON through GlobalClass.CallPostAPI. Exceptions
 * from the helpers propagate up to DoAccountQuery, which logs them and returns normally.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using POSApp.Config;
using POSApp.Models;
using log4net;
using Newtonsoft.Json;
using System.Text;
using log4net.Config;

namespace POSApp.App_Code
{
    class GetAccountsQuickBooks
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(GetAccountsQuickBooks));
        /// <summary>
        /// Configures log4net from the application configuration every time an instance is
        /// constructed, before any logging below.
        /// </summary>
        public GetAccountsQuickBooks()
        {
            XmlConfigurator.Configure();
        }
        /// <summary>
        /// Returns no value and throws nothing, so success or failure shows only in the log.
        /// </summary>
        public void DoAccountQuery()
        {
            try
            {
                //Create the XML document request
                XmlDocument accountQueryRqDoc = GlobalClass.GetXMLDocument();
                //Build the Request
                BuildAccountQueryRq(accountQueryRqDoc, GlobalClass.GetInnerXMLforQB(accountQueryRqDoc));
                //Send and get the response
                string accountQueryRsXML = GlobalClass.SendRequestToQuickBooksDesktop(accountQueryRqDoc);
                //Process the response
                WalkAccountQueryRs(accountQueryRsXML);
            }
            catch (Exception ex)
            {

                logger.Error("Error in DoAccountQuery " + ex.Message,ex);
            }
        }

        void BuildAccountQueryRq(XmlDocument doc, XmlElement parent)
        {

            try
            {
                //Create the AccountQueryRqElement
                XmlElement accountQueryRq = doc.CreateElement("AccountQueryRq");
                parent.AppendChild(accountQueryRq);

                // ActiveOnly limits the query to active accounts, so inactive ones never reach the
                // import endpoint.
                accountQueryRq.AppendChild(GlobalClass.MakeSimpleElem(doc, "ActiveStatus", "ActiveOnly"));
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// Acts only when exactly one AccountQueryRs is present and its statusCode is 0. In every
        /// other case nothing is posted and nothing is logged.
        /// </summary>
        void WalkAccountQueryRs(string response)
        {
            try
            {
                //Get the response into an XMLDocument
                XmlDocument responseXmlDoc = new XmlDocument();
                responseXmlDoc.LoadXml(response);
                //We know there is only one response since we
                // only sent one request in the first place

                XmlNodeList listResposnse = responseXmlDoc.GetElementsByTagName("AccountQueryRs");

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
                        // The leading // selects every AccountRet in the whole document, not only
                        // the descendants of this node.
                        XmlNodeList listAccountRet = AccountRet.SelectNodes("//AccountRet");
                        Encoding utf8 = new UTF8Encoding();
                        List<ChartOfAccount> chartOfAccounts = new List<ChartOfAccount>();
                        for (int i=0;  i<listAccountRet.Count; i++)
                        {

                            XmlNode xmlNode = listAccountRet.Item(i);
                            if (xmlNode != null)
                            {
                                ChartOfAccount chartOfAccount = new ChartOfAccount();
                                // Accounts lacking an AccountNumber or a Name are skipped without
                                // a log entry. For example, 5 AccountRet nodes with 2 lacking
                                // AccountNumber leave 3 entries, and the log reports 3.
                                if (xmlNode.SelectSingleNode("./AccountNumber") != null && xmlNode.SelectSingleNode("./Name") != null)
                                {
                                    chartOfAccount.Code = xmlNode.SelectSingleNode("./AccountNumber").InnerText;
                                    chartOfAccount.Name = xmlNode.SelectSingleNode("./Name").InnerText;
                                    chartOfAccounts.Add(chartOfAccount);
                                }
                            }

                        }

                        // ClubId is read through ApplicationData.Instance.SelectedCourse.Club, so
                        // a missing course or club throws here and DoAccountQuery logs it. The
                        // request is posted even when the list is empty.
                        var json = JsonConvert.SerializeObject(new ChartOfAccountRequest { ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId, ChartOfAccounts = chartOfAccounts });
                        var buffer = utf8.GetBytes(json);
                        var resp = JsonConvert.DeserializeObject<Response>(GlobalClass.CallPostAPI(RestConfig.baseurl + "ImportChartOfAccounts", buffer));
                        // Only Status 1 counts as saved; any other value logs an error with the
                        // same count.
                        if (resp.Status == 1)
                        {
                            logger.Info(chartOfAccounts.Count.ToString() + " Chart of Accounts saved successfully.");
                        }
                        else
                        {
                            logger.Error(chartOfAccounts.Count.ToString() + " Chart of Accounts couldn't be saved saved successfully.");
                         }


                    }
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
    }
}

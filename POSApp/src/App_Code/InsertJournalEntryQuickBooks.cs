/*
 * Builds a QuickBooks Desktop qbXML journal entry from lists of batch and item-batch records,
 * sends it, and reads the reply to decide whether the sync worked. DoJournalEntryAdd asks
 * GlobalClass for the request document and its inner element, then BuildJournalEntryAddRq adds one
 * JournalEntryAdd and fills it with debit and credit lines, first from each Batch, then from each
 * ItemBatch. The filled document goes to GlobalClass.SendRequestToQuickBooksDesktop, and
 * WalkJournalEntryAddRs parses the reply string. The syncsuccess field carries the outcome from
 * the parse back to DoJournalEntryAdd, which returns it; any exception along the way becomes
 * false.
 */
using Interop.QBXMLRP2Lib;
using log4net;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml;

namespace POSApp.App_Code
{
    internal class InsertJournalEntryQuickBooks
    {
        /// <summary>
        /// Element names for the two kinds of journal line. Which one a record gets depends on
        /// which account it names and on the sign of its amount.
        /// </summary>
        private const string DebitORElementType = "JournalDebitLine";
        private const string CreditORElementType = "JournalCreditLine";

        /// <summary>
        /// Written by DoJournalEntryAdd and by WalkJournalEntryAddRs, and returned by
        /// DoJournalEntryAdd. As an instance field it keeps the last result between calls.
        /// </summary>
        bool syncsuccess;
        /// <summary>
        /// Initialize, class for inserts journal entry Quickbooks desktop Assigns the logger instance
        /// </summary>        
        public InsertJournalEntryQuickBooks()
        {
            // Loads the log4net XML configuration every time an instance is created, before the
            // static logger is used.
            log4net.Config.XmlConfigurator.Configure();
        }

        /// <summary>
        /// Create journal entry transactions and send request to QuickBooks
        /// </summary>
        /// <param name="batch">Transactions details</param>
        /// <param name="itembatch">Item transactions details</param>
        /// <returns>Whether the sync succeeded</returns>

        static readonly ILog logger = LogManager.GetLogger(typeof(InsertJournalEntryQuickBooks));

        /// <summary>
        /// Never throws to the caller. An empty batch list (First throws), a null list, a send
        /// failure or an unparsable reply is logged and returns false. A reply QuickBooks rejects
        /// also returns false.
        /// </summary>
        public bool DoJournalEntryAdd(List<Batch> batch, List<ItemBatch> itembatch)
        {
            try
            {
                logger.Info("Transaction sync started, " + System.Reflection.MethodBase.GetCurrentMethod().Name);

                //// Create the request document and set its properties
                XmlDocument doc = GlobalClass.GetXMLDocument();
                logger.Info("Request xml document  created, " + System.Reflection.MethodBase.GetCurrentMethod().Name);

                //// Create the  request message as a string of XML, and insert it into request document
                XmlElement inner = GlobalClass.GetInnerXMLforQB(doc);

                //// Add the request to the request document
                BuildJournalEntryAddRq(doc, inner, batch, itembatch);
                logger.Info("Request parameters added to document, " + System.Reflection.MethodBase.GetCurrentMethod().Name);

                //// Send the request and get the response from QuickBooks
                string response = GlobalClass.SendRequestToQuickBooksDesktop(doc);
                logger.Info("Received response for the insert request, " + System.Reflection.MethodBase.GetCurrentMethod().Name + ", response: " + response);
                syncsuccess = true;

                //// Parse the response we received from QuickBooks
                WalkJournalEntryAddRs(response);
            }
            catch (Exception ex)
            {
                // Logs the full exception, including anything rethrown from the build or the
                // parse, and turns it into a false result.
                logger.Error(ex.Message, ex);
                syncsuccess = false;
            }
            return syncsuccess;
        }

        /// <summary>
        /// Builds JournalEntryAddRq &gt; JournalEntryAdd under the given parent, with one TxnDate
        /// followed by the lines. Batch lines are written before item lines, each in list order,
        /// and null entries are skipped. Only the first batch's date is used, so every line shares
        /// it.
        /// </summary>
        private void BuildJournalEntryAddRq(XmlDocument doc, XmlElement parent, List<Batch> batch, List<ItemBatch> itembatch)
        {
            try
            {
                XmlElement JournalEntryAddRq = doc.CreateElement("JournalEntryAddRq");
                parent.AppendChild(JournalEntryAddRq);

                XmlElement JournalEntryAdd = doc.CreateElement("JournalEntryAdd");
                JournalEntryAddRq.AppendChild(JournalEntryAdd);

                // TransactionDate is formatted as yyyy-MM-dd, which is the date form qbXML TxnDate
                // takes.
                JournalEntryAdd.AppendChild(GlobalClass.MakeSimpleElem(doc, "TxnDate", Convert.ToDateTime(batch.First().TransactionDate).ToString("yyyy-MM-dd")));

                foreach (Batch currentbatch in batch)
                {
                    if (currentbatch != null)
                    {
                        GetJounralEntry(doc, currentbatch, JournalEntryAdd);
                    }
                }
                // A null itembatch list throws here, and DoJournalEntryAdd turns that into false.
                foreach (ItemBatch currentitembatch in itembatch)
                {
                    if (currentitembatch != null)
                    {
                        GetItemJounralEntry(doc, currentitembatch, JournalEntryAdd);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Turns one item record into zero, one or two lines, one per account it names. A positive
        /// Amount gives a line of the named side. A zero or negative Amount gives the opposite side
        /// with the value negated. For example, a credit account with Amount -25.5 becomes a
        /// JournalDebitLine with Amount 25.50. The F format uses the current culture's decimal
        /// separator.
        /// </summary>
        private XmlDocument GetItemJounralEntry(XmlDocument doc, ItemBatch currentitembatch, XmlElement JournalEntryAdd)
        {
            if (currentitembatch.CreditAccountNumber != null)
            {
                if (currentitembatch.Amount > 0)
                {
                    XmlElement JournalCreditLine = doc.CreateElement(CreditORElementType);
                    JournalEntryAdd.AppendChild(JournalCreditLine);

                    XmlElement CreditAccountRef = doc.CreateElement("AccountRef");
                    JournalCreditLine.AppendChild(CreditAccountRef);
                    CreditAccountRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", currentitembatch.CreditAccountNumber));
                    // With UseItemCost the written value is CostPrice, but the side is still
                    // chosen by the sign of Amount. For example, Amount 10 with CostPrice 6 gives
                    // a credit line of 6.00.
                    if (currentitembatch.UseItemCost)
                        JournalCreditLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Amount", Convert.ToDouble(currentitembatch.CostPrice).ToString("F")));
                    else
                        JournalCreditLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Amount", Convert.ToDouble(currentitembatch.Amount).ToString("F")));


                    // Memo and ClassRef are added only when they are non-empty. Children go in
                    // this order: AccountRef, Amount, Memo, ClassRef. qbXML checks child order, so
                    // keep it when adding fields.
                    if (currentitembatch.Memo != null && currentitembatch.Memo.Length > 0)
                        JournalCreditLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Memo", currentitembatch.Memo));

                    if (currentitembatch.Class != null && currentitembatch.Class.Length > 0)
                    {
                        XmlElement ClassRef = doc.CreateElement("ClassRef");
                        JournalCreditLine.AppendChild(ClassRef);
                        ClassRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", currentitembatch.Class));
                    }
                }
                else
                {
                    XmlElement JournalDebitLine = doc.CreateElement(DebitORElementType);
                    JournalEntryAdd.AppendChild(JournalDebitLine);

                    XmlElement DebitAccountRef = doc.CreateElement("AccountRef");
                    JournalDebitLine.AppendChild(DebitAccountRef);
                    DebitAccountRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", currentitembatch.CreditAccountNumber));
                    // Both values are negated here because the branch does not yet know which one
                    // UseItemCost selects. Only one of them is written.
                    double itemcostNegative = Convert.ToDouble(currentitembatch.CostPrice) * -1;
                    double itemAmountNegative = Convert.ToDouble(currentitembatch.Amount) * -1;
                    if (currentitembatch.UseItemCost)
                        JournalDebitLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Amount", itemcostNegative.ToString("F")));
                    else
                        JournalDebitLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Amount", itemAmountNegative.ToString("F")));


                    if (currentitembatch.Memo != null && currentitembatch.Memo.Length > 0)
                        JournalDebitLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Memo", currentitembatch.Memo));

                    if (currentitembatch.Class != null && currentitembatch.Class.Length > 0)
                    {
                        XmlElement ClassRef = doc.CreateElement("ClassRef");
                        JournalDebitLine.AppendChild(ClassRef);
                        ClassRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", currentitembatch.Class));
                    }
                }
            }

            // This is a separate check, not an else. A record naming both a credit and a debit
            // account produces two lines, one for each.
            if (currentitembatch.DebitAccountNumber != null)
            {
                if (currentitembatch.Amount > 0)
                {
                    XmlElement JournalDebitLine = doc.CreateElement(DebitORElementType);
                    JournalEntryAdd.AppendChild(JournalDebitLine);

                    XmlElement DebitAccountRef = doc.CreateElement("AccountRef");
                    JournalDebitLine.AppendChild(DebitAccountRef);
                    DebitAccountRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", currentitembatch.DebitAccountNumber));
                    if (currentitembatch.UseItemCost)
                        JournalDebitLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Amount", Convert.ToDouble(currentitembatch.CostPrice).ToString("F")));
                    else
                        JournalDebitLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Amount", Convert.ToDouble(currentitembatch.Amount).ToString("F")));


                    if (currentitembatch.Memo != null && currentitembatch.Memo.Length > 0)
                        JournalDebitLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Memo", currentitembatch.Memo));

                    if (currentitembatch.Class != null && currentitembatch.Class.Length > 0)
                    {
                        XmlElement ClassRef = doc.CreateElement("ClassRef");
                        JournalDebitLine.AppendChild(ClassRef);
                        ClassRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", currentitembatch.Class));
                    }
                }
                else
                {
                    XmlElement JournalCreditLine = doc.CreateElement(CreditORElementType);
                    JournalEntryAdd.AppendChild(JournalCreditLine);
                    XmlElement CreditAccountRef = doc.CreateElement("AccountRef");
                    JournalCreditLine.AppendChild(CreditAccountRef);
                    CreditAccountRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", currentitembatch.DebitAccountNumber));
                    double NegativeAmount = Convert.ToDouble(currentitembatch.Amount) * -1;
                    double itemcost = Convert.ToDouble(currentitembatch.CostPrice) * -1;
                    if (currentitembatch.UseItemCost)
                        JournalCreditLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Amount", itemcost.ToString("F")));
                    else
                        JournalCreditLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Amount", NegativeAmount.ToString("F")));

                    if (currentitembatch.Memo != null && currentitembatch.Memo.Length > 0)
                        JournalCreditLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Memo", currentitembatch.Memo));

                    if (currentitembatch.Class != null && currentitembatch.Class.Length > 0)
                    {
                        XmlElement ClassRef = doc.CreateElement("ClassRef");
                        JournalCreditLine.AppendChild(ClassRef);
                        ClassRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", currentitembatch.Class));
                    }
                }
            }
            return doc;
        }

        /// <summary>
        /// The same sign and side rules as GetItemJounralEntry, always with Amount, and with an
        /// EntityRef ListID from VendorQBId when one is set. It returns the document it was given,
        /// and the caller ignores that return.
        /// </summary>
        private XmlDocument GetJounralEntry(XmlDocument doc, Batch currentbatch, XmlElement JournalEntryAdd)
        {
            if (currentbatch.CreditAccountNumber != null)
            {
                if (currentbatch.Amount > 0)
                {
                    XmlElement JournalCreditLine = doc.CreateElement(CreditORElementType);
                    JournalEntryAdd.AppendChild(JournalCreditLine);

                    XmlElement CreditAccountRef = doc.CreateElement("AccountRef");
                    JournalCreditLine.AppendChild(CreditAccountRef);
                    CreditAccountRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", currentbatch.CreditAccountNumber));
                    JournalCreditLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Amount", Convert.ToDouble(currentbatch.Amount).ToString("F")));

                    if (currentbatch.Memo != null && currentbatch.Memo.Length > 0)
                        JournalCreditLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Memo", currentbatch.Memo));

                    // EntityRef sits between Memo and ClassRef, which is the order the qbXML line
                    // schema expects.
                    if (currentbatch.VendorQBId != null && currentbatch.VendorQBId.Length > 0)
                    {
                        XmlElement EntityRef = doc.CreateElement("EntityRef");
                        JournalCreditLine.AppendChild(EntityRef);
                        EntityRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "ListID", currentbatch.VendorQBId));
                    }

                    if (currentbatch.Class != null && currentbatch.Class.Length > 0)
                    {
                        XmlElement ClassRef = doc.CreateElement("ClassRef");
                        JournalCreditLine.AppendChild(ClassRef);
                        ClassRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", currentbatch.Class));
                    }
                }
                else
                {
                    XmlElement JournalDebitLine = doc.CreateElement(DebitORElementType);
                    JournalEntryAdd.AppendChild(JournalDebitLine);

                    XmlElement DebitAccountRef = doc.CreateElement("AccountRef");
                    JournalDebitLine.AppendChild(DebitAccountRef);
                    DebitAccountRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", currentbatch.CreditAccountNumber));
                    // A zero Amount also lands here and is written as the negation of zero.
                    double AmountNegative = Convert.ToDouble(currentbatch.Amount) * -1;
                    JournalDebitLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Amount", AmountNegative.ToString("F")));

                    if (currentbatch.Memo != null && currentbatch.Memo.Length > 0)
                        JournalDebitLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Memo", currentbatch.Memo));

                    if (currentbatch.VendorQBId != null && currentbatch.VendorQBId.Length > 0)
                    {
                        XmlElement EntityRef = doc.CreateElement("EntityRef");
                        JournalDebitLine.AppendChild(EntityRef);
                        EntityRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "ListID", currentbatch.VendorQBId));
                    }

                    if (currentbatch.Class != null && currentbatch.Class.Length > 0)
                    {
                        XmlElement ClassRef = doc.CreateElement("ClassRef");
                        JournalDebitLine.AppendChild(ClassRef);
                        ClassRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", currentbatch.Class));
                    }
                }
            }

            // This is checked independently of the credit branch above, so a record with both
            // accounts adds two lines.
            if (currentbatch.DebitAccountNumber != null)
            {
                if (currentbatch.Amount > 0)
                {
                    XmlElement JournalDebitLine = doc.CreateElement(DebitORElementType);
                    JournalEntryAdd.AppendChild(JournalDebitLine);

                    XmlElement DebitAccountRef = doc.CreateElement("AccountRef");
                    JournalDebitLine.AppendChild(DebitAccountRef);
                    DebitAccountRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", currentbatch.DebitAccountNumber));
                    JournalDebitLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Amount", Convert.ToDouble(currentbatch.Amount).ToString("F")));

                    if (currentbatch.Memo != null && currentbatch.Memo.Length > 0)
                        JournalDebitLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Memo", currentbatch.Memo));

                    if (currentbatch.VendorQBId != null && currentbatch.VendorQBId.Length > 0)
                    {
                        XmlElement EntityRef = doc.CreateElement("EntityRef");
                        JournalDebitLine.AppendChild(EntityRef);
                        EntityRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "ListID", currentbatch.VendorQBId));
                    }

                    if (currentbatch.Class != null && currentbatch.Class.Length > 0)
                    {
                        XmlElement ClassRef = doc.CreateElement("ClassRef");
                        JournalDebitLine.AppendChild(ClassRef);
                        ClassRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", currentbatch.Class));
                    }
                }
                else
                {
                    XmlElement JournalCreditLine = doc.CreateElement(CreditORElementType);
                    JournalEntryAdd.AppendChild(JournalCreditLine);

                    XmlElement CreditAccountRef = doc.CreateElement("AccountRef");
                    JournalCreditLine.AppendChild(CreditAccountRef);
                    CreditAccountRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", currentbatch.DebitAccountNumber));
                    double Amountnegative = Convert.ToDouble(currentbatch.Amount) * -1;
                    JournalCreditLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Amount", Amountnegative.ToString("F")));

                    if (currentbatch.Memo != null && currentbatch.Memo.Length > 0)
                        JournalCreditLine.AppendChild(GlobalClass.MakeSimpleElem(doc, "Memo", currentbatch.Memo));

                    if (currentbatch.VendorQBId != null && currentbatch.VendorQBId.Length > 0)
                    {
                        XmlElement EntityRef = doc.CreateElement("EntityRef");
                        JournalCreditLine.AppendChild(EntityRef);
                        EntityRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "ListID", currentbatch.VendorQBId));
                    }

                    if (currentbatch.Class != null && currentbatch.Class.Length > 0)
                    {
                        XmlElement ClassRef = doc.CreateElement("ClassRef");
                        JournalCreditLine.AppendChild(ClassRef);
                        ClassRef.AppendChild(GlobalClass.MakeSimpleElem(doc, "FullName", currentbatch.Class));
                    }
                }
            }
            return doc;
        }

        /// <summary>
        /// To get response for journal entry creation
        /// </summary>        
        /// <param name="response">Response</param>
        private void WalkJournalEntryAddRs(string response)
        {
            try
            {
                // With XmlResolver set to null, LoadXml does not fetch external DTDs or entities
                // that the reply refers to.
                XmlDocument resxmlDoc = new XmlDocument();
                resxmlDoc.XmlResolver = null;
                resxmlDoc.LoadXml(response);

                XmlNodeList JournalEntryAddRsList = resxmlDoc.GetElementsByTagName("JournalEntryAddRs");
                // Exactly one JournalEntryAddRs is expected. None, or more than one, sets false
                // without telling the user.
                if (JournalEntryAddRsList.Count == 1)
                {
                    XmlNode JournalEntryAddRs = JournalEntryAddRsList.Item(0);
                    XmlAttributeCollection rsAttributes = null;
                    rsAttributes = JournalEntryAddRs.Attributes;
                    // If an attribute is missing, GetNamedItem returns null and .Value throws. A
                    // non-numeric statusCode makes Convert.ToInt32 throw. Either way the exception
                    // reaches DoJournalEntryAdd, which returns false.
                    string statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                    string statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                    string statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;

                    // Status code = 0 all OK
                    if (Convert.ToInt32(statusCode) == 0)
                    {
                        // The XPath starts at the document root, not at JournalEntryAddRs. Only
                        // the first match's TxnNumber is logged.
                        XmlNodeList JournalEntryRetList = JournalEntryAddRs.SelectNodes("//JournalEntryRet");
                        if (JournalEntryRetList != null)
                        {
                            if (JournalEntryRetList[0].SelectSingleNode("./TxnNumber") != null)
                            {
                                string txtTxnNumber = JournalEntryRetList[0].SelectSingleNode("./TxnNumber").InnerText;
                                logger.Info("Transaction successfully synced , Quickbooks transaction number " + txtTxnNumber + ", response: " + response);
                            }
                        }
                        else
                        {
                            logger.Error("Transaction synced successfully, JournalEntryRetList object is null, response: " + response);
                        }
                        // Status 0 counts as success whether or not a TxnNumber was found.
                        syncsuccess = true;
                    }
                    else
                    {
                        logger.Error("Transaction not synced successfully, error response: " + response);
                        syncsuccess = false;
                        // Shows QuickBooks' own statusMessage in a modal box. It blocks the
                        // calling thread until the box is dismissed.
                        MessageBox.Show(statusMessage, "Sync With QuickBooks", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
                else
                {
                    logger.Error("Transaction not synced successfully, JournalEntryAddRs not found in response: " + response);
                    syncsuccess = false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}

using log4net;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace POSApp.App_Code
{
    /// <summary>
    /// Builds one general journal record for the club accounting service from sales batches; the
    /// item batches passed in are never read here.
    /// </summary>
    internal class InsertJournalEntryJcm
    {
        private const string DebitORElementType = "JournalDebitLine";
        private const string CreditORElementType = "JournalCreditLine";

        bool syncsuccess;
        /// <summary>
        /// Initialize, class for inserts journal entry Jcm accounting Assigns the logger instance
        /// </summary>        
        public InsertJournalEntryJcm()
        {
            log4net.Config.XmlConfigurator.Configure();
        }

        /// <summary>
        /// Create journal entry transactions and send request to Jcm accounting
        /// </summary>
        /// <param name="batch">Transactions details</param>
        /// <param name="itembatch">Item transactions details</param>
        /// <returns>Response of the sync request</returns>

        static readonly ILog logger = LogManager.GetLogger(typeof(InsertJournalEntryQuickBooks));

        /// <summary>
        /// A post the API refuses returns null; any exception is logged and rethrown, so callers
        /// see the exception rather than a failed response.
        /// </summary>
        public async Task<JournalEntrySyncResponse> DoJournalEntryAdd(List<Batch> batch, List<ItemBatch> itembatch)
        {
            try
            {
                logger.Info("Transaction sync started, " + nameof(DoJournalEntryAdd));

                //// Create the request document and set its properties
                var request = BuildJournalEntryAddRq(batch, itembatch);
                logger.Info("Request xml document  created, " + nameof(DoJournalEntryAdd));

                logger.Info("Request parameters added to document, " + nameof(DoJournalEntryAdd));

                //// Send the request and get the response
                var response = await GlobalClass.SendRequestToJcmAccounting(request);
                logger.Info("Received response for the insert request, " + nameof(DoJournalEntryAdd) + ", response: " + response?.Status + " : " + response?.StatusNote);

                return response;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
                
                throw;
            }
        }

        /// <summary>
        /// Batch must hold at least one entry, since First() supplies the record date and throws on
        /// an empty list.
        /// </summary>
        private JcmJournalEntry BuildJournalEntryAddRq(List<Batch> batch, List<ItemBatch> itemBatch)
        {

            string user = ApplicationData.Instance.CurrentUser.UserName;
            // Evaluated before the try block, so a missing selected course or club throws here
            // rather than inside the build.
            long? clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            string companyCode = ApplicationData.Instance.Settings.SynergyCompanyCode;
            List<AccountDistribution> distributionList = new List<AccountDistribution>();
            try
            {
                JcmJournalEntry dummyJournal = new JcmJournalEntry
                {
                    CompanyCode = companyCode,
                    DateOfRecord = batch.First().TransactionDate.ToString("yyyyMMdd"),
                    JournalCode = "GJ",
                    UserId = user

                };

                // One distribution per batch; a batch carrying both accounts yields only its
                // credit side.
                foreach (Batch b in batch)
                {
                    distributionList.Add(new AccountDistribution
                    {
                        TranslationCode = b.CreditAccountNumber ?? b.DebitAccountNumber,
                        Description = b.CreditAccountName ?? b.DebitAccountName,
                        Reference = b.LastSyncOrderId.ToString(),
                        Amount = ConvertCreditDebitAmount(b)
                    });
                }

                dummyJournal.AccountDistributions = distributionList;
                return dummyJournal;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            
        }

        /// <summary>
        /// Signs the amount by side: credit lines go negative and debit lines keep their sign, e.g.
        /// a credit of 25.00 becomes -25.00 and a debit of 25.00 stays 25.00.
        /// </summary>
        private double ConvertCreditDebitAmount(Batch b)
        {
            if (b.CreditAccountNumber != null)
            {
                return -b.Amount;
            }
            else
                return b.Amount;
        }

    }

}

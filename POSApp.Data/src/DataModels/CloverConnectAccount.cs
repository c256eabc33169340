/*
 * Clover Connect account settings for a club, plus a static helper that masks an account string
 * for display by padding it with asterisks.
 */
using System;

namespace POSApp.Data.DataModels
{
	public class CloverConnectAccount
	{
        public long ID { get; set; }
        public long ClubId { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public long? TerminalId { get; set; }
        public bool UseSwipe { get; set; }
        public bool? AllowManualentryfromPOS { get; set; }
        public bool? IsProduction { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public string XPOSID { get; set; }
        public string XCloverDeviceId { get; set; }
        public string XCloverAuthorization { get; set; }
        public string APIKey { get; set; }
        public bool UseCloverPrinter { get; set; } = false;
        public bool? AskForTipsBeforePayment { get; set; }
        public bool FinalizePaymentswhileCapturing { get; set; }
        public bool? SignAndTipOnDevice { get; set; }
        public string RAID { get; set; }
        public long? FundingExecutedInDays { get; set; }
        public string ClientSecret { get; set; }
        public string Code { get; set; }

        /// <summary>
        /// Null or the text null becomes an empty string. Any exception inside the try leaves the
        /// result equal to the cleaned input, so strings too short to mask come back unmasked.
        /// </summary>
        public static string AddMaskToCardNo(string AccoutString, bool isLast4)
        {
            AccoutString = AccoutString == null || AccoutString == "null" || AccoutString == "null" ? "" : AccoutString;
            string Account = AccoutString;
            try
            {
                if (isLast4)
                {
                    // Keeps the last four characters: 123456789 becomes *****6789. Fewer than four
                    // characters throw, and the input is returned.
                    Account = AccoutString.Substring(AccoutString.Length - 4).PadLeft(AccoutString.Length, '*');
                }
                else
                {
                    // Hides only the last two characters: 123456789 becomes 1234567**. A single
                    // character is returned as is, and two characters become **.
                    Account = AccoutString.Substring(0, AccoutString.Length - 2).PadRight(AccoutString.Length, '*');
                }
            }
            catch (Exception)
            {
            }
            return Account;
        }

    }
}

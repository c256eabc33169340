/*
 * Holds payment details for one charge and looks up the account from the course selected in the
 * shared application data.
 */
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.FirstPay;
using POSApp.Data.DataModels.Settings;
using System.Linq;

namespace POSApp.Handler
{
    public class FirstPayPaymentHandler
    {
        public decimal AmountCharged { get; set; }
        public long ClubId { get; set; }
        public string BankId { get; set; }
        public string MerchantId { get; set; }
        public string Tid { get; set; }
        public bool FirstPayCredetialStatus { get; set; }
        /// <summary>
        /// Returns the first account of the selected course. It returns null when no course is
        /// selected or the course has no accounts, and any further accounts are ignored.
        /// </summary>
        public FirstPayAccount GetFirstPayAccountDetail()
        {
            if(ApplicationData.Instance.SelectedCourse != null && 
                ApplicationData.Instance.SelectedCourse.FirstPayAccounts != null && 
                ApplicationData.Instance.SelectedCourse.FirstPayAccounts.Count > 0)
            {
                return ApplicationData.Instance.SelectedCourse.FirstPayAccounts?.FirstOrDefault();
            }
            return null;
        }
    }
}

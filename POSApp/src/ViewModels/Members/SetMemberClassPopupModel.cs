/*
 * Holds editable effective and expiry dates for a customer class type and, once they pass the
 * checks, writes them and the ledger flag back onto that same object, which the caller keeps. The
 * constructor seeds the fields from the class, falling back to the club's current date for the
 * effective date and to the cancellation date for the expiry. EditEffectiveDateAndExpiredDate runs
 * the checks and reports through IsCloseWin whether the window may close.
 */
using System;
using System.ComponentModel.Composition;
using POSApp.Common;
using POSApp.Data.DataModels;

namespace POSApp.ViewModels.Members
{
    /// <summary>
    /// Sets the effective and expiry dates of a member's class; the caller saves the class afterwards.
    /// </summary>
    [Export(typeof(SetMemberClassPopupModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SetMemberClassPopupModel : ViewModelBase
    {
        public CustomerClassTypeModel CustomerClassType { get; set; }
        public DateTime CurrentClubDate { get; set; }

        public SetMemberClassPopupModel(CustomerClassTypeModel customerClassType, DateTime currentClubDate, DateTime? cancelMembershipDate)
        {
            CustomerClassType = customerClassType;
            CurrentClubDate = currentClubDate;
            // A class with no effective date yet starts at the club's current date; a class with
            // no expiry takes the membership cancel date, which may itself be null.
            EffectiveDate = customerClassType.EffectiveDate ?? currentClubDate;
            ExpiredDate = customerClassType.ExpiredDate ?? cancelMembershipDate;
            ShouldGenerateLedger = customerClassType.ShouldGenerateLedger;
        }

        DateTime? effectiveDate;
        public DateTime? EffectiveDate
        {
            get { return effectiveDate; }
            set { effectiveDate = value; RaisePropertyChanged("EffectiveDate"); }
        }

        DateTime? expiredDate;
        public DateTime? ExpiredDate
        {
            get { return expiredDate; }
            set { expiredDate = value; RaisePropertyChanged("ExpiredDate"); }
        }

        bool isCancelMembership;
        public bool IsCancelMembership
        {
            get { return isCancelMembership; }
            set { isCancelMembership = value; RaisePropertyChanged("IsCancelMembership"); }
        }

        bool shouldGenerateLedger;
        public bool ShouldGenerateLedger
        {
            get { return shouldGenerateLedger; }
            set { shouldGenerateLedger = value; RaisePropertyChanged("ShouldGenerateLedger"); }
        }

        public bool IsCloseWin { get; set; }

        /// <summary>
        /// Copies the chosen dates to the class; a cancelled membership needs an expiry date not
        /// before the effective date. IsCloseWin tells the window whether the dates were taken.
        /// </summary>
        public void EditEffectiveDateAndExpiredDate()
        {
            // Reset first, so any check that fails below leaves the window open.
            IsCloseWin = false;
            if (EffectiveDate == null)
            {
                AlertManager.ShowAlert("Please select the effective date");
                return;
            }
            // The expiry is checked and copied only when cancelling; otherwise the class keeps
            // whatever ExpiredDate it already had, even if ExpiredDate was edited here.
            if (IsCancelMembership)
            {
                if (ExpiredDate == null)
                {
                    AlertManager.ShowAlert("Please select the expired date");
                    return;
                }
                // Both dates are set at this point; equal dates pass, while an expiry one day
                // before the effective date is refused.
                if (ExpiredDate < EffectiveDate)
                {
                    AlertManager.ShowAlert("Expired date cannot be before the effective date");
                    return;
                }
                CustomerClassType.ExpiredDate = ExpiredDate;
            }
            CustomerClassType.EffectiveDate = EffectiveDate;
            CustomerClassType.ShouldGenerateLedger = ShouldGenerateLedger;
            IsCloseWin = true;
        }
    }
}

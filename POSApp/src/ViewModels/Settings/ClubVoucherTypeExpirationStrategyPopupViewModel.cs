/*
 * The popup works on the voucher type's existing strategy object, or on a new one when the type
 * has none. OnSave attaches that object to the voucher type and sends the whole voucher type in
 * one add-or-update call. The window passed in is closed only after a successful save, right after
 * AfterUpdate is raised.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Edits when vouchers of one club voucher type expire: never, a number of days, months or
    /// years after activation, on a specific date, or on a day and month each year. Saving
    /// stores the voucher type and raises AfterUpdate.
    /// </summary>
    public class ClubVoucherTypeExpirationStrategyPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// The dialog that this model closes after a successful save.
        /// </summary>
        private readonly ClubVoucherTypeExpirationStrategyPopup popup;

        public event EventHandler AfterUpdate;

        public ICommand SaveCommand { get; set; }

        public ClubVoucherType ClubVoucherType
        {
            get { return GetPropertyValue<ClubVoucherType>(); }
            set { SetPropertyValue(value); }
        }
        public VoucherTypeExpirationStrategy ExpirationStrategy
        {
            get { return GetPropertyValue<VoucherTypeExpirationStrategy>(); }
            set { SetPropertyValue(value); }
        }
        public ObservableCollection<string> ExpirationStrategies
        {
            get { return GetPropertyValue<ObservableCollection<string>>(); }
            set { SetPropertyValue(value); }
        }
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public ClubVoucherTypeExpirationStrategyPopupViewModel(ClubVoucherTypeExpirationStrategyPopup popup, ClubVoucherType clubVoucherType)
        {
            this.popup = popup;
            ClubVoucherType = clubVoucherType;
            // Falls back to a new strategy so the bound fields have an object even for a voucher
            // type without one; it is attached to the voucher type only on save.
            ExpirationStrategy = clubVoucherType.VoucherTypeExpirationStrategy ?? new VoucherTypeExpirationStrategy();
            // The strategy kinds offered to the view, as plain strings.
            ExpirationStrategies = new ObservableCollection<string> { "Never", "AfterActivationDate", "OnSpecificDate", "OnSpecificDateEachYear" };
            SaveCommand = new DelegateCommand(OnSave);
        }

        private void OnSave()
        {
            // Attached before the call so the request carries the edited strategy; it stays
            // attached even if the save fails.
            ClubVoucherType.VoucherTypeExpirationStrategy = ExpirationStrategy;
            IsBusy = true;
            POSDataAccess.AddUpdateClubVocherType(ClubVoucherType, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var data = JsonConvert.DeserializeObject<ClubVoucherTypeResponse>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    AlertManager.ShowAlert(data.Message);
                    // The message is shown first in every case. Status 0 then keeps the dialog
                    // open, and any other status counts as success.
                    if (data.Status == 0)
                    {
                        return;
                    }
                    AfterUpdate?.Invoke(this, EventArgs.Empty);
                    popup.Close();
                }));
            });
        }
    }
}

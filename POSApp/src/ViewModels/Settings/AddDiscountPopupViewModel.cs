/*
 * Holds the state of a popup that creates or edits one discount and posts it to the register. Both
 * constructors run Init, which fills the type names, the discount, the selected type and three
 * visibility strings. OnSave checks the title, builds a body whose amount or percentage depends on
 * the selected type, and sends it. On the dispatcher it then shows the reply's message and raises
 * AfterAddDiscount on success.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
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
    /// Backs the add/edit discount dialog. The type combo chooses which value box is shown
    /// (fixed amount, percent or cost plus percent); saving posts the discount and raises
    /// AfterAddDiscount so the list can reload and close the dialog.
    /// </summary>
    public class AddDiscountPopupViewModel : ViewModelBase
    {
        private AddDiscountPopupView addDiscountPopupView;
        private IEventAggregator eventAggregator;

        public event EventHandler AfterAddDiscount;

        public ICommand SaveCommand { get; set; }

        public Discount Discount
        {
            get { return GetPropertyValue<Discount>(); }
            set { SetPropertyValue(value); }
        }
        public ObservableCollection<string> DiscountTypes
        {
            get { return GetPropertyValue<ObservableCollection<string>>(); }
            set { SetPropertyValue(value); }
        }
        public string SelectedDiscountType
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public string ScreenTitle
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// Holds a Visibility member name as text, "Visible" or "Collapsed", rather than a
        /// Visibility value; the two properties below work the same way.
        /// </summary>
        public string IsFixedTxtVisible
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public string IsPercentTxtVisible
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public string IsCostPlusPercentTxtVisible
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Edit mode: the given discount object itself becomes Discount, so edits made in the
        /// dialog write into the caller's instance; no view is kept.
        /// </summary>
        public AddDiscountPopupViewModel(Discount discount, IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
            Init(discount);
            ScreenTitle = "EDIT DISCOUNT";
        }

        public AddDiscountPopupViewModel(AddDiscountPopupView view, IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
            addDiscountPopupView = view;
            Init(null);
            ScreenTitle = "ADD DISCOUNT";
        }

        private void Init(Discount discount)
        {
            // SelectedDiscountType is compared against these exact strings in Init and OnSave, so
            // renaming one here changes which value is sent.
            DiscountTypes = new ObservableCollection<string> { "Fixed $", "Percent", "Specific Department Rule", "Cost Plus Percent" };
            Discount = discount ?? new Discount();
            // A discount whose ValueType is null starts on the first entry, "Fixed $".
            SelectedDiscountType = Discount.ValueType ?? DiscountTypes[0];
            // Worked case: with "Percent" selected only IsPercentTxtVisible is "Visible"; with
            // "Specific Department Rule" none of the three boxes is shown.
            IsFixedTxtVisible = SelectedDiscountType == "Fixed $" ? Visibility.Visible.ToString() : Visibility.Collapsed.ToString();
            IsPercentTxtVisible = SelectedDiscountType == "Percent" ? Visibility.Visible.ToString() : Visibility.Collapsed.ToString();
            IsCostPlusPercentTxtVisible = SelectedDiscountType == "Cost Plus Percent" ? Visibility.Visible.ToString() : Visibility.Collapsed.ToString();
            SaveCommand = new DelegateCommand(OnSave);
        }

        private void OnSave()
        {
            if (string.IsNullOrWhiteSpace(Discount.Title))
            {
                AlertManager.ShowAlert("Please enter title", null, 2000);
                return;
            }
            IsBusy = true;
            // Only the value matching the type is sent. "Fixed $" sends ValueAmount with a null
            // percentage, "Percent" and "Cost Plus Percent" send ValuePercentage with a null
            // amount, and "Specific Department Rule" sends both as null; Id comes from Discount,
            // so an edit carries its existing id.
            var body = new
            {
                Id = Discount.Id,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Title = Discount.Title,
                ValueType = SelectedDiscountType,
                ValueAmount = SelectedDiscountType == "Fixed $" ? Discount.ValueAmount : null,
                ValuePercentage = SelectedDiscountType == "Percent" || SelectedDiscountType == "Cost Plus Percent" ? Discount.ValuePercentage : null,
            };
            POSDataAccess.SaveDiscountInRegister(body, xx =>
            {
                // IsBusy is cleared before any status check, so every reply ends the busy state; a
                // status other than Unauthorized or OK returns with no alert.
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
                var response = JsonConvert.DeserializeObject<SaveDiscountResoponseBody>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    AlertManager.ShowAlert(response.Message, null, 2000);
                    // The message is shown for any parsed reply, but the event fires only when
                    // Status is 1.
                    if (response.Status == 1)
                    {
                        AfterAddDiscount?.Invoke(this, EventArgs.Empty);
                    }
                }));
            });
        }
    }
}

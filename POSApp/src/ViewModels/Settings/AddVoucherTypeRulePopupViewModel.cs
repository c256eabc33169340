/*
 * Backs a popup that creates or edits one voucher-type rule for a discount and posts it to the
 * server. A constructor stores the discount and, in edit mode, the existing rule. The view-loaded
 * command then sets the title, fills the discount-type choices and the gift voucher types, and
 * copies the rule's values into the editable properties. Rate fields apply only when the
 * discount's ValueType is "Specific Department Rule". Choosing a discount type switches between
 * the percent and amount fields. Saving validates the input, sends either the rate values or
 * "Inherit", and raises AfterAddVoucherTypeRule when the server reports success, so the caller can
 * close the popup and reload.
 */
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using Rh.DateRange.Picker;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;


namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared makes MEF create a separate instance for every import, so each popup gets its own
    /// selections and values.
    /// </summary>
    [Export(typeof(AddVoucherTypeRulePopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddVoucherTypeRulePopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Rebuilt on each view load from the application-wide voucher types. It holds only
        /// non-deleted "Gift" types, sorted by name.
        /// </summary>
        private ObservableCollection<ClubVoucherType> voucherTypes;
        public ObservableCollection<ClubVoucherType> VoucherTypes
        {
            get { return voucherTypes; }
            set
            {
                this.voucherTypes = value;
                RaisePropertyChanged("VoucherTypes");
            }
        }

        private ClubVoucherType selectedVoucherType;
        public ClubVoucherType SelectedVoucherType
        {
            get { return selectedVoucherType; }
            set
            {
                this.selectedVoucherType = value;
                RaisePropertyChanged("SelectedVoucherType");
            }
        }

        private ObservableCollection<string> listDiscountTypes;
        public ObservableCollection<string> ListDiscountTypes
        {
            get { return listDiscountTypes; }
            set
            {
                this.listDiscountTypes = value;
                RaisePropertyChanged(nameof(ListDiscountTypes));
            }
        }

        private string selectedDiscountType;
        /// <summary>
        /// The setter always calls RefreshRateFieldVisibility after raising the change. Picking
        /// "Fixed $" therefore shows the amount field, and any other value shows the percent field.
        /// </summary>
        public string SelectedDiscountType
        {
            get { return selectedDiscountType; }
            set
            {
                this.selectedDiscountType = value;
                RaisePropertyChanged("SelectedDiscountType");
                RefreshRateFieldVisibility();
            }
        }

        /// <summary>
        /// Set once in OnViewLoaded from RuleCarriesItsOwnRate. Changing the discount type does not
        /// refresh it; it only refreshes the percent and amount fields.
        /// </summary>
        private Visibility rateFieldsVisibility = Visibility.Collapsed;
        public Visibility RateFieldsVisibility
        {
            get { return rateFieldsVisibility; }
            set
            {
                this.rateFieldsVisibility = value;
                RaisePropertyChanged("RateFieldsVisibility");
            }
        }

        private Visibility percentFieldVisibility = Visibility.Collapsed;
        public Visibility PercentFieldVisibility
        {
            get { return percentFieldVisibility; }
            set
            {
                this.percentFieldVisibility = value;
                RaisePropertyChanged("PercentFieldVisibility");
            }
        }

        private Visibility amountFieldVisibility = Visibility.Collapsed;
        public Visibility AmountFieldVisibility
        {
            get { return amountFieldVisibility; }
            set
            {
                this.amountFieldVisibility = value;
                RaisePropertyChanged("AmountFieldVisibility");
            }
        }

        /// <summary>
        /// Null means nothing was entered. Save rejects null whenever the percent field applies.
        /// </summary>
        private decimal? valuePercentage;
        public decimal? ValuePercentage
        {
            get { return valuePercentage; }
            set
            {
                this.valuePercentage = value;
                RaisePropertyChanged("ValuePercentage");
            }
        }

        private decimal? valueAmount;
        public decimal? ValueAmount
        {
            get { return valueAmount; }
            set
            {
                this.valueAmount = value;
                RaisePropertyChanged("ValueAmount");
            }
        }

        private string screenTitle;
        public string ScreenTitle
        {
            get { return screenTitle; }
            set
            {
                this.screenTitle = value;
                RaisePropertyChanged("ScreenTitle");
            }
        }

        /// <summary>
        /// Starts true. OnSaveCommand clears it at the start, and every validation exit, the
        /// dispatcher callback and the catch block set it back to true.
        /// </summary>
        private bool isSaveEnable = true;
        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set
            {
                this.isSaveEnable = value;
                RaisePropertyChanged("IsSaveEnable");
            }
        }

        /// <summary>
        /// Stored through the base class's GetPropertyValue/SetPropertyValue instead of a backing
        /// field.
        /// </summary>
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// The discount the rule belongs to. Saving needs its Id to be positive, and its ValueType
        /// decides RuleCarriesItsOwnRate.
        /// </summary>
        public Discount Discountobj { set; get; }
        /// <summary>
        /// Null in add mode. When set, it switches the popup to edit mode: the edit title,
        /// prefilled values, and its Id sent on save instead of 0.
        /// </summary>
        public DiscountVoucherTypeRule DiscountVoucherTypeRuleobj { set; get; }

        public IEventAggregator EventAggregator { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        /// <summary>
        /// Raised on the dispatcher only after an OK response whose Status token is 1.
        /// </summary>
        public event EventHandler AfterAddVoucherTypeRule;

        /// <summary>
        /// Add-mode constructor: DiscountVoucherTypeRuleobj stays null, so the popup treats the
        /// rule as new.
        /// </summary>
        public AddVoucherTypeRulePopupViewModel(object view, IEventAggregator eventAggregator, Discount discounts)
        {
            EventAggregator = eventAggregator;
            Discountobj = discounts;
            InitCommand();
        }
        /// <summary>
        /// Edit-mode constructor: the given rule supplies the prefilled values and the Id that is
        /// sent on save.
        /// </summary>
        public AddVoucherTypeRulePopupViewModel(DiscountVoucherTypeRule voucherTypeRule, IEventAggregator eventAggregator, Discount discounts)
        {
            EventAggregator = eventAggregator;
            Discountobj = discounts;
            DiscountVoucherTypeRuleobj = voucherTypeRule;
            InitCommand();
        }

        private void InitCommand()
        {
            ViewLoadedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnViewLoaded);
            SaveCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnSaveCommand);
        }
        private void OnViewLoaded()
        {
            ScreenTitle = DiscountVoucherTypeRuleobj != null ? "EDIT VOUCHER TYPE RULE" : "ADD VOUCHER TYPE RULE";
            RateFieldsVisibility = RuleCarriesItsOwnRate ? Visibility.Visible : Visibility.Collapsed;
            // Both lists must be filled before the edit branch, because the selections below are
            // looked up in ListDiscountTypes and VoucherTypes.
            ListTypes();
            LoadVoucherTypes();
            if (DiscountVoucherTypeRuleobj != null)
            {
                // Matched by Id in the filtered list. If the rule's voucher type is deleted or is
                // not "Gift", SelectedVoucherType stays null, and Save then asks for a selection.
                SelectedVoucherType = VoucherTypes?.FirstOrDefault(x => x.Id == DiscountVoucherTypeRuleobj.ClubVoucherTypeId);
                // A stored ValueType that matches neither label falls back to the first entry. For
                // example, a rule saved as "Inherit" opens with "Percent" selected.
                SelectedDiscountType = ListDiscountTypes.FirstOrDefault(x => x == DiscountVoucherTypeRuleobj.ValueType) ?? ListDiscountTypes.FirstOrDefault();
                ValuePercentage = DiscountVoucherTypeRuleobj.ValuePercentage;
                ValueAmount = DiscountVoucherTypeRuleobj.ValueAmount;
            }
            else
            {
                SelectedDiscountType = ListDiscountTypes.FirstOrDefault();
            }
            // Recomputes field visibility once all values are in place, including the add-mode
            // path.
            RefreshRateFieldVisibility();
        }
        private void ListTypes()
        {
            // These exact strings are compared with "Fixed $" in RefreshRateFieldVisibility and
            // OnSaveCommand. Renaming an entry means changing those comparisons too.
            ListDiscountTypes = new ObservableCollection<string>()
            {
                "Percent",
                "Fixed $"
            };
        }

        /// <summary>
        /// Both fields collapse when the discount has no own rate. Otherwise exactly one is shown:
        /// "Fixed $" shows the amount field, and "Percent" (or any other value) shows the percent
        /// field.
        /// </summary>
        private void RefreshRateFieldVisibility()
        {
            bool carriesRate = RuleCarriesItsOwnRate;
            bool fixedAmount = SelectedDiscountType == "Fixed $";
            PercentFieldVisibility = (carriesRate && !fixedAmount) ? Visibility.Visible : Visibility.Collapsed;
            AmountFieldVisibility = (carriesRate && fixedAmount) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Re-evaluated on every read, so it follows any change to Discountobj.
        /// </summary>
        private bool RuleCarriesItsOwnRate =>
            Discountobj != null && Discountobj.ValueType == "Specific Department Rule";

        private void LoadVoucherTypes()
        {
            VoucherTypes = new ObservableCollection<ClubVoucherType>();
            // With no cached voucher types the list stays empty and no voucher type can be
            // selected.
            if (ApplicationData.Instance.ClubVoucherTypes == null) { return; }
            var gfitVouchers = ApplicationData.Instance.ClubVoucherTypes.Where(x => x.VoucherType == "Gift" && x.IsDeleted == false);
            var filtered = gfitVouchers.OrderBy(x => x.Name).ToList();
            foreach (var item in filtered)
            {
                VoucherTypes.Add(item);
            }
        }
        private void OnSaveCommand()
        {
            // The bound is inclusive: 100 passes, while 100.5 or 101 fail the check below.
            int maxPercentage = 100;
            try
            {
                IsSaveEnable = false;
                // A missing discount, a null Id or an Id of 0 or less stops the save before any
                // request is made.
                if (Discountobj == null || Discountobj.Id == null || Discountobj.Id <= 0)
                {
                    System.Windows.MessageBox.Show("Discount is missing", "Fenvoria");
                    IsSaveEnable = true;
                    return;
                }
                if (SelectedVoucherType == null)
                {
                    System.Windows.MessageBox.Show("Please select a Voucher Type", "Fenvoria");
                    IsSaveEnable = true;
                    return;
                }

                // The discount-type and value checks apply only when the rule carries its own
                // rate. Otherwise only the discount and voucher type are validated.
                if (RuleCarriesItsOwnRate && string.IsNullOrWhiteSpace(SelectedDiscountType))
                {
                    System.Windows.MessageBox.Show("Please select a Discount Type", "Fenvoria");
                    IsSaveEnable = true;
                    return;
                }
                // Amount rule: empty or negative is rejected, and 0 is accepted.
                if (RuleCarriesItsOwnRate && SelectedDiscountType == "Fixed $" && (ValueAmount == null || ValueAmount < 0))
                {
                    System.Windows.MessageBox.Show("Discount Amount must be a valid value", "Fenvoria");
                    IsSaveEnable = true;
                    return;
                }
                // Any type other than "Fixed $" is validated as a percent. It must be present and
                // within 0 to 100 inclusive, so -1, 101 or empty are rejected.
                if (RuleCarriesItsOwnRate && SelectedDiscountType != "Fixed $" && (ValuePercentage == null || ValuePercentage < 0 || ValuePercentage > maxPercentage))
                {
                    System.Windows.MessageBox.Show("Discount Percent must be between 0 and " + maxPercentage, "Fenvoria");
                    IsSaveEnable = true;
                    return;
                }

                IsBusy = true;
                // Id 0 is sent for a new rule; edit mode sends the existing rule's Id.
                long voucherTypeRuleId = DiscountVoucherTypeRuleobj != null ? DiscountVoucherTypeRuleobj.Id : 0;

                // The Id was already checked to be non-null and positive, so the fallback 0 is not
                // reached here.
                long discountId = Discountobj.Id ?? 0;
                long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                long selectedVoucherTypeId = SelectedVoucherType.Id;
                // Without an own rate the rule is sent as "Inherit" with both values null. With
                // one, only the value matching the chosen type is sent and the other is null.
                string apiDiscountType = RuleCarriesItsOwnRate ? SelectedDiscountType : "Inherit";
                decimal? apiValuePercentage = (RuleCarriesItsOwnRate && SelectedDiscountType != "Fixed $") ? ValuePercentage : null;
                decimal? apiValueAmount = (RuleCarriesItsOwnRate && SelectedDiscountType == "Fixed $") ? ValueAmount : null;

                // The response is handled in the callback. The UI-facing updates in it are
                // marshalled through the application dispatcher.
                POSDataAccess.PostDiscountVoucherTypeRule(voucherTypeRuleId, discountId, clubId, selectedVoucherTypeId, apiDiscountType, apiValuePercentage, apiValueAmount, false, (xx) =>
                {
                    // On Unauthorized it logs out and returns before the dispatcher block, so
                    // IsBusy and IsSaveEnable keep their current values.
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Every other response status resets the busy and save state before it is
                        // inspected.
                        IsBusy = false;
                        IsSaveEnable = true;
                        if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            JObject t;
                            try
                            {
                                // Unparseable content shows the parse error and ends the save,
                                // with no event raised.
                                t = JObject.Parse(xx.Content);
                            }
                            catch (Exception ex)
                            {
                                System.Windows.MessageBox.Show(ex.Message, "Fenvoria");
                                return;
                            }
                            // Reads the Status and Message tokens of the response body. Only
                            // Status 1 counts as success; other values pass Message to
                            // HandleResponseMessage.
                            long status = long.Parse(((JValue)t.SelectToken("Status")).ToString());
                            string message = ((JValue)t.SelectToken("Message")).ToString();
                            if (status != 1)
                            {
                                HandleResponseMessage(message);
                                return;
                            }
                            AlertManager.ShowAlert(message);
                            // Listeners use this to close the popup and reload their rule list.
                            AfterAddVoucherTypeRule?.Invoke(this, EventArgs.Empty);
                        }
                        else
                        {
                            // Any status other than OK or Unauthorized gets this generic message.
                            System.Windows.MessageBox.Show("Something went wrong", "Fenvoria");
                        }

                    }), null);
                });
            }
            catch (Exception ex)
            {
                // Restores the busy and save state when an exception is raised while building or
                // starting the request, for example while reading the selected course's club.
                IsBusy = false;
                IsSaveEnable = true;
                System.Windows.MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

    }
}

/*
 * Backs a popup that lists the voucher-type rules of one discount and opens the add/edit popup for
 * them. The importing constructor caches the gift voucher types, takes the discount from its
 * argument and starts fetching the discount's rules from the server. Each returned rule is marked
 * read-only and linked to its cached voucher type. Add and edit open AddVoucherTypeRulePopupView
 * as a modal dialog over the main window and subscribe to its AfterAddVoucherTypeRule event. That
 * event closes the dialog and reloads the list. Delete asks for confirmation, calls the server,
 * and reloads when the response status is 1.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Settings;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared gives every import its own instance, so each discount's popup keeps its own list
    /// and busy state.
    /// </summary>
    [Export(typeof(DiscountVoucherTypeRulePopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    class DiscountVoucherTypeRulePopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Replaced with a new collection on each successful load rather than cleared, so bound
        /// views are notified through RaisePropertyChanged.
        /// </summary>
        private ObservableCollection<DiscountVoucherTypeRule> _VoucherTypeRulesList;
        public ObservableCollection<DiscountVoucherTypeRule> VoucherTypeRulesList
        {
            get { return _VoucherTypeRulesList; }
            set
            {
                this._VoucherTypeRulesList = value;
                RaisePropertyChanged("VoucherTypeRulesList");
            }
        }

        /// <summary>
        /// Lookup used to resolve each rule's ClubVoucherTypeId. It holds only non-deleted "Gift"
        /// types, so a rule that points elsewhere gets no SelectedVoucherType.
        /// </summary>
        private ObservableCollection<ClubVoucherType> voucherTypesList;
        public ObservableCollection<ClubVoucherType> VoucherTypesList
        {
            get { return voucherTypesList; }
            set
            {
                this.voucherTypesList = value;
                RaisePropertyChanged("VoucherTypesList");
            }
        }

        public Discount Discounts
        {
            get { return GetPropertyValue<Discount>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Same test the add/edit popup uses to decide whether a rule has its own rate.
        /// </summary>
        public bool RuleCarriesItsOwnRate =>
            Discounts != null && Discounts.ValueType == "Specific Department Rule";

        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddVoucherTypeRuleCommand { get; set; }
        public ICommand DeleteVoucherTypeRuleCommand { get; set; }
        public ICommand ViewEditVoucherTypeRuleCommand { get; set; }

        /// <summary>
        /// Holds the most recently opened dialog. ViewModel_AfterAddVoucherTypeRule closes
        /// whichever dialog this field refers to.
        /// </summary>
        public AddVoucherTypeRulePopupView objAddVoucherTypeRulePopupView;

        /// <summary>
        /// Leaves the commands, the lists and Discounts unset.
        /// </summary>
        public DiscountVoucherTypeRulePopupViewModel() { }
        [ImportingConstructor]
        public DiscountVoucherTypeRulePopupViewModel(object discountVoucherTypeRulePopupViewModel)
        {
            // Runs before Load so the voucher-type lookup is ready when the rules are resolved in
            // the load callback.
            LoadVoucherTypes();
            Discounts = discountVoucherTypeRulePopupViewModel as Discount;
            // An empty list gives the view something to bind to until the server response replaces
            // it.
            VoucherTypeRulesList = new ObservableCollection<DiscountVoucherTypeRule>();
            Load();
            ViewLoadedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnViewLoaded);
            AddVoucherTypeRuleCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(Add1);
            DeleteVoucherTypeRuleCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<DiscountVoucherTypeRule>(Delete);
            ViewEditVoucherTypeRuleCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<DiscountVoucherTypeRule>(ViewEdit);
        }
        private void OnViewLoaded()
        {

        }
        public void LoadVoucherTypes()
        {
            VoucherTypesList = new ObservableCollection<ClubVoucherType>();
            if (ApplicationData.Instance.ClubVoucherTypes == null)
            {
                return;
            }
            // Same filter and order as the add/edit popup, so both resolve voucher types against
            // the same set.
            var giftVouchers = ApplicationData.Instance.ClubVoucherTypes.Where(x => x.VoucherType == "Gift" && x.IsDeleted == false);
            var filtered = giftVouchers.OrderBy(x => x.Name).ToList();
            foreach (var item in filtered)
            {
                VoucherTypesList.Add(item);
            }
        }
        private void Add1()
        {
            try
            {
                // The constructor without a rule opens the dialog in add mode for the current
                // discount.
                objAddVoucherTypeRulePopupView = new AddVoucherTypeRulePopupView(EventAggregator, Discounts);
                objAddVoucherTypeRulePopupView.Owner = System.Windows.Application.Current.MainWindow;
                // Subscribed before ShowDialog, because ShowDialog blocks until the dialog closes
                // and the event fires while it is still open.
                objAddVoucherTypeRulePopupView.viewModel.AfterAddVoucherTypeRule += ViewModel_AfterAddVoucherTypeRule;
                objAddVoucherTypeRulePopupView.ShowDialog();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }
        private void ViewModel_AfterAddVoucherTypeRule(object sender, EventArgs e)
        {
            if (objAddVoucherTypeRulePopupView != null)
            {
                // Closes the dialog that raised the event and refetches the list, so the new or
                // edited rule comes from the server.
                objAddVoucherTypeRulePopupView.Close();
                Load();
            }

        }
        public void Load()
        {
            // Every exit below clears IsBusy: an early return, each response status, a
            // deserialization error or an exception.
            IsBusy = true;
            try
            {
                // Without a discount Id there is nothing to fetch, and the current list is kept.
                if (Discounts == null || Discounts.Id == null)
                {
                    IsBusy = false;
                    return;
                }
                // The callback is async so it can await the dispatcher operation that rebuilds the
                // list.
                POSDataAccess.GetDiscountVoucherTypeRule(Discounts.Id, ApplicationData.Instance.SelectedCourse.Club.ClubId, async (xx) =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        DiscountVoucherTypeRuleListResponse discountVoucherTypeRuleListResponse = null;
                        try
                        {
                            discountVoucherTypeRuleListResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<DiscountVoucherTypeRuleListResponse>(xx.Content);
                        }
                        catch (Exception exp)
                        {
                            // A body that cannot be deserialized reports the exception text and
                            // leaves the list unchanged.
                            HandleResponseMessage(exp.Message);
                            IsBusy = false;
                            return;
                        }

                        await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // With no Record the server's Message is shown instead. It is null
                            // when the response itself deserialized to null.
                            if (discountVoucherTypeRuleListResponse != null && discountVoucherTypeRuleListResponse.Record != null)
                            {
                                VoucherTypeRulesList = new ObservableCollection<DiscountVoucherTypeRule>();
                                foreach (var discountVoucherTypeRule in discountVoucherTypeRuleListResponse.Record)
                                {
                                    // Every row loaded from the server starts with
                                    // IsReadOnlyModeRow set.
                                    discountVoucherTypeRule.IsReadOnlyModeRow = true;
                                    // Only positive Ids are looked up. A 0 leaves
                                    // SelectedVoucherType as it came from deserialization.
                                    if (discountVoucherTypeRule.ClubVoucherTypeId > 0)
                                    { 
                                        discountVoucherTypeRule.SelectedVoucherType = VoucherTypesList?.FirstOrDefault(x => x.Id == discountVoucherTypeRule.ClubVoucherTypeId);
                                    }
                                    VoucherTypeRulesList.Add(discountVoucherTypeRule);
                                }
                            }
                            else
                            {
                                HandleResponseMessage(discountVoucherTypeRuleListResponse?.Message);

                            }
                            IsBusy = false;
                        }), null);

                    }
                    else
                    {
                        IsBusy = false;
                    }
                });
            }
            catch (Exception exp)
            {
                HandleResponseMessage(exp.Message);
                IsBusy = false;
            }

        }
        private void ViewEdit(DiscountVoucherTypeRule voucherTypeRule)
        {
            try
            {
                if (voucherTypeRule == null)
                {
                    return;
                }
                // The dialog edits a copy, so the row in the list keeps its values unless the
                // reload replaces it. Only the listed fields are copied; IsReadOnlyModeRow and
                // SelectedVoucherType keep their defaults on the copy.
                var discountVoucherTypeRuleEdit = new DiscountVoucherTypeRule()
                {
                    Id = voucherTypeRule.Id,
                    ClubId = voucherTypeRule.ClubId,
                    DiscountId = voucherTypeRule.DiscountId,
                    ClubVoucherTypeId = voucherTypeRule.ClubVoucherTypeId,
                    ClubVoucherTypeName = voucherTypeRule.ClubVoucherTypeName,
                    ValueType = voucherTypeRule.ValueType,
                    ValuePercentage = voucherTypeRule.ValuePercentage,
                    ValueAmount = voucherTypeRule.ValueAmount,
                    CreatedAt = voucherTypeRule.CreatedAt,
                    UpdatedAt = voucherTypeRule.UpdatedAt
                };
                // The constructor that takes a rule opens the dialog in edit mode with the copy's
                // values and Id.
                objAddVoucherTypeRulePopupView = new AddVoucherTypeRulePopupView(discountVoucherTypeRuleEdit, EventAggregator, Discounts);
                objAddVoucherTypeRulePopupView.Owner = System.Windows.Application.Current.MainWindow;
                objAddVoucherTypeRulePopupView.viewModel.AfterAddVoucherTypeRule += ViewModel_AfterAddVoucherTypeRule;
                objAddVoucherTypeRulePopupView.ShowDialog();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }
        public void Delete(DiscountVoucherTypeRule voucherTypeRule)
        {
            if(voucherTypeRule == null)
            {
                return;
            }
            // No is the default answer, so pressing Enter cancels the delete.
            MessageBoxResult result = System.Windows.MessageBox.Show("Are you sure you want to Delete this rule ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            if (result != MessageBoxResult.Yes)
            {
                return;
            }
            IsBusy = true;            
            // The delete response is read as a DiscountVoucherTypeRuleListResponse, and only
            // Status 1 counts as success.
            POSDataAccess.DeleteDiscountVoucherTypeRule(voucherTypeRule.Id, ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    DiscountVoucherTypeRuleListResponse discountVoucherTypeRuleListResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<DiscountVoucherTypeRuleListResponse>(xx.Content);
                    if (discountVoucherTypeRuleListResponse == null || discountVoucherTypeRuleListResponse.Status != 1)
                    {
                        // A null response or a Status other than 1 shows the server message, or a
                        // generic one when there is none, and the list stays as it is.
                        AlertManager.ShowAlert(discountVoucherTypeRuleListResponse?.Message ?? "Something went wrong", null);
                        IsBusy = false;
                        return;
                    }
                    // Refetches the rule list from the server so the deleted rule disappears.
                    Load();
                    AlertManager.ShowAlert("Discount Voucher Type Rule Deleted Successfully", null);
                    IsBusy = false;
                }
                else
                {

                    // A response status other than OK only clears the busy state and shows no
                    // message.
                    IsBusy = false;
                }
            });
        }
    }
}

/*
 * Backs a popup that edits the advance billing of one customer class type for a member. It shows a
 * list of frequencies and a month-by-month billing schedule, lets the user change monthly amounts,
 * and saves the recurring billing item together with that schedule. MEF builds it from the view,
 * the recurring billing item and the member. The view's loaded command then starts two separate
 * server requests, one filling the frequency list and one filling the schedule rows and total.
 * Saving sends the edited schedule rows with the item and closes the view on success.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Members;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using static POSApp.Data.DataModels.MembershipRecurringBilling;
using POSApp.Data.DataModels.Settings;

namespace POSApp.ViewModels.Members
{
    /// <summary>
    /// NonShared means MEF creates a new instance for every import, so each popup gets its own
    /// schedule, prices and flags.
    /// </summary>
    [Export(typeof(CustomerClassAdvanceBillingPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CustomerClassAdvanceBillingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The popup window this model drives; it is closed only after a save that the server
        /// reports as successful.
        /// </summary>
        public CustomerClassAdvanceBillingPopupView CustomerClassAdvanceBillingPopupViewData;
        private FrequencyStatus _SelectedFrequency;
        /// <summary>
        /// Backs CourseMembershipUser. Its ID is sent as MemberId when the billing item is saved.
        /// </summary>
        private POSApp.Data.DataModels.Settings.Membership courseMembershipUser;
        private List<CustomerClassTypeBillingSchedule> _CustomerClassTypeBillingScheduleList;
        /// <summary>
        /// Backs the working schedule. It is filled by the load, edited in place by month text-box
        /// changes, summed into TotalPrice and sent with the save.
        /// </summary>
        private List<CustomerClassTypeBillingSchedule> _CustomerClassTypeBillingScheduleList2;
        /// <summary>
        /// MEF sets property imports after the importing constructor has run, so EventAggregator is
        /// still null inside the constructor.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand BillingPriceChangeCommand { get; set; }
        public ICommand SaveBillingFrequencyCommand { get; set; }
        public ICommand SelectedBillingFrequencyCommand { get; set; }
        public ICommand BillingTotalPriceChangeCommand { get; set; }

        public CustomerClassTypeModel CustomerClassType
        {
            get { return GetPropertyValue<CustomerClassTypeModel>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// Starts as the item passed to the constructor. Its amounts are validated and sent on
        /// save, and after a successful save it is replaced by the item the server returns.
        /// </summary>
        public POSApp.Data.DataModels.MembershipRecurringBilling.RecurringBillingResponse MembershipRecurringBillingResponse
        {
            get { return GetPropertyValue<POSApp.Data.DataModels.MembershipRecurringBilling.RecurringBillingResponse>(); }
            set { SetPropertyValue(value); }
        }
        public ClassType SelectedClassType
        {
            get { return GetPropertyValue<ClassType>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// The twelve month amounts are null until SetClassTypeBillingSchedules runs. That method
        /// fills each month from the schedule and sets any month still null to 0.
        /// </summary>
        public decimal? JanPrice
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }

        public decimal? FebPrice
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }

        public decimal? MarPrice
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }

        public decimal? AprPrice
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }

        public decimal? MayPrice
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }

        public decimal? JunPrice
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }
        public decimal? JulPrice
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }

        public decimal? AugPrice
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }

        public decimal? SepPrice
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }

        public decimal? OctPrice
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }

        public decimal? NovPrice
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }

        public decimal? DecPrice
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// Set by three paths: the load sums every row's BilledAmount, SetClassTypeBillingSchedules
        /// sums the twelve month properties rounded to 3 places, and BillingPriceTotalChanged sums
        /// every row again. On save it must equal the item's Amount whenever a schedule was loaded.
        /// </summary>
        public decimal? TotalPrice
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }

        public decimal? ClassFees
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }
        public decimal? ClassFeepercentage
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Each month's enabled flag is declared with DefaultValue(true).
        /// LoadBillingSchedluleIsEnable sets a month to false once its schedule row has been
        /// billed.
        /// </summary>
        [DefaultValue(true)]
        public bool IsEnabledJanPrice
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [DefaultValue(true)]
        public bool IsEnabledFebPrice
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [DefaultValue(true)]
        public bool IsEnabledMarPrice
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [DefaultValue(true)]
        public bool IsEnabledAprPrice
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [DefaultValue(true)]
        public bool IsEnabledMayPrice
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [DefaultValue(true)]
        public bool IsEnabledJunPrice
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
        [DefaultValue(true)]
        public bool IsEnabledJulPrice
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [DefaultValue(true)]
        public bool IsEnabledAugPrice
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [DefaultValue(true)]
        public bool IsEnabledSepPrice
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [DefaultValue(true)]
        public bool IsEnabledOctPrice
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [DefaultValue(true)]
        public bool IsEnabledNovPrice
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [DefaultValue(true)]
        public bool IsEnabledDecPrice
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
        public bool IsSaveSuccessfull
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// Set to true only when the loaded schedule has at least one row, and nothing here sets it
        /// back to false. While it is true, saving requires the item amount to match TotalPrice.
        /// </summary>
        public bool IsBillingScheduleVisible
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
        public string AdvanceBillingTitle
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        public bool IsReadOnlyModeRow
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Uses its own backing field rather than the base property store, and raises change
        /// notification by hand.
        /// </summary>
        public FrequencyStatus SelectedFrequency
        {
            get { return _SelectedFrequency; }
            set
            {
                _SelectedFrequency = value;
                RaisePropertyChanged(nameof(SelectedFrequency));
            }
        }
        public Membership CourseMembershipUser
        {
            get { return courseMembershipUser; }
            set
            {
                courseMembershipUser = value;
                RaisePropertyChanged(nameof(CourseMembershipUser));
            }
        }
        public List<CustomerClassTypeBillingSchedule> CustomerClassTypeBillingScheduleList
        {
            get { return _CustomerClassTypeBillingScheduleList; }
            set
            {
                _CustomerClassTypeBillingScheduleList = value;
                RaisePropertyChanged(nameof(CustomerClassTypeBillingScheduleList));
            }
        }
        public List<CustomerClassTypeBillingSchedule> CustomerClassTypeBillingScheduleList2
        {
            get { return _CustomerClassTypeBillingScheduleList2; }
            set
            {
                _CustomerClassTypeBillingScheduleList2 = value;
                RaisePropertyChanged(nameof(CustomerClassTypeBillingScheduleList2));
            }
        }
        /// <summary>
        /// Replaced as a whole by GetFrequency when the frequency request returns status 1.
        /// </summary>
        public ObservableCollection<FrequencyStatus> FrequencyList
        {
            get { return GetPropertyValue<ObservableCollection<FrequencyStatus>>(); }
            set { SetPropertyValue(value); }
        }
        public string AdvanceBillingNote
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// MEF supplies all three arguments. The recurring billing item and its SelectedClassType
        /// must both be non-null, because the class type is read immediately to build the title.
        /// </summary>
        [ImportingConstructor]
        public CustomerClassAdvanceBillingPopupViewModel(CustomerClassAdvanceBillingPopupView customerClassAdvanceBillingPopupViewData, RecurringBillingResponse membershipRecurringBilling, POSApp.Data.DataModels.Settings.Membership membership)
        {
            CustomerClassAdvanceBillingPopupViewData = customerClassAdvanceBillingPopupViewData;
            MembershipRecurringBillingResponse = membershipRecurringBilling;
            CourseMembershipUser = membership;
            CustomerClassType = membershipRecurringBilling.SelectedClassType;
            AdvanceBillingTitle = "Billing For " + CustomerClassType.ClassTypeName;
            // Commands are created here, in the constructor, so they exist before the view binds
            // to them.
            InitCommand();
        }

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            BillingPriceChangeCommand = new DelegateCommand<object>(BillingPriceChanged);
            SelectedBillingFrequencyCommand = new DelegateCommand(SetFrequencyForClass);
            SaveBillingFrequencyCommand = new DelegateCommand(SaveRepeatBillingItem);
            BillingTotalPriceChangeCommand = new DelegateCommand(BillingPriceTotalChanged);
        }

        /// <summary>
        /// Both calls only start requests. Their callbacks set separate properties, so neither
        /// depends on the other finishing first.
        /// </summary>
        private void ViewLoaded()
        {
            GetFrequency();
            LoadClassTypeBillingScheduleData();
        }
        public void LoadClassTypeBillingScheduleData()
        {
            // IsBusy is cleared on the unauthorized, failed-status and success paths. A response
            // with any other HTTP status leaves it unchanged.
            IsBusy = true;
            try
            {
                // A class type with no ID asks for the schedule of ID 0.
                long customerClassTypeId = CustomerClassType.ID.GetValueOrDefault();
                long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                // The try/catch only covers starting the request. Exceptions thrown later inside
                // this async callback do not reach the catch below.
                POSDataAccess.GetCustomerClassTypeBillingScheduleData(customerClassTypeId, async (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CustomerClassTypeBillingScheduleResponseBody>(xx.Content);
                        if (response.Status != 1)
                        {
                            AlertManager.ShowAlert(response.Message, null, 2000);
                            IsBusy = false;
                            return;
                        }

                        // The schedule properties are bound to the view, so they are set on the UI
                        // dispatcher. Awaiting the operation makes the IsBusy reset below run
                        // after the data is in place.
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            #region Set Data

                            // The list starts empty so that a response without a Record still
                            // leaves a non-null list for Any() and for later edits.
                            CustomerClassTypeBillingScheduleList2 = new List<CustomerClassTypeBillingSchedule>();
                            if (response.Record != null)
                            {
                                CustomerClassTypeBillingScheduleList2 = response.Record.CustomerClassTypeBillingSchedule;
                            }
                            // The total is reset to 0 first, so an empty schedule shows 0 instead
                            // of a previous total.
                            decimal price = new decimal();
                            TotalPrice = price;
                            if (CustomerClassTypeBillingScheduleList2.Any())
                            {
                                IsBillingScheduleVisible = true;
                                // For example, rows billed at 40, 40 and 40 give a TotalPrice of
                                // 120.
                                TotalPrice = CustomerClassTypeBillingScheduleList2.Sum(a => a.BilledAmount);
                            }

                            #endregion
                            IsBusy = false;
                        }));
                        IsBusy = false;
                    }
                });
            }
            catch (Exception e)
            {
                HandleResponseMessage(e.Message);
                IsBusy = false;
            }
        }
        /// <summary>
        /// Each row enables or disables the month of its FromDate: a billed row locks its month and
        /// an unbilled row unlocks it. Every row needs a FromDate, since reading Value on a null
        /// date throws. Months with no row keep their current flag. When two rows share a month,
        /// the later row decides.
        /// </summary>
        public void LoadBillingSchedluleIsEnable(List<CustomerClassTypeBillingSchedule> billingSchedule)
        {
            foreach (var item in billingSchedule)
            {
                if (item.FromDate.Value.Month == 1) IsEnabledJanPrice = !item.HasBilled;
                else if (item.FromDate.Value.Month == 2) IsEnabledFebPrice = !item.HasBilled;
                else if (item.FromDate.Value.Month == 3) IsEnabledMarPrice = !item.HasBilled;
                else if (item.FromDate.Value.Month == 4) IsEnabledAprPrice = !item.HasBilled;
                else if (item.FromDate.Value.Month == 5) IsEnabledMayPrice = !item.HasBilled;
                else if (item.FromDate.Value.Month == 6) IsEnabledJunPrice = !item.HasBilled;
                else if (item.FromDate.Value.Month == 7) IsEnabledJulPrice = !item.HasBilled;
                else if (item.FromDate.Value.Month == 8) IsEnabledAugPrice = !item.HasBilled;
                else if (item.FromDate.Value.Month == 9) IsEnabledSepPrice = !item.HasBilled;
                else if (item.FromDate.Value.Month == 10) IsEnabledOctPrice = !item.HasBilled;
                else if (item.FromDate.Value.Month == 11) IsEnabledNovPrice = !item.HasBilled;
                else if (item.FromDate.Value.Month == 12) IsEnabledDecPrice = !item.HasBilled;
            }
        }
        public void GetFrequency()
        {
            // Non-OK responses and statuses other than 1 are ignored, so the frequency list and
            // selection stay as they were.
            POSApp.Data.Repository.POSDataAccess.GetFrequency(xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = Newtonsoft.Json.JsonConvert.DeserializeObject<GetFrequencyResponse>(xx.Content);
                    if (response.Status == 1)
                    {
                        FrequencyList = new ObservableCollection<FrequencyStatus>(response.Record);
                        // The match uses an ordinal, case-sensitive substring test. For example, a
                        // class frequency of "Month" selects the first entry whose name contains
                        // it, such as "Monthly". If nothing matches, SelectedFrequency becomes
                        // null.
                        SelectedFrequency = string.IsNullOrEmpty(CustomerClassType?.Frequency)
                            ? FrequencyList.FirstOrDefault()
                            : FrequencyList.FirstOrDefault(s => s.Name.Contains(CustomerClassType.Frequency));
                    }
                }
            });
        }
        /// <summary>
        /// Choosing "Annually" reloads the schedule. Choosing any other frequency is undone: the
        /// selection snaps back to the class type's own frequency, or to the first entry when the
        /// class has none.
        /// </summary>
        private void SetFrequencyForClass()
        {
            if (SelectedFrequency.Name == "Annually")
            {
                LoadClassTypeBillingScheduleData();
                return;
            }
            if (!string.IsNullOrEmpty(CustomerClassType?.Frequency))
            {
                SelectedFrequency = FrequencyList.FirstOrDefault(s => s.Name.Contains(CustomerClassType.Frequency));
            }
            else
            {
                SelectedFrequency = FrequencyList.FirstOrDefault();
            }
        }
        /// <summary>
        /// A later row overwrites an earlier row of the same month. The month properties are not
        /// cleared first, so a month missing from this list keeps its previous amount, or becomes 0
        /// if it was still null.
        /// </summary>
        public void SetClassTypeBillingSchedules(List<CustomerClassTypeBillingSchedule> billingSchedule)
        {
            foreach (var item in billingSchedule)
            {
                if (item.FromDate.Value.Month == 1)
                {
                    JanPrice = item.BilledAmount;
                }
                else if (item.FromDate.Value.Month == 2)
                {
                    FebPrice = item.BilledAmount;
                }
                else if (item.FromDate.Value.Month == 3)
                {
                    MarPrice = item.BilledAmount;
                }
                else if (item.FromDate.Value.Month == 4)
                {
                    AprPrice = item.BilledAmount;
                }
                else if (item.FromDate.Value.Month == 5)
                {
                    MayPrice = item.BilledAmount;
                }
                else if (item.FromDate.Value.Month == 6)
                {
                    JunPrice = item.BilledAmount;
                }
                else if (item.FromDate.Value.Month == 7)
                {
                    JulPrice = item.BilledAmount;
                }
                else if (item.FromDate.Value.Month == 8)
                {
                    AugPrice = item.BilledAmount;
                }
                else if (item.FromDate.Value.Month == 9)
                {
                    SepPrice = item.BilledAmount;
                }
                else if (item.FromDate.Value.Month == 10)
                {
                    OctPrice = item.BilledAmount;
                }
                else if (item.FromDate.Value.Month == 11)
                {
                    NovPrice = item.BilledAmount;
                }
                else if (item.FromDate.Value.Month == 12)
                {
                    DecPrice = item.BilledAmount;
                }
            }

            // Math.Round(0, 3) is simply 0, so each empty month becomes zero and the twelve-way
            // sum below cannot be null.
            if (JanPrice == null)
            {
                JanPrice = Math.Round(Convert.ToDecimal(0), 3);
            }
            if (FebPrice == null)
            {
                FebPrice = Math.Round(Convert.ToDecimal(0), 3);
            }
            if (MarPrice == null)
            {
                MarPrice = Math.Round(Convert.ToDecimal(0), 3);
            }
            if (AprPrice == null)
            {
                AprPrice = Math.Round(Convert.ToDecimal(0), 3);
            }
            if (MayPrice == null)
            {
                MayPrice = Math.Round(Convert.ToDecimal(0), 3);
            }
            if (JunPrice == null)
            {
                JunPrice = Math.Round(Convert.ToDecimal(0), 3);
            }
            if (JulPrice == null)
            {
                JulPrice = Math.Round(Convert.ToDecimal(0), 3);
            }
            if (AugPrice == null)
            {
                AugPrice = Math.Round(Convert.ToDecimal(0), 3);
            }
            if (SepPrice == null)
            {
                SepPrice = Math.Round(Convert.ToDecimal(0), 3);
            }
            if (OctPrice == null)
            {
                OctPrice = Math.Round(Convert.ToDecimal(0), 3);
            }
            if (NovPrice == null)
            {
                NovPrice = Math.Round(Convert.ToDecimal(0), 3);
            }
            if (DecPrice == null)
            {
                DecPrice = Math.Round(Convert.ToDecimal(0), 3);
            }
            // The sum is rounded to 3 places using .NET's default midpoint-to-even rule. For
            // example, 10.1234 + 5 gives 15.123. Only one row per month counts here, unlike the
            // load, which sums every row.
            TotalPrice = Math.Round(Convert.ToDecimal(JanPrice + FebPrice + MarPrice + AprPrice + MayPrice + JunPrice + JulPrice + AugPrice + SepPrice + OctPrice + NovPrice + DecPrice), 3);

            // ClassFees falls back to 0 when the class type has no amount, and the fee percentage
            // is always set to 100.
            ClassFees = CustomerClassType.Amount != null ? CustomerClassType.Amount : Math.Round(Convert.ToDecimal(0), 2);
            ClassFeepercentage = 100.00M;
        }
        /// <summary>
        /// The command parameter must be the month's WatermarkTextBox. Its name selects the month,
        /// and empty text counts as 0.
        /// </summary>
        private void BillingPriceChanged(object priceChanged)
        {
            var textBox = priceChanged as Xceed.Wpf.Toolkit.WatermarkTextBox;
            var price = string.IsNullOrEmpty(textBox.Text) ? "0" : textBox.Text;
            // ToList copies the list but not the rows. The rows are a reference type, since a
            // foreach variable's fields could not otherwise be assigned, so changes made here
            // update the same rows that the save sends.
            var data = CustomerClassTypeBillingScheduleList2?.ToList();
            if (data != null)
            {
                foreach (var item in data)
                {
                    if (item.FromDate.Value.Month == 1 && textBox.Name == "JanuaryText")
                    {
                        // The text is read with the invariant culture, as the view writes it, so text
                        // that does not parse throws FormatException and leaves the rows unchanged.
                        item.BilledAmount = Convert.ToDecimal(price, CultureInfo.InvariantCulture);
                    }
                    else if (item.FromDate.Value.Month == 2 && textBox.Name == "FebruaryText")
                    {
                        item.BilledAmount = Convert.ToDecimal(price, CultureInfo.InvariantCulture);
                    }
                    else if (item.FromDate.Value.Month == 3 && textBox.Name == "MarchText")
                    {
                        item.BilledAmount = Convert.ToDecimal(price, CultureInfo.InvariantCulture);
                    }
                    else if (item.FromDate.Value.Month == 4 && textBox.Name == "AprilText")
                    {
                        item.BilledAmount = Convert.ToDecimal(price, CultureInfo.InvariantCulture);
                    }
                    else if (item.FromDate.Value.Month == 5 && textBox.Name == "MayText")
                    {
                        item.BilledAmount = Convert.ToDecimal(price, CultureInfo.InvariantCulture);
                    }
                    else if (item.FromDate.Value.Month == 6 && textBox.Name == "JuneText")
                    {
                        item.BilledAmount = Convert.ToDecimal(price, CultureInfo.InvariantCulture);
                    }
                    else if (item.FromDate.Value.Month == 7 && textBox.Name == "JulyText")
                    {
                        item.BilledAmount = Convert.ToDecimal(price, CultureInfo.InvariantCulture);
                    }
                    else if (item.FromDate.Value.Month == 8 && textBox.Name == "AugustText")
                    {
                        item.BilledAmount = Convert.ToDecimal(price, CultureInfo.InvariantCulture);
                    }
                    else if (item.FromDate.Value.Month == 9 && textBox.Name == "SeptemberText")
                    {
                        item.BilledAmount = Convert.ToDecimal(price, CultureInfo.InvariantCulture);
                    }
                    else if (item.FromDate.Value.Month == 10 && textBox.Name == "OctoberText")
                    {
                        item.BilledAmount = Convert.ToDecimal(price, CultureInfo.InvariantCulture);
                    }
                    else if (item.FromDate.Value.Month == 11 && textBox.Name == "NovemberText")
                    {
                        item.BilledAmount = Convert.ToDecimal(price, CultureInfo.InvariantCulture);
                    }
                    else if (item.FromDate.Value.Month == 12 && textBox.Name == "DecemberText")
                    {
                        item.BilledAmount = Convert.ToDecimal(price, CultureInfo.InvariantCulture);
                    }
                }
                // Rebuilds the twelve month amounts and TotalPrice from the edited rows. For
                // example, typing 50 into the March box with other months at 40 moves the total up
                // by 10.
                SetClassTypeBillingSchedules(data);
            }
        }

        /// <summary>
        /// The three checks run in order and stop at the first failure. For example, a discount of
        /// 120 passes the first two checks and is rejected by the third.
        /// </summary>
        private void SaveRepeatBillingItem()
        {
            var item = MembershipRecurringBillingResponse;
            #region Validation
            if (item.Discount < 0)
            {
                RadWindow.Alert("Discount value must be positive");
                return;
            }
            if (item.Amount < 0)
            {
                RadWindow.Alert("Amount value must be positive");
                return;
            }
            if (item.Discount > 100M)
            {
                RadWindow.Alert("Discount value should not be more than 100 ");
                return;
            }
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            #endregion

            if (IsBillingScheduleVisible)
            {
                // The comparison is exact. For example, an Amount of 120 against a schedule total
                // of 119.999 blocks the save.
                if (item.Amount != TotalPrice)
                {
                    MessageBox.Show("Class fee and billing schedule price must match!");
                    return;
                }
            }

            // The rows are sent as a new list, but the row objects are the ones edited in this
            // popup.
            POSApp.Data.Repository.POSDataAccess.EditCustomerClassTypeBillingScheduleItem(new
            {
                Id = item.ID,
                MemberId = CourseMembershipUser.ID,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                Title = item.Title,
                Amount = item.Amount,
                Discount = item.Discount,
                ProcessFeeAmount = item.ProcessFeeAmount,
                Notes = item.Notes,
                CustomerClassTypeBillingSchedule = CustomerClassTypeBillingScheduleList2.ToList(),
            }, xx =>
            {
                // Only an OK response is handled. Any other status leaves the popup open with no
                // message.
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(
                                                                            new Action(() =>
                                                                            {
                                                                                var response = Newtonsoft.Json.JsonConvert.DeserializeObject<MemberRepeatBillingResponseBody>(xx.Content);
                                                                                if (response.Status == 1)
                                                                                {
                                                                                    MembershipRecurringBillingResponse = response.Record.RecurringBillingItem;
                                                                                    IsBusy = false;
                                                                                    // IsSaveSuccessfull is set before the view closes,
                                                                                    // so code that opened the popup can read it,
                                                                                    // together with the updated
                                                                                    // MembershipRecurringBillingResponse, once the popup
                                                                                    // is closed.
                                                                                    IsSaveSuccessfull = true;

                                                                                    AlertManager.ShowAlert(response.Message, null, 2000);
                                                                                    CustomerClassAdvanceBillingPopupViewData.Close();
                                                                                }
                                                                                else
                                                                                {
                                                                                    AlertManager.ShowAlert(response.Message, null, 2000);
                                                                                }
                                                                            })
                                                                        );

                }
            });
        }

        /// <summary>
        /// The schedule must already be loaded, because a null list throws on Any(). The rows are
        /// moved into a new list and the old list is emptied. Assigning the new list changes the
        /// reference, so change notification is raised and bound views re-read the rows. The total
        /// then sums every row.
        /// </summary>
        private void BillingPriceTotalChanged()
        {
            if (CustomerClassTypeBillingScheduleList2.Any())
            {
                var data = CustomerClassTypeBillingScheduleList2.ToList();
                CustomerClassTypeBillingScheduleList2.Clear();

                CustomerClassTypeBillingScheduleList2 = data;

                TotalPrice = CustomerClassTypeBillingScheduleList2.Sum(a => a.BilledAmount);
            }
        }

        /// <summary>
        /// MEF calls this once all imports, including EventAggregator, have been set. Nothing needs
        /// to happen at that point.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}

/*
 * Backs a dialog for adding or editing a punch card: it tracks which of three tabs is active and
 * loads a tab's data from the server when that tab is chosen. Choosing the rate tab runs
 * GetPunchCardRate and choosing the usage strategy tab runs GetPunchCardusageStrategy. Each sends
 * a search through POSDataAccess, then on the UI dispatcher first awaits GetRackClassRate to
 * refill the shared lookups of resource types, rack rates and class rules, and only then matches
 * each returned rate's IDs against them. The usage strategy path also folds its rates into summary
 * and detail rows for a grid. Other commands open the customer profile, usage and rate usage
 * dialogs, and a saved customer change is written back to the selected punch card and announced
 * through AfterUpdate.
 */
using POSApp.Common;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using POSApp.Config;
using POSApp.Data.Repository;
using POSApp.Data.DataModels;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.Views.VoucherSection;
using POSApp.DialogWindows.Customers;
using System.Collections.ObjectModel;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.Helpers;
using System.Threading.Tasks;
using System.Threading;

namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// Exported to MEF under its own type; the importing constructor below supplies the view, the
    /// punch card and the event aggregator.
    /// </summary>
    [Export(typeof(PunchCardAddEditViewModel))]
    public class PunchCardAddEditViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {

        /// <summary>
        /// Runs OnViewLoaded, which does nothing.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        public ICommand ViewCloseCommand { get; set; }

        public ICommand ViewCustomerProfileCommand { get; set; }

        /// <summary>
        /// UsageCommand ignores its parameter and shows usage for SelectedPunchCard, while
        /// UsageRateCommand expects a PunchCardRate as its parameter.
        /// </summary>
        public ICommand UsageCommand { get; set; }
        public ICommand UsageRateCommand { get; set; }

        /// <summary>
        /// Also assigned in the constructor; this is the instance passed on to the customer profile
        /// popup.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Kept so OnViewClosed can close the window this view model belongs to.
        /// </summary>
        private PunchCardAddEditView punchCardAddEditView;

        /// <summary>
        /// The three tab flags react only when set to true, and a set to false changes nothing
        /// else.
        /// </summary>
        private bool isPunchCardTypeSelected;
        public bool IsPunchCardTypeSelected
        {
            get { return isPunchCardTypeSelected; }
            set
            {
                isPunchCardTypeSelected = value;
                RaisePropertyChanged("IsPunchCardTypeSelected");
                // Turning the type tab on clears both other flags; since those setters act only on
                // true, these assignments start no loads.
                if (isPunchCardTypeSelected)
                {
                    IsPunchCardRateselected = false;
                    IsPunchCardusageStrategyTypeSelected = false;
                }
            }
        }

        private bool isPunchCardRateselected;
        public bool IsPunchCardRateselected
        {
            get { return isPunchCardRateselected; }
            set
            {
                isPunchCardRateselected = value;
                RaisePropertyChanged("IsPunchCardRateselected");
                // Turning the rate tab on clears only the type flag, leaves the usage strategy
                // flag as it is, and reloads PunchCardRates; there is no equality check, so every
                // set to true reloads.
                if (IsPunchCardRateselected)
                {
                    IsPunchCardTypeSelected = false;
                    GetPunchCardRate();
                }
            }
        }

        private bool _IsPunchCardusageStrategyTypeSelected;
        public bool IsPunchCardusageStrategyTypeSelected
        {
            get { return _IsPunchCardusageStrategyTypeSelected; }
            set
            {
                _IsPunchCardusageStrategyTypeSelected = value;
                RaisePropertyChanged("IsPunchCardusageStrategyTypeSelected");
                // Clears the other two flags before loading; setting them to false runs their
                // setters but triggers no load.
                if (_IsPunchCardusageStrategyTypeSelected)
                {
                    IsPunchCardTypeSelected = false;
                    IsPunchCardRateselected = false;
                    GetPunchCardusageStrategy();
                }
            }
        }

        /// <summary>
        /// Set true only when the constructor receives an existing punch card; nothing in this
        /// class sets it afterwards.
        /// </summary>
        private bool isOtherTabsEnable;
        public bool IsOtherTabsEnable
        {
            get { return isOtherTabsEnable; }
            set
            {
                isOtherTabsEnable = value;
                RaisePropertyChanged("IsOtherTabsEnable");
            }
        }

        /// <summary>
        /// The constructor assigns either the given card or a new PunchCard, and both load methods
        /// still skip their request when this is null.
        /// </summary>
        private PunchCard _SelectedPunchCard;
        public PunchCard SelectedPunchCard
        {
            get { return _SelectedPunchCard; }
            set
            {
                _SelectedPunchCard = value;
                RaisePropertyChanged("SelectedPunchCard");
            }
        }

        private ActionStatus selectedEmailsType;

        public ActionStatus SelectedEmailsType
        {
            get { return selectedEmailsType; }
            set
            {
                selectedEmailsType = value;
                this.RaisePropertyChanged("SelectedEmailsType");
            }
        }

        private string _CustomerName;

        public string CustomerName
        {
            get { return _CustomerName; }
            set
            {
                _CustomerName = value;
                this.RaisePropertyChanged("CustomerName");
            }
        }

        /// <summary>
        /// Replaced with a new empty collection on each successful rate search and filled later on
        /// the dispatcher, once the lookups have arrived.
        /// </summary>
        private ObservableCollection<PunchCardRate> punchCardRates;
        public ObservableCollection<PunchCardRate> PunchCardRates
        {
            get
            {
                return punchCardRates;
            }
            set
            {
                this.punchCardRates = value;
                RaisePropertyChanged("PunchCardRates");
            }
        }

        /// <summary>
        /// Raw usage strategy rates for the selected card, each matched against the lookups; this
        /// is the source for DataToDisplayInGrid.
        /// </summary>
        private ObservableCollection<PunchCardRate> punchCardTypeUsageStrategyList;
        public ObservableCollection<PunchCardRate> PunchCardTypeUsageStrategyList
        {
            get
            {
                return punchCardTypeUsageStrategyList;
            }
            set
            {
                this.punchCardTypeUsageStrategyList = value;
                RaisePropertyChanged("PunchCardTypeUsageStrategyList");
            }
        }

        /// <summary>
        /// Grid rows built from PunchCardTypeUsageStrategyList: one summary row per usage strategy
        /// ID plus one detail row per rate.
        /// </summary>
        private ObservableCollection<DataToDisplayUsageStrategyRates> _DataToDisplayInGrid;
        public ObservableCollection<DataToDisplayUsageStrategyRates> DataToDisplayInGrid
        {
            get
            {
                return _DataToDisplayInGrid;
            }
            set
            {
                this._DataToDisplayInGrid = value;
                RaisePropertyChanged("DataToDisplayInGrid");
            }
        }

        /// <summary>
        /// Rack rate lookup refilled by GetRackClassRate; each loaded rate is matched to it through
        /// RackRateID.
        /// </summary>
        public ObservableCollection<RACKRate> RACKRates
        {
            get => GetPropertyValue<ObservableCollection<RACKRate>>();
            set => SetPropertyValue(value);
        }

        private string _ActivitiesText;
        public string ActivitiesText
        {
            get { return _ActivitiesText; }
            set
            {
                _ActivitiesText = value;
                RaisePropertyChanged("ActivitiesText");
            }
        }
        private string _DGHeadTextResource;
        public string DGHeadTextResource
        {
            get { return _DGHeadTextResource; }
            set
            {
                _DGHeadTextResource = value;
                RaisePropertyChanged("DGHeadTextResource");
            }
        }
        private string _DGHeadTextResourceType;
        public string DGHeadTextResourceType
        {
            get { return _DGHeadTextResourceType; }
            set
            {
                _DGHeadTextResourceType = value;
                RaisePropertyChanged("DGHeadTextResourceType");
            }
        }

        public ObservableCollection<ClassType> GolferClassTypes
        {
            get => GetPropertyValue<ObservableCollection<ClassType>>();
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Class rule lookup matched through ClassRuleId; GetRackClassRate also sets each rule's
        /// SelectedClassTypeNameOrTitle label.
        /// </summary>
        public ObservableCollection<ClassRuleInfo> ClassRules
        {
            get => GetPropertyValue<ObservableCollection<ClassRuleInfo>>();
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Source of the resource type list given to every loaded rate and of each rate's selected
        /// type.
        /// </summary>
        public ObservableCollection<ReservationResourceType> ReservationResourceTypeCollection
        {
            get => GetPropertyValue<ObservableCollection<ReservationResourceType>>();
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Computed by the field initializer before the constructor body runs, from the club of the
        /// currently selected course; every rate's CourseName is looked up in this copied list.
        /// </summary>
        List<Data.DataModels.Course> selectedClubCoursesList = (ApplicationData.Instance.ManagementCompany.Clubs.Where(x => x.ClubId == ApplicationData.Instance.SelectedCourse.Club.ClubId).FirstOrDefault()).Courses.ToList();

        /// <summary>
        /// An existing card enables the other tabs and shows its customer name; without one, a
        /// blank PunchCard is edited. Starting on the type tab clears the other flags without
        /// loading anything.
        /// </summary>
        [ImportingConstructor]
        public PunchCardAddEditViewModel(PunchCardAddEditView addpunchCardView, POSApp.Data.DataModels.PunchCard existingPunchCard, IEventAggregator eventAggregator)
        {
            this.EventAggregator = eventAggregator;
            punchCardAddEditView = addpunchCardView;
            if (existingPunchCard != null)
            {
                SelectedPunchCard = existingPunchCard;
                IsOtherTabsEnable = true;
                CustomerName = SelectedPunchCard.CustomerName;
            }
            else
            {
                SelectedPunchCard = new PunchCard();
                IsOtherTabsEnable = false;
            }
            IsPunchCardTypeSelected = true;

            // Only the labels depend on the environment value: "CC25" selects Schedule wording,
            // and any other value selects Activity wording.
            if (CommonFunctions.GetEnvironment() == "CC25")
            {
                ActivitiesText = "Schedule";
                DGHeadTextResourceType = "Schedule";
                DGHeadTextResource = "Schedule Resource";
            }
            else
            {
                ActivitiesText = "Activity";
                DGHeadTextResourceType = "Activity";
                DGHeadTextResource = "Activity Resource";
            }

            InitCommand();
        }

        /// <summary>
        /// Raised with null sender and args after a customer change from the profile popup has been
        /// applied.
        /// </summary>
        public event EventHandler AfterUpdate;

        /// <summary>
        /// Creates each command once per instance; they are plain DelegateCommands with no
        /// can-execute check, so they are always enabled.
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            ViewCloseCommand = new DelegateCommand(OnViewClosed);
            ViewCustomerProfileCommand = new DelegateCommand<object>(ViewCustomerProfile);
            UsageCommand = new DelegateCommand<object>(OnUsage);
            UsageRateCommand = new DelegateCommand<object>(OnRateUsage);
        }
        public void OnViewLoaded()
        {
        }

        /// <summary>
        /// Closes the window held since construction; nothing is saved here.
        /// </summary>
        public void OnViewClosed()
        {
            punchCardAddEditView.Close();
        }

        /// <summary>
        /// Searches rates by club ID and card ID. In the callback, Unauthorized logs out and stops,
        /// OK rebuilds PunchCardRates, and any other status shows the response's error message.
        /// </summary>
        public void GetPunchCardRate()
        {
            if (SelectedPunchCard != null)
            {
                POSApp.Data.Repository.POSDataAccess.SearchPunchCardRates(ApplicationData.Instance.SelectedCourse.Club.ClubId, SelectedPunchCard.Id, (restResponse) =>
                {
                    if (restResponse.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (restResponse.StatusCode == HttpStatusCode.OK)

                    {
                        // The collection is replaced right away, so the bound list is empty while
                        // the dispatcher work below is pending.
                        PunchCardRates = new ObservableCollection<PunchCardRate>();
                        // The work runs on the UI dispatcher, so adding to the bound collection
                        // happens on the UI thread; BeginInvoke returns at once and the callback
                        // does not wait for it.
                        App.Current.Dispatcher.BeginInvoke(new Action(async () =>
                        {
                            // Lookups must be refilled before the loop, because every ID below is
                            // matched against them; if they are left null, the ?. operators give
                            // null selections instead of throwing.
                            await GetRackClassRate();
                            var jsonResult = JsonConvert.DeserializeObject<PunchCardRateListResponseBody>(restResponse.Content);
                            if (jsonResult.Record != null)
                            {
                                // Record is already known to be non-null here, so this check only
                                // skips an empty list.
                                if (jsonResult.Record?.Count != 0)
                                {
                                    jsonResult.Record.AsEnumerable().ToList().ForEach(s =>
                                    {
                                        // Each rate gets its own list copy of the resource types,
                                        // or an empty list when that lookup was never filled.
                                        s.ReservationResourcesTypes = new List<ReservationResourceType> { };
                                        s.ReservationResourcesTypes = ReservationResourceTypeCollection?.ToList() ?? new List<ReservationResourceType>();
                                        // Rack rate and class rule are matched independently, and
                                        // when both IDs are positive the class rule branch runs
                                        // second, so its resource type wins. For example,
                                        // RackRateID 5 with ClassRuleId 0 sets only the rack rate
                                        // and takes the resource type of rack rate 5.
                                        if (s.RackRateID != null && s.RackRateID > 0)
                                        {
                                            s.SelectedRackRateItem = RACKRates?.FirstOrDefault(a => a.ID == s.RackRateID);
                                            s.SelectReservationResourceType = ReservationResourceTypeCollection?.FirstOrDefault(a => a.ID == s?.SelectedRackRateItem?.ReservationResourceTypeId);
                                        }
                                        if (s.ClassRuleId != null && s.ClassRuleId > 0)
                                        {
                                            s.SelectedClassRateItem = ClassRules?.FirstOrDefault(a => a.ID == s.ClassRuleId);
                                            s.SelectReservationResourceType = ReservationResourceTypeCollection?.FirstOrDefault(a => a.ID == s?.SelectedClassRateItem?.ReservationResourceTypeId);
                                        }
                                        // Course IDs are compared as strings: a CourseID of 12
                                        // matches the course whose ID is "12".
                                        s.CourseName = selectedClubCoursesList.Where(m => m.ID == s.CourseID.ToString()).FirstOrDefault().COURSE_NAME;
                                        PunchCardRates.Add(s);
                                    });
                                }
                            }
                        }), null);
                    }
                    else
                    {
                        // Any status other than OK or Unauthorized shows the response's
                        // ErrorMessage and leaves PunchCardRates unchanged.
                        MessageBox.Show(restResponse.ErrorMessage);
                    }
                });
            }

        }

        /// <summary>
        /// Same request pattern as GetPunchCardRate, but against the usage strategy search; the
        /// matched rates go to PunchCardTypeUsageStrategyList and are then grouped into
        /// DataToDisplayInGrid.
        /// </summary>
        public void GetPunchCardusageStrategy()
        {
            if (SelectedPunchCard != null)
            {


                POSApp.Data.Repository.POSDataAccess.SearchPunchCardRateUsageStrategy(ApplicationData.Instance.SelectedCourse.Club.ClubId, SelectedPunchCard.Id, (restResponse) =>
                {
                    if (restResponse.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (restResponse.StatusCode == HttpStatusCode.OK)
                    {
                        PunchCardTypeUsageStrategyList = new ObservableCollection<PunchCardRate>();
                        App.Current.Dispatcher.BeginInvoke(new Action(async () =>
                        {
                            // As in the rate path, the lookups are awaited first so the per-rate
                            // matching below can find them.
                            await GetRackClassRate();
                            var jsonResult = JsonConvert.DeserializeObject<PunchCardRateListResponseBody>(restResponse.Content);
                            if (jsonResult.Record != null)
                            {
                                if (jsonResult.Record?.Count != 0)
                                {
                                    jsonResult.Record.AsEnumerable().ToList().ForEach(s =>
                                    {
                                        s.ReservationResourcesTypes = new List<ReservationResourceType> { };
                                        s.ReservationResourcesTypes = ReservationResourceTypeCollection?.ToList() ?? new List<ReservationResourceType>();
                                        if (s.RackRateID != null && s.RackRateID > 0)
                                        {
                                            s.SelectedRackRateItem = RACKRates?.FirstOrDefault(a => a.ID == s.RackRateID);
                                            s.SelectReservationResourceType = ReservationResourceTypeCollection?.FirstOrDefault(a => a.ID == s?.SelectedRackRateItem?.ReservationResourceTypeId);
                                        }
                                        if (s.ClassRuleId != null && s.ClassRuleId > 0)
                                        {
                                            s.SelectedClassRateItem = ClassRules?.FirstOrDefault(a => a.ID == s.ClassRuleId);
                                            s.SelectReservationResourceType = ReservationResourceTypeCollection?.FirstOrDefault(a => a.ID == s?.SelectedClassRateItem?.ReservationResourceTypeId);
                                        }
                                        s.CourseName = selectedClubCoursesList.Where(m => m.ID == s.CourseID.ToString()).FirstOrDefault().COURSE_NAME;
                                        PunchCardTypeUsageStrategyList.Add(s);
                                    });
                                }
                            }
                            // Grouping pass: usedids records each usage strategy ID already seen,
                            // so the first rate with an ID adds a summary row and later rates with
                            // that ID add only a detail row.
                            if (PunchCardTypeUsageStrategyList != null)
                            {
                                DataToDisplayInGrid = new ObservableCollection<DataToDisplayUsageStrategyRates>();
                                List<long> usedids = new List<long>();
                                foreach (var item in PunchCardTypeUsageStrategyList)
                                {
                                    // A repeated strategy ID adds only a detail row keyed by the
                                    // rate's own Id, with IsVisibility false.
                                    if (usedids.Contains((long)item.PunchCardRateUsageStrategyId))
                                    {
                                        DataToDisplayInGrid.Add(new DataToDisplayUsageStrategyRates
                                        {
                                            showId = item.Id.ToString(),
                                            Id = item.Id,
                                            PunchCardId = item.PunchCardId,
                                            SelectReservationResourceType = item.SelectReservationResourceType,
                                            SelectedRackRateItem = item.SelectedRackRateItem,
                                            SelectedClassRateItem = item.SelectedClassRateItem,
                                            IsVisibility = false,
                                            RoundReserved = item.RoundReserved,
                                            RoundUsed = item.RoundUsed,
                                            CourseName = item.CourseName

                                        });
                                    }
                                    else
                                    {
                                        // First rate seen with a strategy ID: a summary row keyed
                                        // by that ID carries its Quantity and Rate, and totals
                                        // RoundReserved and RoundUsed over every rate with that
                                        // ID, not just those seen so far; a detail row for this
                                        // rate follows. Example: rates A(7, reserved 2, used 1),
                                        // B(7, 3, 0) and C(9, 1, 1) give summary 7 (5, 1), detail
                                        // A, detail B, summary 9 (1, 1), detail C.
                                        DataToDisplayInGrid.Add(new DataToDisplayUsageStrategyRates
                                        {
                                            showId = item.PunchCardRateUsageStrategyId.ToString(),
                                            PunchCardRateUsageStrategyId = item.PunchCardRateUsageStrategyId,
                                            PunchCardId = item.PunchCardId,
                                            Quantity = item.Quantity,
                                            Rate = item.Rate,
                                            RoundReserved = PunchCardTypeUsageStrategyList.Where(ss => ss.PunchCardRateUsageStrategyId == item.PunchCardRateUsageStrategyId).Sum(s => s.RoundReserved),
                                            RoundUsed = PunchCardTypeUsageStrategyList.Where(ss => ss.PunchCardRateUsageStrategyId == item.PunchCardRateUsageStrategyId).Sum(s => s.RoundUsed),
                                            CourseName = item.CourseName
                                        });
                                        DataToDisplayInGrid.Add(new DataToDisplayUsageStrategyRates
                                        {
                                            showId = item.Id.ToString(),
                                            Id = item.Id,
                                            PunchCardId = item.PunchCardId,
                                            SelectReservationResourceType = item.SelectReservationResourceType,
                                            SelectedRackRateItem = item.SelectedRackRateItem,
                                            SelectedClassRateItem = item.SelectedClassRateItem,
                                            IsVisibility = false,
                                            RoundReserved = item.RoundReserved,
                                            RoundUsed = item.RoundUsed,
                                            CourseName = item.CourseName
                                        });
                                    }
                                    // The ID is recorded after the rows are added, so the check
                                    // above sees only earlier rates. Rows follow list order, so
                                    // detail rows sit under their own summary only when rates
                                    // sharing an ID are adjacent.
                                    usedids.Add((long)item.PunchCardRateUsageStrategyId);

                                }
                            }
                        }), null);

                    }
                    else
                    {
                        // Any status other than OK or Unauthorized shows the error message and
                        // leaves the grid as it was.
                        MessageBox.Show(restResponse.ErrorMessage);
                    }
                });
            }
        }

        /// <summary>
        /// Fetches the club's lookup data in one GET request carrying API key, version and user
        /// token headers, and refills the three lookup collections; both load paths await it before
        /// matching rate IDs.
        /// </summary>
        public async Task GetRackClassRate()
        {

            var client = new RestClient($"{RestConfig.EndPoint}");
            var request = new RestRequest($"{RestConfig.GetRateForPunchCardTypeRate}", Method.GET);
            request.AddParameter("ClubId", ApplicationData.Instance.SelectedCourse.Club.ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var tokenSource = new CancellationTokenSource();
            var restResponse = await client.ExecuteTaskAsync(request, tokenSource.Token);
            // If the result or its Record is null, all lookups stay as they were.
            var jsonResult = JsonConvert.DeserializeObject<PunchCardRackClassRateResponseBody>(restResponse.Content);

            if (jsonResult?.Record != null)
            {
                try
                {
                    // Status 0 shows the server message and keeps the old lookups, status 1
                    // replaces them, and any other status does nothing.
                    if (jsonResult.Status == 0)
                    {
                        Common.AlertManager.ShowAlert(jsonResult.Message);
                        return;
                    }
                    else if (jsonResult.Status == 1)
                    {
                        // New collections are assigned rather than cleared, so each one raises its
                        // change notification, and rates matched earlier keep references to the
                        // old items.
                        ReservationResourceTypeCollection = new ObservableCollection<POSApp.Data.DataModels.Settings.ReservationResourceType>();
                        ReservationResourceTypeCollection.AddRange(jsonResult.Record.ReservationResourceTypes);

                        RACKRates = new ObservableCollection<RACKRate>();
                        RACKRates.AddRange(jsonResult.Record.RackRate);

                        ClassRules = new ObservableCollection<ClassRuleInfo>();
                        ClassRules.AddRange(jsonResult.Record.ClassRule);

                        foreach (var classRule in ClassRules)
                        {
                            // The display label is ClassTypeName alone when Title is blank,
                            // otherwise both joined: "Adult" and "Weekend" give "Adult | Weekend".
                            classRule.SelectedClassTypeNameOrTitle = String.IsNullOrWhiteSpace(classRule.Title) ? classRule.ClassTypeName : $"{classRule.ClassTypeName} | {classRule.Title}";
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An error while filling the lookups is shown as the full exception text, and
                    // the method still completes, so callers go on with whatever was filled.
                    MessageBox.Show(ex.ToString());
                }
            }

        }

        /// <summary>
        /// A card with no CustomerId is treated as anonymous and opens no profile.
        /// </summary>
        private void ViewCustomerProfile(object obj)
        {
            if (!SelectedPunchCard.CustomerId.HasValue)
            {
                System.Windows.Forms.MessageBox.Show("Anonymous customer.");
                return;
            }
            // Converted with Convert.ToInt32 because the popup takes an int customer ID.
            OpenCustomerProfilePopup(Convert.ToInt32(SelectedPunchCard.CustomerId.Value));
        }

        /// <summary>
        /// Shows the customer popup modally over the main window, and after it closes copies a
        /// saved customer back onto the punch card.
        /// </summary>
        private void OpenCustomerProfilePopup(int customerId)
        {
            AddCustomerPopUp addCustomerDirectAddPopUp = new AddCustomerPopUp(customerId, EventAggregator);
            addCustomerDirectAddPopUp.Owner = Application.Current.MainWindow;
            addCustomerDirectAddPopUp.viewModel.AfterUpdate += new EventHandler(After_Update);
            // Changes are applied only when the dialog result is false and the popup's view model
            // reports a successful general save; otherwise nothing here changes.
            if (!addCustomerDirectAddPopUp.ShowDialog().Value && addCustomerDirectAddPopUp.viewModel.IsGeneralSaveSuccess)
            {
                CustomerData customerData = new CustomerData();
                // The name is first and last name joined by one space, so a blank last name leaves
                // a trailing space.
                CustomerName = addCustomerDirectAddPopUp.viewModel.Customer.FirstName + " " + addCustomerDirectAddPopUp.viewModel.Customer.LastName;

                SelectedPunchCard.CustomerId = addCustomerDirectAddPopUp.viewModel.CustomerId;
                if (AfterUpdate != null)
                {
                    // Raised only after the card's CustomerId has been replaced, so listeners see
                    // the new customer.
                    AfterUpdate(null, null);
                }
            }
        }

        /// <summary>
        /// Handler attached to the popup's AfterUpdate; it takes no action.
        /// </summary>
        private void After_Update(object sender, EventArgs args)
        {
        }
        /// <summary>
        /// Ignores the command parameter and always shows usage for SelectedPunchCard in a modal
        /// window.
        /// </summary>
        private void OnUsage(object punchCard)
        {
            PunchCardUsageView punchCardUsageView = new PunchCardUsageView(SelectedPunchCard);
            punchCardUsageView.Owner = Application.Current.MainWindow;
            punchCardUsageView.ShowDialog();
        }

        /// <summary>
        /// The parameter is cast with as, so anything other than a PunchCardRate reaches the view
        /// as null.
        /// </summary>
        private void OnRateUsage(object punchCard)
        {
            PunchCardRateUsageView punchCardUsageView = new PunchCardRateUsageView(punchCard as PunchCardRate);
            punchCardUsageView.Owner = Application.Current.MainWindow;
            punchCardUsageView.ShowDialog();
        }

        #region Eligible For Import Code
        /// <summary>
        /// MEF callback run once imports are set; nothing further is set up here.
        /// </summary>
        public void OnImportsSatisfied()
        {

        }
        #endregion
    }

}

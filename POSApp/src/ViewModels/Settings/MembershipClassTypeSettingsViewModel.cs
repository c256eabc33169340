/*
 * Drives a settings screen that shows, for the selected course, which membership classes are
 * enabled on each tee pricing plan. On view load it fetches the course's tee seasons
 * asynchronously. Then, on the UI dispatcher, it picks the first season and that season's first
 * daily period, and flattens the season's tee types and pricing plans into TeeTypeMembers rows for
 * that period. SectionChanged rebuilds the period list and then calls TeePeriodSectionChanged to
 * rebuild the rows, while a period change rebuilds only the rows. Toggling a class posts the
 * change and, on success, writes the new Enabled flag into the cached season data, and the current
 * season is mirrored in ApplicationData as a fallback for a null selection.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data.DataModels;
using POSApp.Models;
using Newtonsoft.Json;
using RestSharp;
using System.Windows;
using System.Net;

namespace POSApp.ViewModels.Settings
{
    using POSApp.Data.DataModels.Settings;
    using POSApp.DialogWindows.Settings;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// MembershipClassTypeSettingsViewModel
    /// </summary>
    [Export(typeof(MembershipClassTypeSettingsViewModel))]
    public class MembershipClassTypeSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// MEF fills these property imports after the importing constructor has run, so they are
        /// null inside the constructor, which does not touch them.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand ManageClassesCommand { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// SectionChangedCommand resets the period to the season's first one before rebuilding
        /// rows, whereas TeePeriodChangedCommand keeps the chosen period and rebuilds only the
        /// rows.
        /// </summary>
        public ICommand SectionChangedCommand { get; set; }
        
        public ICommand TeePeriodChangedCommand { get; set; }

        /// <summary>
        /// Nothing in this class fills this collection; OnManageClasses passes this same instance
        /// to the manage popup.
        /// </summary>
        ObservableCollection<POSApp.Models.SettingsSection> _sections = new ObservableCollection<POSApp.Models.SettingsSection>();
        public ObservableCollection<POSApp.Models.SettingsSection> Sections
        {
            get
            {
                return _sections;
            }

            set
            {
                _sections = value;
                this.RaisePropertyChanged("Sections");
            }
        }

        private POSApp.Models.SettingsSection selectedClass;

        /// <summary>
        /// Gets and sets the selcted class
        /// </summary>
        public POSApp.Models.SettingsSection SelectedClass
        {
            get
            {
                return selectedClass;
            }

            set
            {
                selectedClass = value;
                this.RaisePropertyChanged("SelectedClass");
            }
        }

        private bool isBusy;

        /// <summary>
        /// Every tee season returned for the course; SelectedClasses is one entry of it, or the
        /// ApplicationData fallback.
        /// </summary>
        private ObservableCollection<TeeSeason> classes;

        public bool IsBusy
        {
            get
            {
                return this.isBusy;
            }

            set
            {
                this.isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }
        public ObservableCollection<TeeSeason> Classes
        {
            get
            { return this.classes; }
            set
            {
                this.classes = value;
                this.RaisePropertyChanged("Classes");
            }
        }

        private bool isGolfWithCart;
        public bool IsGolfWithCart
        {
            get
            {
                return this.isGolfWithCart;
            }
            set
            {
                this.isGolfWithCart = value;
                this.RaisePropertyChanged("IsGolfWithCart");
            }
        }

        private bool isGolfWithoutCart;

        public bool IsGolfWithoutCart
        {
            get
            {
                return this.isGolfWithoutCart;
            }
            set
            {
                this.isGolfWithoutCart = value;
                this.RaisePropertyChanged("IsGolfWithoutCart");
            }
        }

        private bool isPlayersClub;

        public bool IsPlayersClub
        {
            get
            {
                return this.isPlayersClub;
            }
            set
            {
                this.isPlayersClub = value;
                this.RaisePropertyChanged("IsPlayersClub");
            }
        }

        private bool isClassD;

        public bool IsClassD
        {
            get
            {
                return this.isClassD;
            }
            set
            {
                this.isClassD = value;
                this.RaisePropertyChanged("IsClassD");
            }
        }

        private bool isSocial;

        public bool IsSocial
        {
            get
            {
                return this.isSocial;
            }
            set
            {
                this.isSocial = value;
                this.RaisePropertyChanged("IsSocial");
            }
        }

        private TeeSeason selectedClasses;

        public TeeSeason SelectedClasses
        {
            get
            {
                return this.selectedClasses;
            }
            set
            {
                if (value == null)
                {
                    // A null assignment never clears the selection. For example, when the server
                    // returns no seasons, FirstOrDefault yields null, the stored ApplicationData
                    // season is used instead, and ViewLoaded then writes that same season back.
                    this.selectedClasses = ApplicationData.Instance.SelectedMembershipClasses;
                }
                else
                {
                    this.selectedClasses = value;
                }
                this.RaisePropertyChanged("SelectedClasses");
            }
        }

        private TeeDailyPeriod selectedTeePeriod;
        public TeeDailyPeriod SelectedTeePeriod
        {
            get
            {
                return this.selectedTeePeriod;
            }
            set
            {
                this.selectedTeePeriod = value;
                this.RaisePropertyChanged("SelectedTeePeriod");
            }
        }

        private bool IsViewLoaded { get; set; }

        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MembershipClassTypeSettingsViewModel" /> class.
        /// </summary>
        [ImportingConstructor]
        public MembershipClassTypeSettingsViewModel()
        {
            this.GetAllClasses();
            this.ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            this.SectionChangedCommand = new DelegateCommand(this.SectionChanged);
            this.ManageClassesCommand = new DelegateCommand(OnManageClasses);
            // Created here so TeePeriodSectionChanged can read Count even when no season is
            // selected on its first call.
            this.TeeTypeMembersCollection = new ObservableCollection<TeeTypeMembers>();
            this.TeePeriodChangedCommand = new DelegateCommand(TeePeriodSectionChanged);
            // The header stays hidden until a pricing plan response has been applied successfully.
            this.IsHeaderVisible = Visibility.Collapsed;
        }

        #region Membership Class tee Pricing plan

        /// <summary>
        /// Membership class  intialize SettingsSection objects
        /// </summary>
        private void ViewLoaded()
        {
            // SelectedCourse must already be set in ApplicationData; a null course throws here,
            // before IsBusy is raised.
            int courseId = ApplicationData.Instance.SelectedCourse.ID;
            this.IsBusy = true;
            // The response callback is not assumed to run on the UI thread, so every change to
            // bound properties below is posted through the dispatcher.
            POSDataAccess.GetMembershipClassTeePricingPlan(courseId, response =>
            {
                // Only an OK status reaches the UI update; on any other status IsBusy is cleared,
                // an error is shown and the header stays hidden.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var responseData = JsonConvert.DeserializeObject<TeeTimeSettingsResponse>(response.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.Classes = new ObservableCollection<TeeSeason>(responseData.Record.TeeSeasons);
                        // Picks the first season, and the setter falls back to the stored season
                        // when the list is empty.
                        this.SelectedClasses = this.Classes.FirstOrDefault();
                        ApplicationData.Instance.SelectedMembershipClasses = this.SelectedClasses;
                        // Called directly instead of through its command so that the period list,
                        // selected period and rows are all rebuilt before the header is shown.
                        this.SectionChanged();
                        IsBusy = false;
                        this.IsHeaderVisible = Visibility.Visible;
                    }));
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.IsBusy = false;
                    }));
                    // Runs on the callback thread, not inside the dispatcher action above it.
                    HandleUnprocessableResponseErrorMessage(true);
                }
            });


        }

        /// <summary>
        /// On manage classes
        /// </summary>
        private void OnManageClasses()
        {
            // Owning the popup by the main window keeps it modal over the application; ShowDialog
            // blocks until it closes.
            var view = new EditManageClassMembershipPopup(this.Sections) { Owner = Application.Current.MainWindow };
            view.ShowDialog();
            // Each flag triggers its own full reload from the server, so a popup that reports both
            // an edit and a delete reloads twice.
            if (view.viewModel.IsSuccess)
            {
                ViewLoaded();

            }
            if (view.viewModel.IsDeleteSuccess)
            {
                ViewLoaded();
            }
        }

        /// <summary>
        /// Gets all classes
        /// </summary>
        private void GetAllClasses()
        {
        }
        /// <summary>
        /// Membership class PricingPlanId update
        /// </summary>
        /// <param name="isEnable"></param>
        /// <param name="membershipClassTypeId"></param>
        /// <param name="teePricingPlanId"></param>
        public void EnabledDiabledMemberClass(bool isEnable, long membershipClassTypeId, int teePricingPlanId)
        {
            // The payload is an anonymous object holding the class ID, the pricing plan ID and the
            // new Enabled state. On a non-OK status the callback does nothing: the cached data is
            // left unchanged and no message is shown.
            POSDataAccess.MembershipClassTypeTeePricingPlanCheckUncheck(new
            {
                MembershipClassTypeId = membershipClassTypeId,
                TeePricingPlanId = teePricingPlanId,
                Enabled = isEnable
            }, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (this.SelectedClasses != null)
                        {
                            var teeseasons = this.SelectedClasses;
                            // This is the only place in the class that assigns
                            // MemberShipTypeCollection, and it always assigns an empty collection.
                            this.MemberShipTypeCollection = new ObservableCollection<MembershipInfo>();
                            // The period list is rebuilt from the current season, but
                            // SelectedTeePeriod is not reassigned here.
                            this.TeeDailyPeriods = new ObservableCollection<TeeDailyPeriod>(teeseasons.TeeDailyPeriods);
                            var selectedTeeDailyPeriod = this.SelectedTeePeriod;
                            foreach (var item in teeseasons.TeeTypes)
                            {
                                foreach (var item1 in item.TeePricingPlans)
                                {
                                    // With no selected period, nothing is updated even though the
                                    // server accepted the change.
                                    if (selectedTeeDailyPeriod != null)
                                    {
                                        // Plans are matched by plan ID in every tee type of the
                                        // season, not by the daily period.
                                        if (item1.ID == teePricingPlanId)
                                        {
                                            TeeTypeMembers members = new TeeTypeMembers();
                                            members.TeeTypeName = item.Title;
                                            foreach (var member in item1.MembershipClasses)
                                            {
                                                // Only the season's source MembershipClass objects
                                                // change. The rows in TeeTypeMembersCollection hold
                                                // separate copies, so they show the new state only
                                                // after TeePeriodSectionChanged rebuilds them.
                                                if (membershipClassTypeId == member.ID)
                                                    member.Enabled = isEnable;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }));
                }
            });

        }
        public TeePricingPlan SelectedTeeTime { get; set; }
        /// <summary>
        /// Membership class type loaded initialize
        /// Load teepricingplan seletected teetypeTitle and which tee price plan enabled
        /// </summary>
        private void TeePeriodSectionChanged()
        {
            this.IsBusy = true;
            if (this.SelectedClasses != null)
            {
                var teeseasons = this.SelectedClasses;
                this.TeeTypeMembersCollection = new ObservableCollection<TeeTypeMembers>();
                {

                    foreach (var item in teeseasons.TeeTypes)
                    {
                        foreach (var item1 in item.TeePricingPlans)
                        {
                            // Keeps only plans whose daily period matches the selected one. For
                            // example, with period ID 3, tee type A having plans for periods 3 and
                            // 4 and tee type B one plan for period 3, two rows result: A and B. A
                            // tee type with two plans for period 3 would give two rows with the
                            // same name.
                            if ((this.SelectedTeePeriod != null) && (item1.TeeDailyPeriodID == this.SelectedTeePeriod.ID))
                            {
                                TeeTypeMembers members = new TeeTypeMembers();
                                members.TeeTypeName = item.Title;
                                foreach (var member in item1.MembershipClasses)
                                {
                                    // Each class is copied into a new object. TreePricingPlanId
                                    // and Membershiptypeid carry the plan ID and class ID, which
                                    // are the two values EnabledDiabledMemberClass needs.
                                    members.MembershipClasses.Add(new MembershipClass()
                                    {
                                        Enabled = member.Enabled,
                                        ClubId = member.ClubId,
                                        Title = member.Title,
                                        TreePricingPlanId = item1.ID,
                                        Membershiptypeid = member.ID

                                    });
                                }

                                this.TeeTypeMembersCollection.Add(members);
                            }
                        }

                    }
                }
            }
            // With no season selected, the collection from the previous call, or the empty one
            // from the constructor, is used here.
            if (this.TeeTypeMembersCollection.Count > 0)
            {
                // The header list is the first row's own collection instance rather than a copy,
                // so the headers come from the first tee type only.
                this.ColumnHeadermembershipClasses = this.TeeTypeMembersCollection[0].MembershipClasses;
            }
            else
            {
                this.ColumnHeadermembershipClasses = new ObservableCollection<MembershipClass>();
            }
            this.IsBusy = false;
        }

        /// <summary>
        /// Membership class type loaded initialize
        /// </summary>
        private void SectionChanged()
        {
            // IsBusy is raised and cleared within this synchronous call, and the nested
            // TeePeriodSectionChanged clears it once before this method does.
            this.IsBusy = true;
            if (this.SelectedClasses != null)
            {
                var teeseasons = this.SelectedClasses;
                this.TeeDailyPeriods = new ObservableCollection<TeeDailyPeriod>(teeseasons.TeeDailyPeriods);
                // An empty period list gives a null selected period, so TeePeriodSectionChanged
                // then builds no rows and an empty header list.
                this.SelectedTeePeriod = this.TeeDailyPeriods.FirstOrDefault();
                this.TeePeriodSectionChanged();
            }
            this.IsBusy = false;
        }

        private ObservableCollection<MembershipClassTypeSettingsViewModel.MembershipInfo> memeberShipTypeCollection;

        /// <summary>
        /// holds Tee Pricing data
        /// </summary>
        public class MembershipInfo : ViewModelBase
        {
            public int MemberShipId { get; set; }
            public string MemberShipTypeTitle { get; set; }

            public int ClassId { get; set; }

            public string ClassColumnHeader { get; set; }


            ObservableCollection<MembershipClass> membershipClass;

            public ObservableCollection<MembershipClass> MembershipClass
            {
                get { return this.membershipClass; }
                set { this.membershipClass = value; this.RaisePropertyChanged("MembershipClass"); }
            }

        }

        /// <summary>
        /// One row per tee type and matching pricing plan for the selected period, holding copies
        /// of that plan's membership classes. SequencePosition is never set in this class.
        /// </summary>
        public class TeeTypeMembers : ViewModelBase
        {
            private string teeTypeName;

            public string TeeTypeName
            {
                get { return this.teeTypeName; }
                set { this.teeTypeName = value; this.RaisePropertyChanged("TeeTypeName"); }
            }

            private int? _sequencePostion;

            public int? SequencePosition
            {
                get { return this._sequencePostion; }
                set { this._sequencePostion = value; this.RaisePropertyChanged("SequencePosition"); }
            }

            private ObservableCollection<MembershipClass> membershipClasses;
            public ObservableCollection<MembershipClass> MembershipClasses
            {
                get { return this.membershipClasses; }
                set { this.membershipClasses = value; this.RaisePropertyChanged("MembershipClasses"); }
            }
            public TeeTypeMembers()
            {
                // Starts with an empty list so TeePeriodSectionChanged can add to it straight
                // away.
                this.MembershipClasses = new ObservableCollection<MembershipClass>();
            }

        }

        /// <summary>
        /// Declared without an access modifier, so it is private to this class.
        /// </summary>
        ObservableCollection<MembershipClassTypeSettingsViewModel.MembershipInfo> MemberShipTypeCollection
        {
            get
            {
                return this.memeberShipTypeCollection;
            }
            set
            {
                this.memeberShipTypeCollection = value;
                this.RaisePropertyChanged("MemberShipTypeCollection");
            }
        }

        private ObservableCollection<MembershipClass> columnHeadermembershipClasses;

        /// <summary>
        /// holds membership class
        /// </summary>
        public ObservableCollection<MembershipClass> ColumnHeadermembershipClasses
        {
            get
            {
                return this.columnHeadermembershipClasses;
            }
            set
            {
                this.columnHeadermembershipClasses = value;
                this.RaisePropertyChanged("ColumnHeadermembershipClasses");
            }
        }

        private ObservableCollection<MembershipClassTypeSettingsViewModel.TeeTypeMembers> teeTypeMembers;
        public ObservableCollection<MembershipClassTypeSettingsViewModel.TeeTypeMembers> TeeTypeMembersCollection
        {
            get
            {
                return this.teeTypeMembers;
            }
            set
            {
                this.teeTypeMembers = value;
                this.RaisePropertyChanged("TeeTypeMembersCollection");
            }
        }

        private ObservableCollection<TeeSeason> membershipClasses;

        public ObservableCollection<TeeSeason> MembershipClasses
        {
            get { return this.membershipClasses; }
            set { this.membershipClasses = value; this.RaisePropertyChanged("MembershipClasses"); }
        }

        private ObservableCollection<TeeDailyPeriod> teeDailyPeriods;

        public ObservableCollection<TeeDailyPeriod> TeeDailyPeriods
        {
            get { return this.teeDailyPeriods; }
            set { this.teeDailyPeriods = value; this.RaisePropertyChanged("TeeDailyPeriods"); }
        }

        private Visibility isHeaderVisible;
        public Visibility IsHeaderVisible
        {
            get { return isHeaderVisible; }
            set { isHeaderVisible = value; this.RaisePropertyChanged("IsHeaderVisible"); }
        }
        #endregion
    }
}

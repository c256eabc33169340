/*
 * A WPF popup that lets a signed-in user switch to another of their roles, then pick a terminal
 * location and a terminal before closing. It starts from the login view model's roles, tabs,
 * selected role and location, and from the application-wide management company and current
 * terminal. Picking a role calls Utility.ConfigureRole. An OK reply with status 1 replaces the
 * club, the company and the locations, and rebuilds one tab per location. The load button copies
 * the terminal checked in the selected tab into ApplicationData.Instance.CurrentTerminal and sets
 * IsRoleSwitchDone. Property setters cascade: the club fills the locations, which fill the
 * terminals and their indexes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System.ComponentModel.Composition;
using System.ComponentModel;
using POSApp.Data.DataModels.Helpers;
using POSApp.Views.Settings;
using System.Data.SqlClient;
using System.Data;
using static iTextSharp.text.pdf.AcroFields;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for SwitchRolePopupView.xaml
    /// </summary>
    [Export]
    public partial class SwitchRolePopupView : Window, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Tells WPF bindings that a property changed. The window is its own DataContext, so the
        /// name passed must match a bound property exactly or the view will not refresh.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        #region Local Variables
        private Data.DataModels.Club selectedManagementCompanyClub;
        public Data.DataModels.Club CurrentClub;
        private List<Course> courseList;
        private ManagementCompany managementCompany;
        private Data.DataModels.Settings.Terminal selectedTerminal;
        private List<Data.DataModels.Settings.Terminal> terminals;
        private int _SelectedTerminalIndex;
        private List<TerminalLocation> terminalLocations;
        public LoginModel Model { get; set; }
        /// <summary>
        /// Order matters here. CurrentClub is set before ManagementCompany because that setter
        /// reads CurrentClub.ClubId, which throws if currentClub is null. SelectedTerminal is set
        /// before SelectedManagementCompanyClub so that setter can find the location of the current
        /// terminal.
        /// </summary>
        public SwitchRolePopupView(LoginViewModel loginViewModel, Data.DataModels.Club currentClub, POSApp.Data.DataModels.Club selectedManagementCompanyClub
           , POSApp.Data.DataModels.Course selectedCourse)
        {
            InitializeComponent();
            CommonFunctions.GetEnvironment();
            // Bindings in the XAML resolve against this window's own properties.
            DataContext = this;
            this.LoginViewModel = loginViewModel;
            this.CurrentClub = currentClub;
            this.ManagementCompany = ApplicationData.Instance.ManagementCompany;
            this.SelectedTerminal = ApplicationData.Instance.CurrentTerminal;
            this.SelectedManagementCompanyClub = selectedManagementCompanyClub;

            AdditionalRolesList = this.LoginViewModel.AdditionalRolesList;
            TabItems = this.LoginViewModel.TabItems;
            SelectedRole = this.LoginViewModel.SelectedRole;
            // This goes through the SelectedTerminalLocation setter, so opening the popup also
            // rewrites ApplicationData.Instance.SelectedTerminalId from the tab's Tag.
            SelectedTerminalLocation = this.LoginViewModel.SelectedTerminalLocation;
            TerminalLocations = this.LoginViewModel.TerminalLocations;
            // Stays false unless BtnLoadCourse_Click passes all its checks, so closing by any
            // other button leaves it false.
            IsRoleSwitchDone = false;
        }

        private int _SelectLocationIndex;
        private TerminalLocation selectedTerminalLocations;
        private LoginViewModel LoginViewModel;
        private AdminUserAdditionalRoleListResponse selectedRole;
        private ObservableCollection<TabItem> tabItems;
        private TabItem selectedTerminalLocation;
        private List<AdminUserAdditionalRoleListResponse> additionalRolesList;

        #endregion
        #region Properties
        public Data.DataModels.Club SelectedManagementCompanyClub
        {
            get
            {
                return selectedManagementCompanyClub;
            }
            set
            {
                selectedManagementCompanyClub = value;

                // When a club is given, the location list comes from it. The preferred location is
                // the one holding the current terminal. For example, with location ids [5, 7] and
                // a terminal in location 7, SelectLocationIndex becomes 1.
                if (SelectedManagementCompanyClub != null)
                {
                    TerminalLocations = SelectedManagementCompanyClub.TerminalLocations.ToList();
                    if (selectedTerminal != null)
                    {
                        SelectedTerminalLocations = TerminalLocations.Where(x => x.Id == selectedTerminal?.TerminalLocationId).FirstOrDefault();
                    }

                    // This reads the backing field. If no terminal was set, or its location is not
                    // in this club, the first location is used; an empty list leaves it null and
                    // the index -1.
                    if (selectedTerminalLocations == null)
                    {
                        SelectedTerminalLocations = terminalLocations.FirstOrDefault();
                    }
                    SelectLocationIndex = terminalLocations.FindIndex(a => a.Id == SelectedTerminalLocations?.Id);
                }

                RaisePropertyChanged("SelectedManagementCompanyClub");
            }
        }

        public List<Course> CourseList
        {
            get { return courseList; }
            set
            {
                courseList = value;

                RaisePropertyChanged("courseList");
            }

        }

        public ManagementCompany ManagementCompany
        {
            get
            {
                return managementCompany;
            }
            set
            {
                managementCompany = value;
                if (managementCompany != null)
                {
                    // Looks up the company's club with the current club's id. If none matches,
                    // CourseList keeps whatever value it had before.
                    var club = managementCompany.Clubs.Where(p => p.ClubId == this.CurrentClub.ClubId).FirstOrDefault();
                    if (club != null)
                    {
                        CourseList = club.Courses.ToList();
                    }
                }

                RaisePropertyChanged("ManagementCompany");
            }
        }

        public Data.DataModels.Settings.Terminal SelectedTerminal
        {
            get { return selectedTerminal; }
            set
            {
                selectedTerminal = value;
                RaisePropertyChanged("SelectedTerminal");
            }
        }

        public List<Data.DataModels.Settings.Terminal> Terminals
        {
            get { return terminals; }
            set
            {
                terminals = value;
                RaisePropertyChanged("Terminals");
            }
        }

        /// <summary>
        /// Follows Terminals. FindIndex gives -1 when the selected terminal is not in the list,
        /// which a bound WPF selector treats as no selection.
        /// </summary>
        public int SelectedTerminalIndex
        {
            get { return _SelectedTerminalIndex; }
            set
            {
                _SelectedTerminalIndex = value;
                RaisePropertyChanged("SelectedTerminalIndex");
            }
        }

        public List<TerminalLocation> TerminalLocations
        {
            get { return terminalLocations; }
            set
            {
                terminalLocations = value;
                RaisePropertyChanged("TerminalLocations");
            }
        }
        public int SelectLocationIndex
        {
            get { return _SelectLocationIndex; }
            set
            {
                _SelectLocationIndex = value;
                RaisePropertyChanged("SelectLocationIndex");
            }
        }

        /// <summary>
        /// Setting a location limits Terminals to that location's terminals, drawn from
        /// SelectedManagementCompanyClub. That club must be non-null, or the SelectMany line
        /// throws.
        /// </summary>
        public TerminalLocation SelectedTerminalLocations
        {
            get { return selectedTerminalLocations; }
            set
            {
                selectedTerminalLocations = value;
                var slectedteminalid = SelectedTerminal?.Id;
                var allterminals = SelectedManagementCompanyClub.TerminalLocations.SelectMany(x => x.Terminals).ToList();
                Terminals = allterminals.Where(x => x.TerminalLocationId == value?.Id).ToList();
                if (SelectedTerminal == null)
                {
                    SelectedTerminal = allterminals.Where(x => x.Id == SelectedTerminal?.Id).FirstOrDefault();
                    // With no terminal chosen yet, the first terminal of the new location becomes
                    // the selection. For example, location 7 with terminals [11, 12] gives
                    // SelectedTerminal 11 and index 0.
                    if (selectedTerminalLocations != null)
                    {
                        Terminals = allterminals.Where(x => x.TerminalLocationId == selectedTerminalLocations?.Id).ToList();
                        SelectedTerminal = Terminals.FirstOrDefault();
                    }
                    slectedteminalid = SelectedTerminal?.Id;
                }
                // If an existing terminal belongs to another location, it stays selected but the
                // index becomes -1.
                SelectedTerminalIndex = Terminals.FindIndex(z => z.Id == slectedteminalid);
                RaisePropertyChanged("SelectedTerminalLocations");
            }
        }

        public AdminUserAdditionalRoleListResponse SelectedRole
        {
            get { return selectedRole; }
            set
            {
                selectedRole = value;
                RaisePropertyChanged("SelectedRole");
            }
        }

        public ObservableCollection<TabItem> TabItems
        {
            get { return tabItems; }
            set
            {
                tabItems = value;
                RaisePropertyChanged("TabItems");
            }
        }
        /// <summary>
        /// The tab's Tag holds the location Id, set when the tabs are built. Convert.ToInt32(null)
        /// returns 0, so clearing the tab stores 0 as SelectedTerminalId.
        /// </summary>
        public TabItem SelectedTerminalLocation
        {
            get { return selectedTerminalLocation; }
            set
            {
                selectedTerminalLocation = value;
                var terminallocatinid = SelectedTerminalLocation?.Tag;
                ApplicationData.Instance.SelectedTerminalId = Convert.ToInt32(terminallocatinid);
                RaisePropertyChanged("SelectedTerminalLocation");
            }
        }
        public List<AdminUserAdditionalRoleListResponse> AdditionalRolesList
        {
            get { return additionalRolesList; }
            set
            {
                additionalRolesList = value;
                RaisePropertyChanged("AdditionalRolesList");
            }
        }
        public User CurrentUser { get; set; }
        /// <summary>
        /// Holds true only after a terminal was accepted by the load button.
        /// </summary>
        public bool IsRoleSwitchDone { get; set; }

        #endregion

        #region Events
        private void BtnLoadCourse_Click(object sender, RoutedEventArgs e)
        {
            // The terminal is read from the tab's own control rather than from SelectedTerminal,
            // because the user picks it inside the TerminalAfterLogin content. This throws
            // if no tab is selected.
            var tabcontrol = SelectedTerminalLocation.Content as TerminalAfterLogin;
            if (tabcontrol != null)
            {
                // Takes the first terminal marked IsSelected in the tab's control. If none is
                // checked it is null, and the terminal check below stops the load.
                var selectedTerminall = tabcontrol.TerminalCollection.FirstOrDefault(x => x.IsSelected);
                SelectedTerminal = selectedTerminall;
            }
            else
            {
                SelectedTerminal = null;
            }
            // The checks run in order: club, terminal, then location. The first failure shows a
            // message and keeps the window open without touching CurrentTerminal.
            if (selectedManagementCompanyClub == null)
            {
                MessageBox.Show("Club Should not be null");
                return;
            }
            if (SelectedTerminal == null)
            {
                MessageBox.Show("Terminal Should not be null");
                return;
            }
            if (SelectedTerminalLocations == null)
            {
                MessageBox.Show("TerminalLocation Should not be null");
                return;
            }

            // The chosen terminal is published application-wide only after all three checks pass.
            ApplicationData.Instance.CurrentTerminal = SelectedTerminal;
            IsRoleSwitchDone = true;
            this.Close();
        }

        /// <summary>
        /// Closes without setting IsRoleSwitchDone or changing CurrentTerminal.
        /// </summary>
        private void CloseOpenCourseMenuPopup_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void SwitchRole_Click(object sender, RoutedEventArgs e)
        {
            
            // The role's own radio button raises this click without selecting its list row, so
            // the clicked role is taken, and the selected row only when none is known.
            SelectedRole = (sender as FrameworkElement)?.DataContext as AdminUserAdditionalRoleListResponse ?? SelectedRole;
            if (SelectedRole == null)
            {
                return;
            }
            // Marks the chosen role as selected before the server call, whatever the server later
            // answers.
            SelectedRole.IsSelected = true;
            // The admin user id is converted to long for the call. The callback receives the HTTP
            // response, with its status code and JSON body.
            Utility.ConfigureRole(Convert.ToInt64(SelectedRole.AdminUserId), SelectedRole?.RoleId, async x =>
            {
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    // Changes are applied only for HTTP 200 with a body whose Status is 1. Any
                    // other reply leaves the popup as it was, with no message.
                    Model = JsonConvert.DeserializeObject<LoginModel>(x.Content);
                    if (Model != null && Model.Status == 1)
                    {
                        CurrentClub = Model.record.Club;
                        // CurrentClub is assigned first because the ManagementCompany setter uses
                        // its ClubId to pick CourseList. If no company comes back, the property
                        // becomes null and CourseList is left unchanged.
                        ManagementCompany = Model.record.ManagementCompany?.ToList().FirstOrDefault();
                        TerminalLocations = Model.record.Club.TerminalLocations.ToList();
                        TerminalLocations.Clear();
                        TerminalLocations = Model.record.Club.TerminalLocations.ToList();
                        // TabItem and TerminalAfterLogin are WPF elements, so they are built
                        // through the dispatcher. Awaiting the call lets the lambda finish only
                        // once the tabs exist.
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // A fresh collection replaces the old tabs, and its setter raises the
                            // change so the view rebinds.
                            TabItems = new ObservableCollection<TabItem>();
                            if (TerminalLocations != null && TerminalLocations.Count() > 0)
                            {
                                foreach (var item in TerminalLocations)
                                {
                                    TabItem tabItem = new TabItem();

                                    tabItem.Header = item.Title;
                                    // The location Id stored in Tag is what the
                                    // SelectedTerminalLocation setter later turns into
                                    // SelectedTerminalId.
                                    tabItem.Tag = item.Id;
                                    tabItem.Content = new TerminalAfterLogin(item.Terminals, item.Title);

                                    TabItems.Add(tabItem);
                                }
                                // Selects the first new location. Its setter filters terminals
                                // through SelectedManagementCompanyClub, which this handler does
                                // not change.
                                SelectedTerminalLocations = TerminalLocations.FirstOrDefault();
                                // Replaces the filtered list with the location's own terminals and
                                // picks the first of them.
                                Terminals = SelectedTerminalLocations.Terminals;
                                SelectedTerminal = SelectedTerminalLocations.Terminals.FirstOrDefault();
                                // Selecting the first tab shows it and lets BtnLoadCourse_Click
                                // read its TerminalAfterLogin control.
                                TabItems.FirstOrDefault().IsSelected = true;
                            }

                        }));

                    }
                }
            });
        }
        /// <summary>
        /// Closes the popup without choosing a terminal, so IsRoleSwitchDone stays false.
        /// </summary>
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion
    }
}

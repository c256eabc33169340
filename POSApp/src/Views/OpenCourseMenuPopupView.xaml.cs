/*
 * Lets the user pick a club, course, terminal location and terminal in a popup bound to itself,
 * then hands the chosen set to the login view model. The setters cascade into each other. Choosing
 * a club picks a matching course and location, and choosing a location rebuilds the terminal list
 * and may replace the terminal. Each course or terminal pick recomputes whether loading is
 * enabled. The constructor assigns its inputs in an order these setters depend on, and the load
 * button checks all four selections before it records the terminal, closes the window and passes
 * them on.
 */
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Helpers;
using POSApp.Data.DataModels.Settings;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for OpenCourseMenuPopupView.xaml
    /// </summary>
    [Export]
    public partial class OpenCourseMenuPopupView : Window, System.ComponentModel.INotifyPropertyChanged
    {
        private bool crossClickedToClose;
        private SubscriptionToken UpdateCustomerEvent;
        /// <summary>
        /// Backing field for the club being edited; the location setter and the load button read
        /// it.
        /// </summary>
        private Club selectedManagementCompanyClub;
        private List<Course> courseList;
        /// <summary>
        /// Club given to the constructor, used only to find which of the management company's clubs
        /// supplies CourseList.
        /// </summary>
        private Club CurrentClub;
        private ManagementCompany managementCompany;
        /// <summary>
        /// Course picked in this popup, as opposed to selectedCourse, the course given to the
        /// constructor and compared against.
        /// </summary>
        private Course selectedCourses;
        private bool isLoadEnabled;
        private Course selectedCourse;
        private string _ClubToLocation;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so one removed between the null check and
            // the call cannot be dereferenced as null.
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]  
        public IEventAggregator EventAggregator { get; set; }

        public Club SelectedManagementCompanyClub 
        { 
            get
            {
                return this.selectedManagementCompanyClub;
            }
             
            set
            {
                // Stored before the cascade below, because the SelectedTerminalLocations setter
                // reads the club back through this property.
                this.selectedManagementCompanyClub = value;
                if (this.SelectedManagementCompanyClub != null)
                {
                    // Keeps the course with the same ID as SelectedCourse when the new club has
                    // it, otherwise takes the club's first course, or null if it has none.
                    // SelectedCourse is dereferenced for each course, so it must be set first.
                    var course = this.SelectedManagementCompanyClub.Courses
                            .Where(c => c.ID == this.SelectedCourse.ID).FirstOrDefault();

                    this.SelectedCourses = (course == null) ? this.SelectedManagementCompanyClub.Courses.FirstOrDefault() : course;

                    this.TerminalLocations =
                    this.SelectedManagementCompanyClub.TerminalLocations.ToList();

                    // With a terminal already chosen, its own location is selected, which also
                    // rebuilds Terminals; a terminal whose location is not in this club yields
                    // null here.
                    if (selectedTerminal != null)
                    {
                        this.SelectedTerminalLocations =
                        this.TerminalLocations.Where(x =>
                            x.Id == SelectedTerminal?.TerminalLocationId).FirstOrDefault();
                    }

                    // Falls back to the club's first location whenever no location is selected at
                    // this point; a club without locations leaves it null.
                    if (selectedTerminalLocations == null)
                    {
                        this.SelectedTerminalLocations = terminalLocations.FirstOrDefault();
                    }
                    // Gives -1 when the selected location is null or not in the list; for example,
                    // locations A, B with B selected give 1.
                    this.SelectLocationIndex = terminalLocations.FindIndex(a => a.Id == this.SelectedTerminalLocations?.Id);
                }
                this.RaisePropertyChanged("SelectedManagementCompanyClub");
            }
        }
        public List<Course> CourseList
        { 
            get
            {
                return this.courseList;
            }
            set
            {
                this.courseList = value;
                this.RaisePropertyChanged("courseList");
            }
        }
        public ManagementCompany ManagementCompany 
        { 
            get
            {
                return this.managementCompany;
            }
            set
            {

                this.managementCompany = value;
                if (this.managementCompany != null)
                {
                    // Lists the courses of the company's club whose ClubId equals CurrentClub's,
                    // so CurrentClub must be assigned before this setter; with no matching club,
                    // CourseList keeps its old value.
                    var club = this.managementCompany.Clubs.Where(p => p.ClubId == this.CurrentClub.ClubId).FirstOrDefault();
                    if (club != null)
                    {
                        CourseList = club.Courses.ToList();
                    }
                }
                this.RaisePropertyChanged("ManagementCompany");
            }
        }
        public Course SelectedCourses
        { 
            get
            {
                return this.selectedCourses;
            }
            set
            {
                this.selectedCourses = value;
                // Loading is disabled only when the pick has the same ID as the course given to
                // the constructor; a null pick or no given course enables it. A later
                // SelectedTerminal change overwrites this flag, so whichever setter runs last
                // decides it.
                if (SelectedCourse != null && value != null && value.ID == SelectedCourse.ID)
                {
                    IsLoadEnabled = false;

                }
                else
                {
                    IsLoadEnabled = true;
                }
                this.RaisePropertyChanged("SelectedCourses");
            }
        }
        public bool IsLoadEnabled
        { 
            get
            {
                return this.isLoadEnabled;
            }
            set
            {
                this.isLoadEnabled = value;
                this.RaisePropertyChanged("IsLoadEnabled");
            }
        }
        public Course SelectedCourse
        { 
            get
            {
                return this.selectedCourse;
            }
            set
            {
                this.selectedCourse = value;
                this.RaisePropertyChanged("SelectedCourse");
            }
        }
        public string ClubToLocation
        { 
            get
            {
                return this._ClubToLocation;
            }
            set
            {
                this._ClubToLocation = value;
                this.RaisePropertyChanged("ClubToLocation");
            }
        }
			
		private Terminal selectedTerminal;
        public Terminal SelectedTerminal
        { 
            get
            {
                return this.selectedTerminal;
            }
            set
            {
                this.selectedTerminal = value;
                if (SelectedTerminal != null)
                {
                    // Disables loading only when the pick has the same Id as ApplicationData's
                    // current terminal; a null pick enables it.
                    if (ApplicationData.Instance.CurrentTerminal?.Id == SelectedTerminal?.Id)
                    {
                        IsLoadEnabled = false;
                    }
                    else
                    {
                        IsLoadEnabled = true;
                    }

                }
                else
                {
                    IsLoadEnabled = true;
                }
                this.RaisePropertyChanged("SelectedTerminal");
            }
        }
        private List<Terminal> terminals;
        public List<Terminal> Terminals
        { 
            get
            {
                return this.terminals;
            }
            set
            {
                this.terminals = value;
                this.RaisePropertyChanged("Terminals");
            }
        }
        private int _SelectedTerminalIndex;
        public int SelectedTerminalIndex
        { 
            get
            {
                return this._SelectedTerminalIndex;
            }
            set
            {
                this._SelectedTerminalIndex = value;
                this.RaisePropertyChanged("SelectedTerminalIndex");
            }
        }
        private List<TerminalLocation> terminalLocations;
        public List<TerminalLocation> TerminalLocations
        {
            get
            {
                return this.terminalLocations;
            }
            set
            {
                this.terminalLocations = value;
                this.RaisePropertyChanged("TerminalLocations");
            }
        }
        private int _SelectLocationIndex;
        public int SelectLocationIndex
        { 
            get
            {
                return this._SelectLocationIndex;
            }
            set
            {
                this._SelectLocationIndex = value;
                this.RaisePropertyChanged("SelectLocationIndex");
            }
        }
        private TerminalLocation selectedTerminalLocations;

        public TerminalLocation SelectedTerminalLocations
        {
            get
            {
                return this.selectedTerminalLocations;
            }
            set
            {
                this.selectedTerminalLocations = value;
                // The Id is remembered before the cascade, so the index below finds the terminal
                // when it is kept.
                var slectedteminalid = SelectedTerminal?.Id;
                // Takes every terminal of every location in the club, and dereferences
                // SelectedManagementCompanyClub, so a club must be set before any location.
                var terminals = SelectedManagementCompanyClub.TerminalLocations.SelectMany(x => x.Terminals).ToList();
                this.Terminals = terminals.Where(x => x.TerminalLocationId == value?.Id).ToList();
                // With no terminal chosen yet, or one outside the chosen location, the first
                // terminal of the chosen location is picked, or none if the location is null
                // or empty.
                if (SelectedTerminal == null || !this.Terminals.Any(x => x.Id == SelectedTerminal.Id))
                {
                    // Looks the current terminal up among all the club's terminals, so with a null
                    // location it stays only if the club holds it, and otherwise becomes null.
                    SelectedTerminal = terminals.Where(x => x.Id == SelectedTerminal?.Id).FirstOrDefault();
                    if(selectedTerminalLocations != null)
                    {
                        Terminals = terminals.Where(x => x.TerminalLocationId == selectedTerminalLocations?.Id).ToList();
                        SelectedTerminal = Terminals.FirstOrDefault();
                    }
                    // Refreshes the Id after the terminal may have changed. Example: location A
                    // holds terminals 1 and 2, location B holds 3; with 3 chosen, picking A
                    // replaces it with 1 and the index becomes 0.
                    slectedteminalid = SelectedTerminal?.Id;
                }
                // Gives -1 when no terminal of this location is selected, so the combo shows no
                // terminal.
                this.SelectedTerminalIndex = Terminals.FindIndex(z => z.Id == slectedteminalid);
                this.RaisePropertyChanged("SelectedTerminalLocations");
            }
        }
        private LoginViewModel LoginViewModel;
        /// <summary>
        /// Constructor
        /// </summary>
        public OpenCourseMenuPopupView(LoginViewModel loginViewModel,Club currentClub, Club selectedManagementCompanyClub, Course selectedCourse)
        {
            this.InitializeComponent();
            // The label reads "Location" when the environment name is "CC25" and "Club" for any
            // other.
            if(CommonFunctions.GetEnvironment() == "CC25")
            {
                ClubToLocation = "Location";
            }
            else
            {
                ClubToLocation = "Club";
            }
            DataContext = this;
            this.LoginViewModel = loginViewModel;
            // Order matters: the ManagementCompany setter needs CurrentClub, and the club setter
            // matches a course and a location against SelectedCourse and SelectedTerminal.
            this.CurrentClub = currentClub;
            this.ManagementCompany = ApplicationData.Instance.ManagementCompany;
            this.SelectedCourse = selectedCourse;
            this.SelectedTerminal = ApplicationData.Instance.CurrentTerminal;
            this.SelectedManagementCompanyClub = selectedManagementCompanyClub;
        }
        

        private void BtnLoadCourse_Click(object sender, RoutedEventArgs e)
        {
            // Only the first missing selection is reported, and nothing changes until all four are
            // present.
            if (SelectedCourses == null)
            {
                MessageBox.Show("Course Should not be null");
                return;
            }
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
            ApplicationData.Instance.CurrentTerminal = SelectedTerminal;
            this.Close();
            // The club goes through its backing field, together with the course picked here rather
            // than the one given to the constructor.
            this.LoginViewModel.changeComanay(selectedManagementCompanyClub, SelectedCourses, SelectedTerminalLocations, SelectedTerminal);
        }

        private void CloseOpenCourseMenuPopup_Click(object sender, RoutedEventArgs e)
        {
            // Closes without recording the terminal or passing any selection on.
            this.Close();
        }
    }
}

/*
 * Loads the management companies for a course-menu popup and, when the global view setting is No,
 * selects the first company and publishes it to the shared ApplicationData instance. The same load
 * runs in the constructor and again when the view's loaded command fires, so the list is refetched
 * each time the view loads. Selecting a company tries to fill CourseList from the club whose
 * ClubId matches CurrentClub; when no club matches, CourseList keeps its previous value.
 */
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
namespace POSApp.ViewModels
{


    public class OpenCourseMenuPopupViewModel : ViewModelBase
    {

        #region Properties

        public ICommand ViewLoadedCommand { get; set; }

        ManagementCompany managementCompany;
        public ManagementCompany ManagementCompany
        {
            get { return managementCompany; }
            set
            {
                managementCompany = value;
                // A null company skips the course lookup but still raises the change notification.
                if (managementCompany != null)
                {
                    // CurrentClub is never assigned here; while it is unset no club matches.
                    Club club = managementCompany.Clubs.Where(p => CurrentClub != null && p.ClubId == CurrentClub.ClubId).FirstOrDefault();
                    if (club != null)
                    {
                        // CourseList is replaced by a new list copied from the club's courses.
                        this.CourseList = club.Courses.ToList();
                    }
                };
                RaisePropertyChanged("ManagementCompany");
            }
        }

        private Club CurrentClub
        {
            get;
            set;
        }
        List<Course> courseList;
        public List<Course> CourseList
        {
            get { return courseList; }
            set
            {
                courseList = value;
                RaisePropertyChanged("CourseList");
            }
        }

        List<ManagementCompany> managementCompanyList;
        public List<ManagementCompany> ManagementCompanyList
        {
            get { return managementCompanyList; }
            set
            {
                managementCompanyList = value;
                RaisePropertyChanged("ManagementCompanyList");
            }
        }

        #endregion Properties

        [ImportingConstructor]
        public OpenCourseMenuPopupViewModel()
        {
            InitCommand();

            List<ManagementCompany> list = DataAccess.GetManagementCompany();
            // Both enum values are cast to byte before comparing; if the setting is not No, or the
            // fetch returns null or an empty list, nothing is assigned and the lists stay as they
            // were.
            if ((byte)ApplicationData.Instance.ShowGlobalView == (byte)Models.ShowGlobalView.No && list != null && list.Count > 0)
            {
                ManagementCompanyList = list;
                ManagementCompany = ManagementCompanyList.FirstOrDefault();
                ApplicationData.Instance.ManagementCompany = ManagementCompany;
            }
        }

        #region Methods
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
        }

        /// <summary>
        /// Repeats the constructor's load so each time the view loads the company list and
        /// selection are refreshed.
        /// </summary>
        void ViewLoaded()
        {
            List<ManagementCompany> list = DataAccess.GetManagementCompany();
            if ((byte)ApplicationData.Instance.ShowGlobalView == (byte)Models.ShowGlobalView.No && list != null && list.Count > 0)
            {
                ManagementCompanyList = list;
                ManagementCompany = ManagementCompanyList.FirstOrDefault();
                ApplicationData.Instance.ManagementCompany = ManagementCompany;
            }
        }


        #endregion Methods
    }
}

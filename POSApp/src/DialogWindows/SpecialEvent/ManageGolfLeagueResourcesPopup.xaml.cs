/*
 * A popup for managing the resources of one golf league schedule. The constructor builds a
 * ManageGolfLeagueResourcesPopupViewModel from the schedule, the tee sheet course resource
 * response and the event aggregator, and that view model becomes the data context.
 */
using System.Windows;
using System.Windows.Controls;
using POSApp.Data.DataModels.EventManager;
using Microsoft.Practices.Prism.Events;
using POSApp.ViewModels.EventManager;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Interaction logic for Manage Golf League Resources 
    /// </summary>
    public partial class ManageGolfLeagueResourcesPopup : Window
    {
        GolfLeagueScheduleData eventScheduleObj;
        public ManageGolfLeagueResourcesPopup(GolfLeagueScheduleData golfLeagueScheduleData, TeeSheetCourseResourceResponce teeSheetCourseResourceResponce, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            eventScheduleObj = golfLeagueScheduleData;
            // The ViewModel property stores the view model only in DataContext. Reading the
            // property casts DataContext back to this type.
            this.ViewModel = new ManageGolfLeagueResourcesPopupViewModel(golfLeagueScheduleData, teeSheetCourseResourceResponce, eventAggregator);
        }

        public ManageGolfLeagueResourcesPopupViewModel ViewModel
        {
            get
            {
                return this.DataContext as ManageGolfLeagueResourcesPopupViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

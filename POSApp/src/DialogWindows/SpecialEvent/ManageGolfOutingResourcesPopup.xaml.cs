/*
 * Shows a resource management popup for a golf outing. Its view model is built from the league
 * schedule data, a tee sheet course resource response and an event aggregator. The window keeps
 * only the schedule and closes on its button.
 */
using POSApp.Data.DataModels.EventManager;
using POSApp.ViewModels.EventManager;
using Microsoft.Practices.Prism.Events;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Interaction logic for ManageGolfOutingResourcesPopup.xaml
    /// </summary>
    public partial class ManageGolfOutingResourcesPopup : Window
    {
        GolfLeagueScheduleData eventScheduleObj;

        public ManageGolfOutingResourcesPopup(GolfLeagueScheduleData golfLeagueScheduleData, TeeSheetCourseResourceResponce teeSheetCourseResourceResponce, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            // DataContext is set after InitializeComponent, and the XAML bindings pick up the view
            // model when it is assigned.
            ViewModel = new ManageGolfOutingResourcesPopupViewModel(golfLeagueScheduleData, teeSheetCourseResourceResponce, eventAggregator);
            this.eventScheduleObj = golfLeagueScheduleData;
            
        }

        /// <summary>
        /// The cast returns null if DataContext holds any other type.
        /// </summary>
        public ManageGolfOutingResourcesPopupViewModel ViewModel
        {
            get { return DataContext as ManageGolfOutingResourcesPopupViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

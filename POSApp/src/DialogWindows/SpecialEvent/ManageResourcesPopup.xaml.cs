/*
 * Shows a resource management popup whose view model is built from golf league schedule data and
 * an event aggregator. The window keeps only the schedule and closes when its button is clicked.
 */
using POSApp.Data.DataModels.EventManager;
using POSApp.ViewModels.EventManager;
using Microsoft.Practices.Prism.Events;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Interaction logic for ManageResourcesPopup.xaml
    /// </summary>
    public partial class ManageResourcesPopup : Window
    {
        GolfLeagueScheduleData eventScheduleObj;

        public ManageResourcesPopup(GolfLeagueScheduleData golfLeagueScheduleData, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            // Assigning ViewModel sets DataContext, so the bindings created by InitializeComponent
            // resolve against this view model.
            ViewModel = new ManageResourcesPopupViewModel(golfLeagueScheduleData, eventAggregator);
            this.eventScheduleObj = golfLeagueScheduleData;
            
        }

        public ManageResourcesPopupViewModel ViewModel
        {
            get { return DataContext as ManageResourcesPopupViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

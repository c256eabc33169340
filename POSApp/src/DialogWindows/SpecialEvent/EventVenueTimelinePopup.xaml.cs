/*
 * A popup showing a banquet event's venue timeline. Its view model is built from the window
 * itself, the event aggregator, the event and one timeline entry, and becomes the data context.
 * The aggregator and the event are also kept in fields, and the close button closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels;
using POSApp.ViewModels.EventManager;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Interaction for EventVenueTimelinePopup.xaml 
    /// </summary>
    public partial class EventVenueTimelinePopup : Window
    {
        IEventAggregator eventAggregator;
        BanquetEvent eventData;
        public EventVenueTimelinePopup(IEventAggregator eventAggregator, BanquetEvent eventData,
            EventTimeLineDetails timelineObj)
        {
            InitializeComponent();
            // Passing this gives the view model a reference to the window. It is created before
            // the fields below are set.
            viewModel = new EventVenueTimelinePopupViewModel(this, eventAggregator, eventData, timelineObj);
            this.eventAggregator = eventAggregator;
            this.eventData = eventData;
        }
        public EventVenueTimelinePopupViewModel viewModel
        {
            get
            {
                return this.DataContext as EventVenueTimelinePopupViewModel;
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

/*
 * A popup showing instructions for one banquet event timeline entry. Its view model gets the
 * window itself, the event aggregator, the event and the timeline entry. On load the window
 * resizes itself to 80% of the primary screen and centres itself there.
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
    /// Interaction for TimeLineInstructionsPopup.xaml 
    /// </summary>
    public partial class TimeLineInstructionsPopup : Window
    {
        IEventAggregator eventAggregator;
        BanquetEvent eventData;
        public TimeLineInstructionsPopup(IEventAggregator eventAggregator, BanquetEvent eventData,
            EventTimeLineDetails timelineObj)
        {
            InitializeComponent();
            viewModel = new TimeLineInstructionsPopupViewModel(this, eventAggregator, eventData, timelineObj);
            this.eventAggregator = eventAggregator;
            this.eventData = eventData;
        }
        public TimeLineInstructionsPopupViewModel viewModel
        {
            get
            {
                return this.DataContext as TimeLineInstructionsPopupViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // SystemParameters reports the primary screen in WPF units, so no DPI conversion is
            // done here. Example: for 1920×1080 the window becomes 1536×864, with Left 192 and Top
            // 108.
            double w = SystemParameters.PrimaryScreenWidth;
            double h = SystemParameters.PrimaryScreenHeight;
            this.Width = w * 0.8;
            this.Height = h * 0.8;
            this.Left = (w - this.Width) / 2;
            this.Top = (h - this.Height) / 2;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

/*
 * Backs a clock tab window that shows a live server clock and two paged grids driven by
 * ClockTabViewModel. A one-second DispatcherTimer redraws the clock from the server time the view
 * model fetched plus the local time elapsed since then, so the clock advances without new server
 * calls. Each grid's ScrollChanged handler finds the grid's inner ScrollViewer and asks the view
 * model for the next page once the user reaches the bottom. The window keeps its own page counters
 * alongside. Closing stops and unhooks the timer.
 */
using POSApp.ViewModels;
using Microsoft.Practices.Prism.Events;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using POSApp.Data;
using POSApp.Data.DataModels.Settings;

namespace POSApp.DialogWindows
{
    [Export]
    public partial class ClockTabPopup : Window
    {
        /// <summary>
        /// Local page counters. The constructor seeds them from the view model and the scroll
        /// handlers move them: currentpage follows dgChangeLogs1 and currentpage1 follows
        /// dgChangeLogs.
        /// </summary>
        private int currentpage = 0;
        private int totalpages = 1;
        private int currentpage1 = 0;
        private int totalpages1 = 1;
        /// <summary>
        /// This field initializer runs before the constructor body, so ApplicationData.Instance
        /// must already have a selected course with its club when the window is created.
        /// </summary>
        string timeZoneId = ApplicationData.Instance.SelectedCourse.Club.TimeZoneId;
        private bool crossClickedToClose;
        private DispatcherTimer dispatcherTimer;
        [Import]
        public ViewModels.ClockTabViewModel viewModel1
        {
            get { return this.DataContext as ClockTabViewModel; }
            set { this.DataContext = value; }
        }

        public ClockTabPopup(IEventAggregator EventAggregator, CourseUser AdminUser)
        {
            this.EventAggregator = EventAggregator;
            this.crossClickedToClose = true;
            InitializeComponent();
            viewModel1 = new ClockTabViewModel(this, AdminUser);
            dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(timer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            dispatcherTimer.Start();
            currentpage = viewModel1.CurrentPage1;
            totalpages = viewModel1.TotalPages1;

            this.currentpage1 = viewModel1.CurrentPage;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (viewModel1.ServerClockTimer != DateTime.MinValue)
            {
                var localTime = DateTime.Now;
                // Elapsed local time since the server time was captured. Example: server time
                // 14:00:00 captured at local 09:00:00, then a tick at local 09:02:30, gives 2:30
                // and a server time of 14:02:30 before zone conversion.
                var localDiff = localTime.Subtract(viewModel1.LocaltimeAPI);
                if (!string.IsNullOrEmpty(timeZoneId))
                {
                     // The server value is treated as UTC. An id that this machine does not know
                     // falls back to this machine's zone.
                     TimeZoneInfo zone;
                     try { zone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId); }
                     catch (TimeZoneNotFoundException) { zone = TimeZoneInfo.Local; }
                     var time = TimeZoneInfo.ConvertTimeFromUtc(viewModel1.ServerClockTimer + localDiff, zone);
                    var culture = System.Globalization.CultureInfo.InvariantCulture;
                    // "hh:mm:ss tt" gives a 12-hour time with AM or PM, and the invariant culture
                    // keeps those markers fixed whatever the machine's culture is.
                    lblTime.Content = time.ToString("hh:mm:ss tt", culture);
                }
                else
                {
                    var time = viewModel1.ServerClockTimer + localDiff;
                    // With no club time zone, the estimated server time is converted with this
                    // machine's own zone instead.
                    var time1 = TimeZone.CurrentTimeZone.ToLocalTime(Convert.ToDateTime(time));
                    var culture = System.Globalization.CultureInfo.InvariantCulture;
                    lblTime.Content = time1.ToString("hh:mm:ss tt", culture);
                }    
            }

        }
        public IEventAggregator EventAggregator { get; }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
            if (dispatcherTimer != null)
            {
                // Removing a newly made delegate still unhooks the handler, because delegate
                // removal matches on target and method.
                dispatcherTimer.Tick -= new EventHandler(timer_Tick);
                dispatcherTimer.Stop();
            }
        }
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

            var scr = ClockTabPopup.GetVisualChild<ScrollViewer>(dgChangeLogs1);
           
            var currentVerticalOffset = scr.VerticalOffset;
            var maximumVerticalOffset = scr.ExtentHeight - scr.ViewportHeight;

            // A negative maximum means the rows fit without scrolling, so the next page also loads
            // when the grid is not yet full.
            if (maximumVerticalOffset < 0 || currentVerticalOffset == maximumVerticalOffset)
            {
                if (viewModel1.CurrentPage1 < viewModel1.TotalPages1)
                {
                    viewModel1.GetNextPageTimeCard();
                    this.currentpage = this.currentpage + 1;
                }
               
            }

            else if (currentVerticalOffset == 0)
            {
                if (viewModel1.CurrentPage > 1)
                {
                    this.currentpage = this.currentpage-1;
                   
                }
            }
        }
        private void TimeHourseGrid_ScrollChanged1(object sender, ScrollChangedEventArgs e)
        {
            var scr = ClockTabPopup.GetVisualChild<ScrollViewer>(dgChangeLogs);
            // The view model sets ShouldScrollToTop to ask for a reset. The flag is cleared before
            // ScrollToTop raises ScrollChanged again, so that later event takes the normal paging
            // path.
            if (viewModel1.ShouldScrollToTop)
            {
              
                viewModel1.ShouldScrollToTop = false; 
                scr.ScrollToTop(); 
                return; 
            }     
            var currentVerticalOffset = scr.VerticalOffset;
            var maximumVerticalOffset = scr.ExtentHeight - scr.ViewportHeight;
            if (maximumVerticalOffset < 0 || currentVerticalOffset == maximumVerticalOffset)
            {
                if (viewModel1.CurrentPage < viewModel1.TotalPages)
                {
                    viewModel1.NextPageCommandHandler();
                    this.currentpage1 = this.currentpage1 + 1;
                }
                
            }

            else if (currentVerticalOffset == 0)
            {
                if (viewModel1.CurrentPage > 1)
                {
                    this.currentpage1 = this.currentpage1 - 1;
                   
                }
            }
        }
        /// <summary>
        /// Depth-first search of the visual tree. It checks each child and then that child's
        /// subtree before moving to the next sibling, and returns the first match of type T, or
        /// null if there is none.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = default(T);

            var numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }
    }

}

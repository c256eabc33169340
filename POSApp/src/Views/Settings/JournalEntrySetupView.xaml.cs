/*
 * Code-behind that pages journal entries in as the user scrolls. On a scroll change, it finds the
 * grid's ScrollViewer through a depth-first visual tree search. If the view is at the bottom, or
 * the content is shorter than the viewport, and more pages remain, it advances CurrentPage and
 * asks the view model to load the next entries. Any exception is logged, not rethrown.
 */
using log4net;
using POSApp.ViewModels.Settings;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class JournalEntrySetupView : UserControl
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(JournalEntrySetupView));
        [Import]
        public JournalEntrySetupViewModel viewModel
        {
            get { return (this.DataContext as JournalEntrySetupViewModel); }
            set
            {
                this.DataContext = value;
            }
        }

        public JournalEntrySetupView()
        {
            InitializeComponent();
        }
        private void DataGrid_ScrollChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(dgJournalEntryList);
                // Zero extent means nothing has been laid out yet, so there is no position to
                // test.
                if (scrollViewer.ExtentHeight == 0) return;

                double offset = scrollViewer.VerticalOffset;
                double maxScrollOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;
                if (scrollViewer.ExtentHeight == 0) return;

                // A negative maximum means everything fits without scrolling; otherwise the offset
                // must equal the end exactly.
                if (maxScrollOffset < 0 || offset == maxScrollOffset)
                {
                    if (this.viewModel.CurrentPage < this.viewModel.TotalPages)
                    {
                        // CurrentPage is incremented before LoadNextJournalEntries is called.
                        this.viewModel.CurrentPage = this.viewModel.CurrentPage + 1;
                        this.viewModel.LoadNextJournalEntries();
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error in DataGrid Scroll Changed " + ex.Message, ex);
            }
        }
        /// <summary>
        /// Recursive depth-first search that returns the first descendant of type T, or null if
        /// there is none.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            var child = default(T);
            var nChildren = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < nChildren; i++)
            {
                var v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                    child = GetVisualChild<T>(v);
                if (child != null)
                    break;
            }
            return child;
        }
    }
}

/*
 * Code-behind for a banner popup window. The constructor runs InitializeComponent, then builds an
 * AddBannerPopupViewModel from the window itself, the banner object and the event aggregator, and
 * makes it the DataContext so the XAML bindings resolve against it. The viewModel property reads
 * and writes that same DataContext. The close button shuts the window.
 */
using POSApp.ViewModels.Settings;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using SpiceLogic.WpfHtmlEditor.EditorEventArgs;
using System;
using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddBannerPopUp.xaml
    /// </summary>
    public partial class AddBannerPopUp : Window
    {
        private EventHandler eventHandler { get; set; }
        public AddBannerPopUp(IFrameBanners iframebannerobj, IEventAggregator eventAggregator)
        {

            this.InitializeComponent();
            // Passing this gives the view model a reference to its window; the XAML is already
            // loaded when the DataContext is assigned.
            this.DataContext = new AddBannerPopupViewModel(this, iframebannerobj, eventAggregator);
        }
       
        /// <summary>
        /// The getter uses as, so it returns null whenever the DataContext holds another type; the
        /// setter swaps the DataContext, which re-targets every binding in the window.
        /// </summary>
        public AddBannerPopupViewModel viewModel
        {
            get { return DataContext as AddBannerPopupViewModel; }
            set
            {
                DataContext = value;
            }
        }

        private void Editor_HtmlChanged(object sender, EventArgs e)
        {

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Editor_StatusChanged(object sender, StatusChangedEventArgs e)
        {

        }

        private void Editor_FTPUpload_Completed(object sender, RoutedEventArgs e)
        {

        }

        private void Editor_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}

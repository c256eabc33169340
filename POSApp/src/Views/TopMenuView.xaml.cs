/*
 * Code-behind for the top menu. When the control loads, it runs the imported view model's load
 * command. It also flashes or stops a button animation each time the background task manager
 * reports whether new orders exist. That report is handled through the UI dispatcher, so the
 * storyboard is started or stopped on the UI thread.
 */
using POSApp.Common;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using POSApp.ViewModels;
using Telerik.Windows.Controls;

namespace POSApp.Views
{
    [Export]
    public partial class TopMenuView : UserControl, IPartImportsSatisfiedNotification
    {
        public TopMenuView()
        {
            InitializeComponent();
            // Runs on every Loaded event, so reloading the control runs the load command again.
            Loaded += (sender, e) => viewModel?.ViewLoadedCommand.Execute(null);
            BackgroundTaskManager.Instance.NewOrderStatusEvent += OnDemandEventRaised; 
        }
        private void OnDemandEventRaised(object response, EventArgs args)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The flag arrives in the sender argument. true starts the FlashButton storyboard
                // and false stops it, and a value that is not a bool makes the cast throw.
                var hasNewVal = (bool)response;
                System.Windows.Media.Animation.Storyboard flashStoryboard = this.FindResource("FlashButton") as System.Windows.Media.Animation.Storyboard;
                if (hasNewVal)
                    flashStoryboard.Begin();
                else
                    flashStoryboard.Stop();
            }));
        }
        /// <summary>
        /// When imports available.
        /// </summary>
        [Import]
        public TopMenuViewModel viewModel
        {
            get { return DataContext as TopMenuViewModel; }
            set { this.DataContext = value; }
        }

        public void OnImportsSatisfied()
        {
        }
    }
}

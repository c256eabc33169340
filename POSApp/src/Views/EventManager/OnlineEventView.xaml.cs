/*
 * Online event list view on DataUserControl. It registers its grid and view model with the base
 * class and opens hyperlinks clicked in the view through a separate process.
 */
using POSApp.ViewModels.EventManager;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace POSApp.Views.EventManager
{
    /// <summary>
    /// Interaction logic for OnlineEventView.xaml
    /// </summary>
    [Export]
    public partial class OnlineEventView : Controls.DataUserControl
    {
        
        public OnlineEventView()
        {
            InitializeComponent();
            radgridviewBase = radgridview;
        }

        [Import]
        public OnlineEventViewModel viewModel { get { return this.DataContext as OnlineEventViewModel; } set { viewModelbase = value; this.DataContext = value; } }
        
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // A process is started for the link's absolute URI. Marking the event handled keeps
            // the default navigation from also running.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}

/*
 * Shows a grid of archived online events that is bound to an imported view model. Hyperlinks in
 * the view open their target through the operating system's default handler.
 */
using POSApp.Controls;
using POSApp.ViewModels;
using POSApp.ViewModels.EventManager;
using Rh.DateRange.Picker;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace POSApp.Views.EventManager
{
    /// <summary>
    /// Interaction logic for ArchivedOnlineEventView.xaml
    /// </summary>
    [Export]
    public partial class ArchivedOnlineEventView : DataUserControl
    {
        public ArchivedOnlineEventView()
        {
            this.InitializeComponent();
            // This must follow InitializeComponent, because radgridview is created while the XAML
            // loads.
            radgridviewBase = radgridview;
        }

        [Import]
        public ArchivedOnlineEventViewModel viewModel
        {
            get
            {
                return DataContext as ArchivedOnlineEventViewModel;
            }
            set
            {
                // The same instance is stored in two places, so the getter reads it back from
                // DataContext.
                this.viewModelbase = value;
                DataContext = value;
            }
        }
        private void radgridview_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {

        }

        private void radgridview_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            using (Process p = new Process())
            {
                // AbsoluteUri passes the full address, including the scheme, as the thing to
                // launch.
                p.StartInfo = new ProcessStartInfo(e.Uri.AbsoluteUri);
                // Shell execution is what lets a URL open in the associated application; without
                // it the URL would be run as an executable path.
                p.StartInfo.UseShellExecute = true;
                // Disposing the Process afterward only releases this handle and leaves the
                // launched application running.
                p.Start();
            }
            // Marking the event handled stops it from routing on to other navigation handlers.
            e.Handled = true;
        }
    }
}

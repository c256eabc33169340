/*
 * A user control for transferring tabs between employees that hosts its view model and shows
 * itself in a borderless, non-resizable modal window built on demand. Both constructors hand the
 * grid to the base control once InitializeComponent has created it. Closing goes through whatever
 * window currently hosts the control.
 */
using MahApps.Metro.Controls;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Controls;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace POSApp.DialogWindows
{
    [Export]
    public partial class TransferTabsPopupView : POSApp.Controls.DataUserControl
    {

        public TransferTabsPopupView()
        {
            this.InitializeComponent();
            // The radgridview field is set only by InitializeComponent, so that call must come
            // first or the base control would get null.
            radgridviewBase = this.radgridview;
        }

        [Import]
        public TransferTabsPopupViewModel viewModel
        {
            get { return this.DataContext as TransferTabsPopupViewModel; }
            // The setter stores the view model both in the base control's viewModelbase and in
            // DataContext, while the getter reads DataContext only.
            set { this.viewModelbase = value; this.DataContext = value; }
        }

        public TransferTabsPopupView(CourseUser selectedEmployee)
        {
            this.InitializeComponent();
            radgridviewBase = this.radgridview;
            this.viewModel = new TransferTabsPopupViewModel(this, selectedEmployee);
        }
        /// <summary>
        /// The window is sized to its content and centered, and the call blocks until the window
        /// closes.
        /// </summary>
        internal void ShowDialog()
        {
            Window popUp = new Window();
            popUp.Content = this;
            popUp.SizeToContent = SizeToContent.WidthAndHeight;
            popUp.ResizeMode = ResizeMode.NoResize;
            popUp.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            popUp.WindowStyle = WindowStyle.None;
            popUp.ShowDialog();


        }
        public void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
        public void CloseWindow()
        {
            // GetWindow finds the hosting window, so CloseWindow works only while the control is
            // shown in one, for example through ShowDialog.
            Window window = Window.GetWindow(this);
            window.Close();
        }
    }
}

/*
 * Popup control that shows service-charge order data for an admin user and a date range, hosted in
 * a borderless modal window that it builds itself. The four-argument constructor creates the view
 * model directly, and the parameterless one relies on MEF importing the viewModel property. Both
 * paths assign the view model to the base class's viewModelbase and to DataContext. Both
 * constructors also hand the grid to the base class through radgridviewBase.
 */
using log4net;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.MefExtensions;
using POSApp.Controls;
using POSApp.Events;
using POSApp.ViewModels;
using System.Windows;
using Telerik.Windows.Controls.GridView;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ServiceChargeOrderPopup.xaml
    /// </summary>
    [System.ComponentModel.Composition.Export]
    public partial class ServiceChargeOrderPopup : DataUserControl
    {
        
        [System.ComponentModel.Composition.Import]
        public ServiceChargeOrderViewModel viewModel
        {
            set
            {
                viewModelbase = value;
                this.DataContext = value;
            }
            get { return DataContext as ServiceChargeOrderViewModel; }
        }

        public ServiceChargeOrderPopup()
        {
            InitializeComponent();
            radgridviewBase = radgridview;
            
        }

        public ServiceChargeOrderPopup(long AdminUserId, string StartDate, string EndDate, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            radgridviewBase = radgridview;
            viewModel = new ServiceChargeOrderViewModel(AdminUserId, StartDate, EndDate, eventAggregator);
        }

        /// <summary>
        /// Wraps this control in a new window sized to its content and blocks until that window is
        /// closed.
        /// </summary>
        internal void ShowDialog()
        {
            Window wnd = new Window();
            wnd.Content = this;
            wnd.SizeToContent = SizeToContent.WidthAndHeight;
            wnd.ResizeMode = ResizeMode.NoResize;
            wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            wnd.WindowStyle = WindowStyle.None;
            wnd.ShowDialog();
        }       
        public void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        public void CloseWindow()
        {
            // Finds the hosting window, such as the one created in ShowDialog, so closing it ends
            // that modal call.
            Window win = Window.GetWindow(this);
            win.Close();
        }
    }
}

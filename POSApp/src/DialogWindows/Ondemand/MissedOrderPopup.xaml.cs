/*
 * A MEF-exported user control that shows a date-ranged view model's data in a grid and can host
 * itself in a borderless, fixed-size modal window centred on screen. Both constructors hand the
 * named grid to the base class through radgridviewBase. The viewModel property keeps the base
 * class's viewModelbase and the DataContext on the same instance. CloseWindow closes whichever
 * window hosts the control, which ends ShowDialog.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Events;
using System.Windows.Threading;
using POSApp.Models;
using POSApp.ViewModels;
using POSApp.Common;
using POSApp.Controls;
using POSApp.ViewModels.Ondemand;
using System.Windows.Controls.Primitives;

namespace POSApp.DialogWindows.Ondemand
{
    /// <summary>
    /// Interaction logic for MissedOrderPopup.xaml
    /// </summary>
    [System.ComponentModel.Composition.Export]
    public partial class MissedOrderPopup : POSApp.Controls.DataUserControl
    {
        /// <summary>
        /// MEF can inject the view model through this import, and the setter routes it to both
        /// places.
        /// </summary>
        [System.ComponentModel.Composition.Import]
        public MissedOrderPopupViewModel viewModel
        {
            get { return this.DataContext as MissedOrderPopupViewModel; }
            set { viewModelbase = value;this.DataContext = value; }
        }

        public MissedOrderPopup()
        {
            InitializeComponent();
            // The radgridview field is filled by InitializeComponent, so this assignment has to
            // come after that call.
            this.radgridviewBase = radgridview;
        }

        public MissedOrderPopup(string StartDate,string EndDate, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            this.radgridviewBase = radgridview;
            // This goes through the property rather than DataContext so that the base class also
            // receives the view model.
            viewModel = new MissedOrderPopupViewModel(StartDate, EndDate, eventAggregator);
        }

        internal void ShowDialog()
        {
            Window window = new Window
            {
                Content = this,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                WindowStyle = WindowStyle.None
            };

            // This blocks until the window closes.
            window.ShowDialog();
        }

        public void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        public void CloseWindow()
        {
            // GetWindow finds the window that hosts this control, such as the one created in
            // ShowDialog.
            Window parentWindow = Window.GetWindow(this);
            parentWindow.Close();
        }
    }
}

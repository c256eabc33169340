/*
 * Shows the orders behind one employee's tips in a grid, hosted in a borderless modal window.
 * Either MEF supplies the view model through the imported property, or the second constructor
 * builds one from the admin user ID and date range; both give radgridview to the base class.
 * ShowDialog wraps the control in a new window, and CloseBtn_Click closes whatever window hosts
 * it.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Controls;
using POSApp.ViewModels;
using System.Windows;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for TipOrderPopup.xaml: the orders behind one employee's tips.
    /// </summary>
    [System.ComponentModel.Composition.Export]
    public partial class TipOrderPopup : DataUserControl
    {
        [System.ComponentModel.Composition.Import]
        public TipOrderVIewModel viewModel
        {
            set
            {
                // The value goes to both the base class and DataContext, and the getter reads it
                // back from DataContext, so it returns null once DataContext holds another type.
                viewModelbase = value;
                this.DataContext = value;
            }
            get { return DataContext as TipOrderVIewModel; }
        }

        public TipOrderPopup()
        {
            InitializeComponent();
            radgridviewBase = radgridview;
        }

        public TipOrderPopup(long AdminUserId, string StartDate, string EndDate, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            radgridviewBase = radgridview;
            viewModel = new TipOrderVIewModel(AdminUserId, StartDate, EndDate, eventAggregator);
        }

        internal void ShowDialog()
        {
            Window wnd = new Window();
            wnd.Content = this;
            wnd.SizeToContent = SizeToContent.WidthAndHeight;
            wnd.ResizeMode = ResizeMode.NoResize;
            wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Without a window frame there is no title-bar close, so CloseBtn_Click is the way
            // out.
            wnd.WindowStyle = WindowStyle.None;
            wnd.ShowDialog();
        }

        public void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }
    }
}

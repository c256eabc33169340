/*
 * Hosts a grid and its view model as a popup that opens as a borderless, fixed-size modal window
 * sized to its content and centered on screen, and closes whichever window contains it. The view
 * model comes either through MEF import or from the event-aggregator constructor, and both paths
 * pass the grid and view model to the DataUserControl base.
 */
using POSApp.Controls;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ReopenOrdersPopupView2.xaml
    /// </summary>
    [Export]
    public partial class ReopenOrdersPopupView2 : DataUserControl
    {
        public ReopenOrdersPopupView2()
        {
            InitializeComponent();
            // The named grid exists only after InitializeComponent, so it is handed to the base
            // afterwards.
            this.radgridviewBase = this.radgridview;
        }

        [Import]
        public ViewModels.ReopenOrdersPopupViewModel2 viewModel
        {
            get
            {
                // Yields null when DataContext holds any other type.
                return this.DataContext as ReopenOrdersPopupViewModel2;
            }
            set
            {
                // Setting both keeps the base class and XAML bindings on one instance.
                this.viewModelbase = value;
                this.DataContext = value;
            }
        }

        public ReopenOrdersPopupView2(Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator)
        {
            InitializeComponent();
            this.radgridviewBase = this.radgridview;
            this.viewModel = new ReopenOrdersPopupViewModel2(this, eventAggregator);
        }

        internal void ShowDialog()
        {
            Window win = new Window()
            {
                Content = this,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                WindowStyle = WindowStyle.None
            };

            // Blocks until the window closes.
            win.ShowDialog();

        }

        public void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        public void CloseWindow()
        {
            // Closes the hosting window, such as the one built in ShowDialog.
            Window.GetWindow(this).Close();
        }
    }
}

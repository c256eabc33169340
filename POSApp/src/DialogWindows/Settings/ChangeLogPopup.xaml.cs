using POSApp.ViewModels.Settings;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for ChangeLogPopup.xaml
    /// View for displaying change logs.
    /// </summary>
    public partial class ChangeLogPopup : Window
    {
        #region Member Declaration

        private object obj;

        #endregion

        #region Constructors
        /// <summary>
        /// A window built this way has no DataContext.
        /// </summary>
        public ChangeLogPopup()
        {
            InitializeComponent();

        }

        /// <summary>
        /// The object is kept in a field and passed on to the view model, which supplies the change
        /// log to show.
        /// </summary>
        public ChangeLogPopup(object obj)
        {
            InitializeComponent();
            this.obj = obj;
            this.DataContext = new ChangeLogPopupViewModel(obj);
        }

        #endregion

        #region Events

        /// <summary>
        /// Click event for close button Close window.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion
    }
}

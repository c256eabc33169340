/*
 * Popup that shows booking change details. The object passed in is stored and given to a
 * ChangeLogTeeBookingChangeDetailsViewModel, which becomes the DataContext.
 */
using POSApp.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ChangeLogTeeBookingChangeDetailsPopUp.xaml
    /// </summary>
    public partial class ChangeLogTeeBookingChangeDetailsPopUp : Window
    {
        private object obj;
        /// <summary>
        /// This constructor sets no DataContext, so the bindings stay empty until one is assigned.
        /// </summary>
        public ChangeLogTeeBookingChangeDetailsPopUp()
        {
            InitializeComponent();
        }

        public ChangeLogTeeBookingChangeDetailsPopUp(object obj)
        {
            InitializeComponent();
            this.obj = obj;
            DataContext = new ChangeLogTeeBookingChangeDetailsViewModel(obj);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

/*
 * Code-behind for a customer notes dialog. The constructor passes the window, a CustomerNotesList
 * entry, an edit flag and the event aggregator to the view model, which becomes the DataContext.
 * The window closes from its close button, through ClosePopup, or from the action button, which
 * first calls the view model's OnAddCA.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using POSApp.ViewModels.Settings;
using POSApp.Data.DataModels.CRM;
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Spreedly;

namespace POSApp.DialogWindows.Customers
{
    /// <summary>
    /// Interaction logic for CustomerNotesPopup.xaml
    /// </summary>
    [Export]
    public partial class CustomerNotesPopup : Window
    {
        [Import]
        public CustomerNotesPopupViewModel viewModel
        {
            get
            {
                return this.DataContext as CustomerNotesPopupViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
       
        public CustomerNotesPopup(CustomerNotesList obj, bool isEdit, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new CustomerNotesPopupViewModel(this, obj, isEdit, eventAggregator);
            DataContext = viewModel;
        }

        /// <summary>
        /// Closes without calling the view model, so nothing entered in the dialog is passed on.
        /// </summary>
        private void CloseEditCashPayoutPopup_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        public void ClosePopup()
        {
            this.Close();
        }
        /// <summary>
        /// OnAddCA runs first, while the window is still open; Close follows once it returns.
        /// </summary>
        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.OnAddCA();
            this.Close();
        }
        
    }
}

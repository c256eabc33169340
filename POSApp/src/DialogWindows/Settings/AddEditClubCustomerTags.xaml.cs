/*
 * Code-behind for a MEF-exported window that adds or edits a customer tag. The constructor hands
 * the window itself, the tag object and the caller's event handler to an
 * AddEditClubCustomerTagsPopupViewModel, which becomes the data context. The viewModel property
 * reads and writes that same DataContext, and the close button simply closes the window.
 */
using POSApp.Models;
using POSApp.ViewModels.Settings;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddEditClubCustomerTags.xaml
    /// </summary>
    [Export]
    public partial class AddEditClubCustomerTags : Window
    {
        public AddEditClubCustomerTagsPopupViewModel viewModel
        {
            get
            {
                return this.DataContext as AddEditClubCustomerTagsPopupViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        private EventHandler eventHandler { get; set; }
        public AddEditClubCustomerTags(CustomerTags tagsObj, EventHandler eventHandler)
        {
            InitializeComponent();
            // The view model receives a reference to this window along with the caller's handler.
            this.DataContext = new AddEditClubCustomerTagsPopupViewModel(this, tagsObj, eventHandler);
            this.eventHandler = eventHandler;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

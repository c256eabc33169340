/*
 * Shows the association popup for one entity, identified by an id and a type string, which the
 * constructor passes to a new view model stored as the DataContext. The text-input handler inserts
 * the typed text at the caret. It cancels the input unless the result is digits with at most one
 * point, such as "3.75" or ".5".
 */
using POSApp.ViewModels;
using Telerik.Windows.Controls;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for LsItemAssociationPopup.xaml
    /// </summary>
    [Export]
    public partial class LsItemAssociationPopup : Window
    {
        [Import]
        public LsItemsAssociationPopupViewModel viewModel
        {
            get { return this.DataContext as LsItemsAssociationPopupViewModel; }
            set { this.DataContext = value; }
        }

        public LsItemAssociationPopup(long EntityId, string EntityType)
        {
            this.InitializeComponent();
            this.viewModel = new LsItemsAssociationPopupViewModel(EntityId, EntityType);
        }

        private void btnPopUpClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex(@"^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$"); //regex that matches allowed text
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }
    }
}

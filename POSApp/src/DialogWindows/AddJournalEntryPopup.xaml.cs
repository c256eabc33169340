/*
 * Code-behind for a dialog that adds or edits a journal entry; the data work is handed to an
 * AddJournalEntryViewModel that the window builds and sets as its DataContext. The constructor
 * picks the heading and save-button text from the mode string, then passes the same list and mode
 * on to the view model. The save and clear buttons forward to the view model, and the two radio
 * handlers switch between transaction-type and sub-department entry. Each searchable combo box has
 * two handlers: one turns on search and filtering once two or more characters are already typed,
 * and the other resets the matching view-model selection when the box text is blank.
 */
namespace POSApp.DialogWindows
{
    using MvvmValidation;
    using POSApp.Models;
    using static POSApp.Models.JournalEntry;
    using POSApp.ViewModels;
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using Telerik.Windows.Controls;

    /// <summary>
    /// Interaction logic for AddJournalEntryPopup.xaml
    /// </summary>
    public partial class AddJournalEntryPopup : Window
    {
        /// <summary>
        /// Created in the constructor and also assigned as DataContext, so XAML bindings and these
        /// handlers work on the same instance.
        /// </summary>
        public AddJournalEntryViewModel viewModel { get; set; }
        private JournalEntryList journalEntryList;
        private string mode;
        public AddJournalEntryPopup(JournalEntryList journalEntryList, string mode)
        {
            // Must run first: it creates Tittle, btnSave, radioButton2 and the other named
            // controls that the constructor and handlers use.
            InitializeComponent();
            this.journalEntryList = journalEntryList;
            this.mode = mode;
            // The comparison is exact and case-sensitive, so any mode other than "Add" (for
            // example "add" or "Edit") gets the edit heading and the Update caption.
            if (mode == "Add")
            {
                Tittle.Text = "Add Journal Entry";
                btnSave.Content = "Save";
            }
            else
            {
                Tittle.Text = "Edit Journal Entry";
                btnSave.Content = "Update";
            }
            // The window itself is passed to the view model along with the list and mode, and
            // DataContext is set only after the controls exist.
            viewModel = new AddJournalEntryViewModel(this, journalEntryList, mode);
            this.DataContext = viewModel;
        }
        private void CloseEditCashPayoutPopup_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void radioTransaction_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can be raised while InitializeComponent is still loading the XAML, before
            // radioButton2 has been created; the null test skips that early call.
            if (radioButton2 != null)
            {
                // Acts only while radioButton2 is unchecked, and it sets both flags together so
                // that exactly one of IsTransactionTypeChecked and IsSubDeptChecked is true
                // afterwards.
                if (radioButton2.IsChecked == false)
                {
                    viewModel.IsTransactionTypeChecked = true;
                    viewModel.IsSubDeptChecked = false;
                    txtTransactionDescription.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }
        private void radioSubDept_Checked(object sender, RoutedEventArgs e)
        {
            // Mirror of radioTransaction_Checked: it flips both flags to sub-department mode and
            // collapses the transaction description box so it takes no layout space.
            if (radioButton2.IsChecked == true)
            {
                viewModel.IsSubDeptChecked = true;
                viewModel.IsTransactionTypeChecked = false;
                txtTransactionDescription.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Save and Update share this handler; the view model already holds the mode it was
            // given in the constructor.
            viewModel.OnSaveJournalEntry();
        }
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Clear();
        }
        /// <summary>
        /// PreviewTextInput runs before the typed character is added to Text, so Length counts only
        /// the characters already entered. When the third character is typed, Text has length 2 and
        /// filtering turns on. When the second is typed, Text has length 1, so search stays off.
        /// </summary>
        private void ddlTransactionTypes_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            // The drop-down is forced open on every keystroke so that the list shows while the
            // user types, even before filtering starts.
            cb.IsDropDownOpen = true;
            if (cb.Text != null)
            {
                if (cb.Text.Length >= 2)
                {
                    cb.IsTextSearchEnabled = true;
                    cb.IsFilteringEnabled = true;
                }
                else
                {
                    cb.IsTextSearchEnabled = false;
                    cb.IsFilteringEnabled = false;
                }
            }
        }
        string chars = string.Empty;
        /// <summary>
        /// A null or whitespace-only box text counts as no selection. The view model's
        /// SelectedTransactionType is reset to null and the event is marked handled. If the text is
        /// non-empty, the selection is left as it is.
        /// </summary>
        private void ddlTransactionTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;

            if (cb.Text == null)
            {
                viewModel.SelectedTransactionType = null;
                e.Handled = true;
            }
            else
            {
                if (cb.Text.Trim() == string.Empty)
                {
                    viewModel.SelectedTransactionType = null;
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Same blank-text rule as ddlTransactionTypes_SelectionChanged, applied to
        /// SelectedSuDepartment. For example, text "  " trims to empty and clears it.
        /// </summary>
        private void ddlSubDepartment_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            if (cb.Text == null)
            {
                viewModel.SelectedSuDepartment = null;
                e.Handled = true;
            }
            else
            {
                if (cb.Text.Trim() == string.Empty)
                {
                    viewModel.SelectedSuDepartment = null;
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Blank or null text clears SelectedCreditAccount in the same way as the other selection
        /// handlers.
        /// </summary>
        private void ddlCredit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            if (cb.Text == null)
            {
                viewModel.SelectedCreditAccount = null;
                e.Handled = true;
            }
            else
            {
                if (cb.Text.Trim() == string.Empty)
                {
                    viewModel.SelectedCreditAccount = null;
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Blank or null text clears SelectedDebitAccount in the same way.
        /// </summary>
        private void ddlDebit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            if (cb.Text == null)
            {
                viewModel.SelectedDebitAccount = null;
                e.Handled = true;
            }
            else
            {
                if (cb.Text.Trim() == string.Empty)
                {
                    viewModel.SelectedDebitAccount = null;
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Blank or null text clears SelectedClass in the same way.
        /// </summary>
        private void ddlClass_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            if (cb.Text == null)
            {
                viewModel.SelectedClass = null;
                e.Handled = true;
            }
            else
            {
                if (cb.Text.Trim() == string.Empty)
                {
                    viewModel.SelectedClass = null;
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Blank or null text clears SelectedVendor in the same way.
        /// </summary>
        private void ddlVendor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            if (cb.Text == null)
            {
                viewModel.SelectedVendor = null;
                e.Handled = true;
            }
            else
            {
                if (cb.Text.Trim() == string.Empty)
                {
                    viewModel.SelectedVendor = null;
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Same two-character threshold as ddlTransactionTypes_PreviewTextInput. Dropping back
        /// under two characters turns search and filtering off again.
        /// </summary>
        private void ddlSubDepartment_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            cb.IsDropDownOpen = true;
            if (cb.Text != null)
            {
                if (cb.Text.Length >= 2)
                {
                    cb.IsTextSearchEnabled = true;
                    cb.IsFilteringEnabled = true;
                }
                else
                {
                    cb.IsTextSearchEnabled = false;
                    cb.IsFilteringEnabled = false;
                }
            }
        }
        /// <summary>
        /// Same threshold logic for the credit account box.
        /// </summary>
        private void ddlCredit_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            cb.IsDropDownOpen = true;
            if (cb.Text != null)
            {
                if (cb.Text.Length >= 2)
                {
                    cb.IsTextSearchEnabled = true;
                    cb.IsFilteringEnabled = true;
                }
                else
                {
                    cb.IsTextSearchEnabled = false;
                    cb.IsFilteringEnabled = false;
                }
            }
        }
        /// <summary>
        /// Same threshold logic for the debit account box.
        /// </summary>
        private void ddlDebit_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            cb.IsDropDownOpen = true;
            if (cb.Text != null)
            {
                if (cb.Text.Length >= 2)
                {
                    cb.IsTextSearchEnabled = true;
                    cb.IsFilteringEnabled = true;
                }
                else
                {
                    cb.IsTextSearchEnabled = false;
                    cb.IsFilteringEnabled = false;
                }
            }
        }
        /// <summary>
        /// Same threshold logic for the class box.
        /// </summary>
        private void ddlClass_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            cb.IsDropDownOpen = true;
            if (cb.Text != null)
            {
                if (cb.Text.Length >= 2)
                {
                    cb.IsTextSearchEnabled = true;
                    cb.IsFilteringEnabled = true;
                }
                else
                {
                    cb.IsTextSearchEnabled = false;
                    cb.IsFilteringEnabled = false;
                }
            }
        }
        /// <summary>
        /// Same threshold logic for the vendor box.
        /// </summary>
        private void ddlVendor_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            cb.IsDropDownOpen = true;
            if (cb.Text != null)
            {
                if (cb.Text.Length >= 2)
                {
                    cb.IsTextSearchEnabled = true;
                    cb.IsFilteringEnabled = true;
                }
                else
                {
                    cb.IsTextSearchEnabled = false;
                    cb.IsFilteringEnabled = false;
                }
            }
        }
        /// <summary>
        /// Same threshold logic for the terminal location box.
        /// </summary>
        private void ddlTerminalLocation_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            cb.IsDropDownOpen = true;
            if (cb.Text != null)
            {
                if (cb.Text.Length >= 2)
                {
                    cb.IsTextSearchEnabled = true;
                    cb.IsFilteringEnabled = true;
                }
                else
                {
                    cb.IsTextSearchEnabled = false;
                    cb.IsFilteringEnabled = false;
                }
            }
        }
        /// <summary>
        /// Blank or null text clears SelectedLocation, matching the other selection handlers.
        /// </summary>
        private void ddlTerminalLocation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            if (cb.Text == null)
            {
                viewModel.SelectedLocation = null;
                e.Handled = true;
            }
            else
            {
                if (cb.Text.Trim() == string.Empty)
                {
                    viewModel.SelectedLocation = null;
                    e.Handled = true;
                }
            }
        }
    }
}

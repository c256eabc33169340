/*
 * Lets the user set journal-entry accounts for a single tax or custom payment type. The
 * constructor checks the passed object's type, shows its label and id, and builds a
 * SpecificEntityJournalEntryViewModel that becomes the window's data context. The Save and Clear
 * buttons hand off to that view model, which holds the selected credit, debit, class, vendor and
 * location. Each combo box has two handlers: a preview-text handler opens the drop-down and
 * switches search and filtering by text length, and a selection handler nulls the matching
 * view-model property when the box text is empty or blank.
 */
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels;
using POSApp.Views;
using Telerik.Windows.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace POSApp.DialogWindows
{
    public partial class SpecificEntityJournalEntryPopup : Window
    {
        private string mode;
        /// <summary>
        /// Set only in the constructor and also used as the DataContext, so the XAML bindings and
        /// these handlers share the same selection state.
        /// </summary>
        public SpecificEntityJournalEntryViewModel viewModel { get; set; }
        /// <summary>
        /// The argument must be an ExtendedGF_Tax or a CustomPaymentTypes; any other type leaves
        /// viewModel null, and the handlers below that use it would then throw.
        /// </summary>
        public SpecificEntityJournalEntryPopup(object obj)
        {
            this.InitializeComponent();
            // The exact runtime type is compared, so a subclass of either entity type matches
            // neither branch.
            Type t = obj.GetType();
            if(t == typeof(ExtendedGF_Tax))
            {
                ExtendedGF_Tax taxObj = (ExtendedGF_Tax)(obj);
                long taxId = taxObj.Id;
                // A tax is labelled with its Type text, while a payment type is labelled with its
                // Name.
                EntityTextblock.Text = taxObj.Type;
                EntityIdText.Text = taxObj.Id.ToString();
                // The two entity kinds pass different flag sets, so each shows its own combination
                // of account fields.
                viewModel = new SpecificEntityJournalEntryViewModel(this, nameof(GF_Tax), taxId, false,true, true, true, true, false, false);
            }
            else if(t == typeof(CustomPaymentTypes))
            {
                CustomPaymentTypes paymentType = (CustomPaymentTypes)(obj);
                long id = paymentType.Id;
                EntityTextblock.Text = paymentType.Name;
                EntityIdText.Text = paymentType.Id.ToString();
                // The entity name is a string literal here, whereas the tax branch uses
                // nameof(GF_Tax), which gives the plain string "GF_Tax".
                viewModel = new SpecificEntityJournalEntryViewModel(this, "GF_CustomPaymentType", id, true, false, true, true, true, false, true);
            }
            // Runs after either branch, so bindings only see a fully built view model; for any
            // other type the DataContext is set to null.
            this.DataContext = viewModel;
        }



        #region cancel and delete buttons click 

        private void CloseEditCashPayoutPopup_Click(object sender, RoutedEventArgs e)
        {
            // Closes without calling OnSaveJournalEntry, so no save is triggered from here.
            this.Close();
        }

        #endregion

        #region Selection Changed
        /// <summary>
        /// An empty or whitespace entry clears the bound selection, so typed text that matches no
        /// account does not keep an earlier pick.
        /// </summary>
        private void ddlCredit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            // Null and blank text are treated alike; any non-blank text leaves the selection that
            // the binding already set.
            if (cb.Text == null)
            {
                viewModel.SelectedCreditAccount = null;
                // Marking the routed event handled stops it from bubbling up to handlers higher in
                // the tree.
                e.Handled = true;
            }
            else if (cb.Text.Trim() == string.Empty)
            {
                viewModel.SelectedCreditAccount = null;
                e.Handled = true;
            }
        }

        private void ddlDebit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same rule as the credit box, applied to SelectedDebitAccount.
            RadComboBox cb = sender as RadComboBox;
            if (cb.Text == null)
            {
                viewModel.SelectedDebitAccount = null;
                e.Handled = true;
            }
            else if (cb.Text.Trim() == string.Empty)
            {
                viewModel.SelectedDebitAccount = null;
                e.Handled = true;
            }
        }

        private void ddlClass_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same rule, applied to SelectedClass.
            RadComboBox cb = sender as RadComboBox;
            if (cb.Text == null)
            {
                viewModel.SelectedClass = null;
                e.Handled = true;
            }
            else if (cb.Text.Trim() == string.Empty)
            {
                viewModel.SelectedClass = null;
                e.Handled = true;
            }
        }

        private void ddlVendor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same rule, applied to SelectedVendor.
            RadComboBox cb = sender as RadComboBox;
            if (cb.Text == null)
            {
                viewModel.SelectedVendor = null;
                e.Handled = true;
            }
            else if (cb.Text.Trim() == string.Empty)
            {
                viewModel.SelectedVendor = null;
                e.Handled = true;
            }
        }
        #endregion

        #region Global Events
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Resetting the form is left entirely to the view model's Clear.
            this.viewModel.Clear();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Saving and any checks happen in OnSaveJournalEntry; this handler does not close the
            // window itself.
            this.viewModel.OnSaveJournalEntry();
        }
        #endregion

        #region ComboBox Preview TextBox Event

        /// <summary>
        /// The drop-down opens on every keystroke, but search and filtering turn on only once at
        /// least two characters are in the box. Text is read before the new character is added, so
        /// typing "abc" first filters on the third key.
        /// </summary>
        private void ddlCredit_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            // The drop-down opens first, so the full list shows even while filtering is still off.
            cb.IsDropDownOpen = true;
            // When Text is null, the search and filter flags keep whatever state the previous
            // keystroke left.
            if (cb.Text != null)
            {
                if (cb.Text.Length >= 2)
                {
                    // If the user deletes back to one character, both flags stay on until the next
                    // typed key, because only typed input runs this check.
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

        private void ddlDebit_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            // Same threshold as the credit box: for example, with "ca" already entered, the next
            // key turns filtering on.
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

        private void ddlClass_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            // Same two-character rule for the class box.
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

        private void ddlVendor_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            // Same two-character rule for the vendor box.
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
        /// Same filtering rule for a terminal location box; it is not wired up in this window's
        /// markup.
        /// </summary>
        private void ddlTerminalLocation_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            // Uses the same open-then-threshold sequence as the other combo boxes.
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
        /// Clears SelectedLocation the same way the other selection handlers clear theirs.
        /// </summary>
        private void ddlTerminalLocation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RadComboBox cb = sender as RadComboBox;
            // As in the other handlers, any non-blank text leaves SelectedLocation unchanged.
            if (cb.Text == null)
            {
                viewModel.SelectedLocation = null;
                e.Handled = true;
            }
            else if (cb.Text.Trim() == string.Empty)
            {
                viewModel.SelectedLocation = null;
                e.Handled = true;
            }
        }
        #endregion
    }
}

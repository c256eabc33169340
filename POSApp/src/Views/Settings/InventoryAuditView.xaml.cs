/*
 * Code-behind for an inventory audit screen: it filters numeric input, keeps four title labels in
 * step with the selected audit, and lets Tab move between rows of three editable grids. Selecting
 * an audit stores it on the view model, remembers its Id in id, and triggers four loads. When the
 * selection clears, the remembered id is used to look the title up again in InventoryCount. The
 * three key handlers compute the next or previous row with wraparound, select it, start editing at
 * column index 6, then move focus forward and consume the key.
 */
using Xceed.Wpf.Toolkit;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class InventoryAuditView : UserControl
	{
		/// <summary>
		/// Last selected audit's Id, kept so the titles can be restored when the grid selection
		/// becomes null.
		/// </summary>
		public int id;
		/// <summary>
		/// Backed by DataContext, so bindings in the XAML and this property always refer to the
		/// same view model instance.
		/// </summary>
		[Import]
		public InventoryAuditViewModel viewModel
		{
			get { return (this.DataContext as InventoryAuditViewModel); }
			set
			{
				this.DataContext = value;
			}
		}
		public InventoryAuditView()
		{
            InitializeComponent();
            // Assigned after InitializeComponent, so the new view model becomes the DataContext
            // for the already-built visual tree.
            viewModel = new InventoryAuditViewModel();
        }
		private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			WatermarkTextBox wtm = sender as WatermarkTextBox;
			// Builds the text as it would look with the typed characters inserted at the caret,
			// and validates that text rather than the keystroke alone.
			var txt =  wtm.Text.Insert(wtm.SelectionStart, e.Text);
			// A lone "-" fails the regex because it needs at least one digit, so it is allowed
			// explicitly to let the user begin a negative number.
			if (txt.Equals("-"))
			{
				e.Handled = false;
			}
			else
			{
				// Sign characters followed by digits: "-5" and "+12" pass, while "5a" or "5-" set
				// Handled and the input is dropped.
				Regex reg = new Regex("^[+-]*[0-9]+$");
				e.Handled = !reg.IsMatch(txt);
			}
		}
		private void radgridview_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			InventoryAudit auditList = (InventoryAudit)radgridview.SelectedItem;
			if (auditList != null)
			{
				
				TitleText.Text = auditList.Title;
				TitleText1.Text = auditList.Title;
				TitleText2.Text = auditList.Title;
				TitleText3.Text = auditList.Title;
				id = (int)auditList.Id;
				// The view model must hold the selected audit before the four Load calls run.
				viewModel.InventoryItemObj = auditList;
				viewModel.LoadCountedProducts();
				viewModel.LoadNotCountedProducts();
				viewModel.LoadReconcileProducts();
				viewModel.LoadLossGainProducts();
			}
			else
            {
                var auditTitle = viewModel.InventoryCount.FirstOrDefault(item => item.Id == id);
                if (auditTitle != null)
                {
                    TitleText.Text = auditTitle.Title;
                    TitleText1.Text = auditTitle.Title;
                    TitleText2.Text = auditTitle.Title;
                    TitleText3.Text = auditTitle.Title;
                }
                else
                {
                    // No selection and no remembered match, so all four labels are blanked.
                    TitleText.Text = "";
                    TitleText1.Text = "";
                    TitleText2.Text = "";
                    TitleText3.Text = "";
                }
            }
		}
		private void dataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Tab || (e.Key == Key.Tab && Keyboard.Modifiers == ModifierKeys.Shift))
			{
				var dataGrid = (DataGrid)sender;
				var row = dataGrid.ItemContainerGenerator.ContainerFromItem(dataGrid.SelectedItem) as DataGridRow;
				int i = 0; 
                if (row != null)
				{
					var index = dataGrid.ItemContainerGenerator.IndexFromContainer(row);
					// Shift goes back and wraps from the first row to the last; otherwise it goes
					// forward and wraps from the last row to 0. With 5 rows, Tab on index 4 gives
					// 0.
					if (Keyboard.Modifiers == ModifierKeys.Shift)
						i = index > 0 ? index - 1 : dataGrid.Items.Count - 1;
					else
						i = index < dataGrid.Items.Count - 1 ? index + 1 : 0;

					dataGrid.SelectedIndex = i;
					dataGrid.ScrollIntoView(dataGrid.SelectedItem);

                    // Begins editing at the column at index 6 of the new row; MoveFocus then
                    // shifts focus onward from the focused element.
                    dataGrid.CurrentCell = new DataGridCellInfo(dataGrid.Items[i], dataGrid.Columns[6]);
                    dataGrid.BeginEdit();

                    ((UIElement)Keyboard.FocusedElement).MoveFocus(
                                       new TraversalRequest(FocusNavigationDirection.Next));

                    // Marks the key as handled so the grid's default Tab navigation does not also
                    // run.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Row index comes from the sender, but the current cell and edit are set on dataGrid4.
        /// </summary>
        private void dataGrid_PreviewKeyDown1(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || (e.Key == Key.Tab && Keyboard.Modifiers == ModifierKeys.Shift))
            {
                var dataGrid = (DataGrid)sender;
                var row = dataGrid.ItemContainerGenerator.ContainerFromItem(dataGrid.SelectedItem) as DataGridRow;
                int i = 0;
                if (row != null)
                {
                    var index = dataGrid.ItemContainerGenerator.IndexFromContainer(row);
                    if (Keyboard.Modifiers == ModifierKeys.Shift)
                        i = index > 0 ? index - 1 : dataGrid.Items.Count - 1;
                    else
                        i = index < dataGrid.Items.Count - 1 ? index + 1 : 0;

                    dataGrid.SelectedIndex = i;
                    dataGrid.ScrollIntoView(dataGrid.SelectedItem);

                    dataGrid4.CurrentCell = new DataGridCellInfo(dataGrid4.Items[i], dataGrid4.Columns[6]);
                    dataGrid4.BeginEdit();

                    ((UIElement)Keyboard.FocusedElement).MoveFocus(
                                       new TraversalRequest(FocusNavigationDirection.Next));

                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Row index comes from the sender, but the current cell and edit are set on dataGrid5.
        /// </summary>
        private void dataGrid5_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab || (e.Key == Key.Tab && Keyboard.Modifiers == ModifierKeys.Shift))
            {
                var dataGrid = (DataGrid)sender;
                var row = dataGrid.ItemContainerGenerator.ContainerFromItem(dataGrid.SelectedItem) as DataGridRow;
                int i = 0;
                if (row != null)
                {
                    var index = dataGrid.ItemContainerGenerator.IndexFromContainer(row);
                    if (Keyboard.Modifiers == ModifierKeys.Shift)
                        i = index > 0 ? index - 1 : dataGrid.Items.Count - 1;
                    else
                        i = index < dataGrid.Items.Count - 1 ? index + 1 : 0;

                    dataGrid.SelectedIndex = i;
                    dataGrid.ScrollIntoView(dataGrid.SelectedItem);

                    dataGrid5.CurrentCell = new DataGridCellInfo(dataGrid5.Items[i], dataGrid5.Columns[6]);
                    dataGrid5.BeginEdit();

                    ((UIElement)Keyboard.FocusedElement).MoveFocus(
                                       new TraversalRequest(FocusNavigationDirection.Next));

                    e.Handled = true;
                }
            }
        }
    }
}

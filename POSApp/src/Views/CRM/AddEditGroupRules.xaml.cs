/*
 * Dialog window for editing group rules. The constructor builds its view model from the object
 * passed in and makes it the DataContext. Selection changes in the class-type combo box are
 * forwarded to the view model, and arrow keys open that combo box's dropdown.
 */
using POSApp.ViewModels.CRM;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.Views.CRM
{
    /// <summary>
    /// Interaction logic for AddEditGroupRules.xaml
    /// </summary>
    [Export]
    public partial class AddEditGroupRules : Window
    {
        public AddEditGroupRules(object obj)
        {
            InitializeComponent();
            // Assigning through the property writes DataContext, and the getter reads the model
            // back from there.
            viewModel = new AddEditGroupRulesViewModel(obj);
           
        }
        [Import]
        public AddEditGroupRulesViewModel viewModel { get { return this.DataContext as AddEditGroupRulesViewModel; } set { this.DataContext = value; } }

        private void ddlClassTypeGeneral_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            RadComboBox ddlClassType = sender as RadComboBox;
            if (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Left || e.Key == Key.Right)
            {
                // The dropdown is opened only when it is closed, so arrow presses inside an open
                // list still move through its items as usual.
                if (!ddlClassType.IsDropDownOpen)
                    ddlClassType.IsDropDownOpen = true;
            }
        }

        private void ddlClassType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            viewModel.AssignedClassHandler();
        }
        private void CloseRulesPopup_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

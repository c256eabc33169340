/*
 * Popup for choosing class types for a class rule. The constructor creates a
 * SelectClassTypesViewModel from the given ClassRuleInfo and makes it the DataContext. Besides
 * closing, it gives RadComboBox controls wired to its key handler an arrow-key shortcut that opens
 * their drop-down.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Microsoft.Practices.Prism.Events;

using System.Windows.Threading;
using POSApp.Data.DataModels;

using MahApps.Metro.Controls;
using MahApps.Metro;
using Xceed.Wpf.Toolkit;
using System.Windows.Controls.Primitives;
using Telerik.Windows.Controls;
using POSApp.Data.DataModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for SelectClassTypes.xaml
    /// </summary>
    [Export]
    public partial class SelectClassTypes : Window
    {

        [Import]
        public SelectClassTypesViewModel viewModel
        {
            get { return this.DataContext as SelectClassTypesViewModel; }
            set { this.DataContext = value; }
        }

        public SelectClassTypes(ClassRuleInfo classRuleInfo)
        {
            InitializeComponent();
            this.DataContext = new SelectClassTypesViewModel(classRuleInfo);
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// This runs in the preview (tunnelling) phase, before the combo box handles the key. Any
        /// arrow key on a closed drop-down opens it; for example, pressing Down on a closed combo
        /// opens the list. The event is not marked handled, so the combo still processes the arrow
        /// afterwards.
        /// </summary>
        void ddlClassTypeGeneral_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            RadComboBox comboBox = sender as RadComboBox;

            if (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Left || e.Key == Key.Right)
            {
                if (!comboBox.IsDropDownOpen)
                {
                    comboBox.IsDropDownOpen = true;
                }
            }
        }

        private void ddlClassType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }
    }
}

/*
 * Code-behind for a terminal management dialog, plus a small view model class. The window's
 * DataContext is a TerminalManagementViewModel built from the terminals, a location id and the
 * window. Toggle buttons run its EditCommand on the selected terminal, and closing puts every
 * terminal row back to read-only. ManageTerminalWindowViewModel only exposes a Terminals
 * collection with change notification.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for ManageTerminalWindow.xaml
    /// </summary>
    public partial class ManageTerminalWindow : Window
    {
        private ObservableCollection<TerminalLocation> terminals;
        /// <summary>
        /// Parameterless constructor: loads the XAML but sets no DataContext, so viewModel stays
        /// null.
        /// </summary>
        public ManageTerminalWindow()
        {
            InitializeComponent();
        }
        public ManageTerminalWindow(ObservableCollection<TerminalLocation> terminals, long locationId)
        {
            InitializeComponent();
            this.terminals = terminals;
            this.DataContext = new TerminalManagementViewModel(terminals, locationId, this);
        }

        public TerminalManagementViewModel viewModel
        {
            get
            {
                return this.DataContext as TerminalManagementViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        private void btnPopUpClose_Click(object sender, RoutedEventArgs e)
        {
            // ToList copies the collection so ForEach can be used. Each row is reset to read-only
            // on the view model's TerminalLocation objects before the window closes.
            viewModel.Terminals.ToList().ForEach(x => x.IsReadOnlyModeRow = true);
            this.Close();
        }
        /// <summary>
        /// Checked and Unchecked both run EditCommand with the same argument; the toggle state
        /// itself is not passed along.
        /// </summary>
        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            viewModel.EditCommand.Execute(viewModel.Selectedterminal);
        }

        private void ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            viewModel.EditCommand.Execute(viewModel.Selectedterminal);
        }
    }

    public class ManageTerminalWindowViewModel : Telerik.Windows.Controls.ViewModelBase
    {
        private ObservableCollection<TerminalLocation> terminals;

        public ObservableCollection<TerminalLocation> Terminals
        {
            get { return terminals; }
            set 
            { 
                terminals = value;
                // The string must match the property name, or bindings to Terminals will not
                // refresh when the collection is replaced.
                this.RaisePropertyChanged("Terminals");
            }
        }

        public ManageTerminalWindowViewModel(ObservableCollection<TerminalLocation> terminals)
        {
            this.Terminals = terminals;
        }
    }
}

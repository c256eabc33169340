/*
 * Shows a minimum-spend ledger for one customer minimum spend rule, with its content bound to a
 * MinimumLedgerViewModel built from that rule and the Prism event aggregator. The class is
 * exported for MEF composition. The viewModel property is a typed view of DataContext and yields
 * null when DataContext holds another type.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for MinimumLedgerPopupView.xaml
    /// </summary>
    [Export]
    public partial class MinimumLedgerPopupView : Window
    {
        public MinimumLedgerViewModel viewModel
        {
            get
            {
                return this.DataContext as MinimumLedgerViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        public MinimumLedgerPopupView(CustomerMinimumSpendRule customerMinimumSpendRule, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new MinimumLedgerViewModel(customerMinimumSpendRule, eventAggregator);
        }

        public void Closebutton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

/*
 * Hosts the printer dialog, which has two entry points. One constructor builds the view model from
 * an existing PrintTab and the aggregator. The other passes the window itself instead of a record.
 * Both load the XAML first and then bind the window to the new view model.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddPrinterPopupView.xaml
    /// </summary>
    [Export]
    public partial class AddPrinterPopupView : Window
    {

        #region  Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AddPrinterPopupView"/> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        public AddPrinterPopupView(PrintTab obj, IEventAggregator eventAggregator)
        {
            this.InitializeComponent();
            viewModel = new AddPrinterPopupViewModel(obj, eventAggregator);
            // DataContext receives the view model by value here, and nothing keeps the two in step
            // afterwards.
            this.DataContext = viewModel;
        }
        public AddPrinterPopupView(IEventAggregator eventAggregator)
        {
            this.InitializeComponent();
            // In this overload the view model gets a reference to this window rather than a
            // PrintTab.
            viewModel = new AddPrinterPopupViewModel(this, eventAggregator);
            this.DataContext = viewModel;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Changing this auto-property later does not rebind the window, because DataContext is set
        /// only in the constructors.
        /// </summary>
        public AddPrinterPopupViewModel viewModel { get; set; }

        #endregion


        #region Events
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            base.Close();
        }
        #endregion


    }
}

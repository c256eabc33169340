/*
 * Shows one terminal's daily summary and payment breakdown in a window whose bindings come from a
 * TerminalSummaryViewModel built from the collections, course, terminal and location values passed
 * in. The parameterless constructor sets no DataContext, so those bindings have nothing to show.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for TerminalSummaryView.xaml
    /// </summary>
    public partial class TerminalSummaryView : Window
    {
        /// <summary>
        /// Assigned only by the second constructor; both fields stay null when the parameterless
        /// constructor is used.
        /// </summary>
        ObservableCollection<TerminalDailySummary> terminalDailyPaymentBreakdownCollection;
        ObservableCollection<TerminalDailySummary> terminalDailySummaryCollection;

        public TerminalSummaryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both collections are handed to the view model as they are; the window keeps its own
        /// references to them too.
        /// </summary>
        public TerminalSummaryView(ObservableCollection<TerminalDailySummary> terminalDailySummaryCollection, ObservableCollection<TerminalDailySummary> terminalDailyPaymentBreakdownCollection, int courseId, int TerminalId, string terminalName, string LocationTitle)
        {
            InitializeComponent();
            this.terminalDailySummaryCollection = terminalDailySummaryCollection;
            this.terminalDailyPaymentBreakdownCollection = terminalDailyPaymentBreakdownCollection;
            // The course id, terminal id, terminal name and location title go only to the view
            // model; the window keeps no copy of them.
            this.DataContext = new TerminalSummaryViewModel(terminalDailySummaryCollection, terminalDailyPaymentBreakdownCollection, courseId, TerminalId, terminalName, LocationTitle);
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

/*
 * Window that shows an employee's shift summary. The constructor used decides how it starts: from
 * a payroll entry with the date panel hidden, or from an employee alone with the date panel shown.
 */
using Microsoft.Practices.Prism.Events;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.Config;
using POSApp.Views;
using POSApp.ViewModels;
using POSApp.Models;
using POSApp.ViewModels.Settings;
using POSApp.Data.DataModels.Settings;
using POSApp.Views.Settings;

/// <summary>
/// Description : For employee shift summary while pay per slot.
/// </summary>
namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for EmployeeShiftSummaryView.xaml
    /// </summary>
    public partial class EmployeeShiftSummaryView : Window
    {
        /// <summary>
        /// This constructor sets no DataContext, so bindings have nothing to read until a caller
        /// assigns one.
        /// </summary>
        public EmployeeShiftSummaryView()
        {
            InitializeComponent();
        }

        public EmployeeShiftSummaryView(PayrollCenter item, CourseUser selectedEmployee)
        {
            InitializeComponent();
            DatePanel.Visibility = Visibility.Collapsed;
            // The view model is given the payroll entry's Id as a long together with the employee.
            this.DataContext = new EmployeeShiftSummaryViewModel((long)item.Id, selectedEmployee);
            return;
        }

        public EmployeeShiftSummaryView(CourseUser selectedEmployee)
        {
            InitializeComponent();
            // The date panel stays visible here because no payroll entry fixes the period.
            DatePanel.Visibility = Visibility.Visible;
            this.DataContext = new EmployeeShiftSummaryViewModel(selectedEmployee);
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}

/*
 * Code-behind for a MEF-exported membership details report. The constructor loads the XAML, sets a
 * new view model as DataContext, and caps the to-date picker at the current time.
 */
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows;
using System;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class MembershipDetailsReportView
    {
        [Import]
        public MembershipDetailsReportViewModel ViewModel
        {
            get => DataContext as MembershipDetailsReportViewModel;
            set => DataContext = value;
        }

        public MembershipDetailsReportView()
        {
            InitializeComponent();
            ViewModel = new MembershipDetailsReportViewModel();
            // Dates after the moment of construction cannot be shown in the to-date calendar.
            toDate.DisplayDateEnd = DateTime.Now;

        }
    }
}

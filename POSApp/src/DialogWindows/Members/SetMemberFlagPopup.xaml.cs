/*
 * Code-behind for a window that sets flags on a member, with a SetMemberFlagPopupViewModel built
 * from the selected member as its data context. Two date-picker handlers react when a picker loses
 * its date or its text is empty. One sets the element named datepicker to the current time, and
 * the other stamps the selected flag's CreatedDate with the current time.
 */
using POSApp.ViewModels.Members;
using System;
using System.Windows;
using System.Windows.Controls;
using POSApp.Data.DataModels.Settings;

namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for SetMemberFlagPopup.xaml
    /// </summary>
    public partial class SetMemberFlagPopup : Window
    {
        public SetMemberFlagPopupViewModel viewModel { get; set; }

        public SetMemberFlagPopup(Membership selectedMember)
        {
            InitializeComponent();
            viewModel = new SetMemberFlagPopupViewModel(selectedMember);
            this.DataContext = viewModel;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            DatePicker datePicker = sender as DatePicker;


            if (!datePicker.SelectedDate.HasValue || string.IsNullOrEmpty(datePicker.Text))
            {
                datepicker.SelectedDate = DateTime.Now;
            }

        }

        private void flagdate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            DatePicker datePicker = sender as DatePicker;
            // Clearing the flag date picker does not leave the selected flag without a date; it is
            // reset to now. Nothing is changed when no flag is selected.
            if (!datePicker.SelectedDate.HasValue || string.IsNullOrEmpty(datePicker.Text))
            {
                if (viewModel.SelectedFlag != null)
                {
                    viewModel.SelectedFlag.CreatedDate = DateTime.Now;
                }
            }
        }
    }
}

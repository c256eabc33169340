/*
 * Code-behind for the payroll configuration control. It holds three decimal spinners, for double,
 * daily and weekly overtime, and each has a backing field, a text box and up/down buttons. The
 * buttons change the value through the property setter, which writes the text box. The box's
 * TextChanged handler parses the text back into the same field, so field and box stay in step
 * whichever side changes. The view model arrives through MEF as DataContext, and the spinners do
 * not use it.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class PayrollConfigurationView : System.Windows.Controls.UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public PayrollConfigurationViewModel viewModel
        {
            get { return this.DataContext as PayrollConfigurationViewModel; }
            set { this.DataContext = value; }
        }

        public void OnImportsSatisfied()
        {

        }

        public PayrollConfigurationView()
        {
            InitializeComponent();
        }

        #region DoubleOvertime
        private decimal _doubleovertimenumValue;

        /// <summary>
        /// Setting the property rewrites the box's text, which fires TextChanged and parses the
        /// same number back into the field, leaving it unchanged.
        /// </summary>
        public decimal doubleovertimeNumValue
        {
            get { return _doubleovertimenumValue; }
            set
            {
                    _doubleovertimenumValue = value;
                    doubleovertimetxtNum.Text = value.ToString();
            }
        }

        private void doubleovertimecmdUp_Click(object sender, RoutedEventArgs e)
        {
            // Steps by exactly 1 with no bound: from 2.5 the box shows 3.5, and the Down button
            // can take the value below zero.
            doubleovertimeNumValue++;
        }

        private void doubleovertimecmdDown_Click(object sender, RoutedEventArgs e)
        {
            doubleovertimeNumValue--;
        }

        private void doubleovertimetxtNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Skips parsing while the named text box field is still null.
            if (doubleovertimetxtNum != null)
            {
                // TryParse writes the field even when it fails, leaving 0, so text like "abc" or
                // an empty box is replaced with "0" and the value becomes 0.
                if (!decimal.TryParse(doubleovertimetxtNum.Text, out _doubleovertimenumValue))
                {
                    doubleovertimetxtNum.Text = _doubleovertimenumValue.ToString();
                }
            }
        }
        #endregion DoubleOvertime

        #region DailyOvertime
        private decimal _dailyovertimenumValue;

        public decimal dailyovertimeNumValue
        {
            get { return _dailyovertimenumValue; }
            set
            {
                    _dailyovertimenumValue = value;
                    dailyovertimetxtNum.Text = value.ToString();
            }
        }

        private void dailyovertimecmdUp_Click(object sender, RoutedEventArgs e)
        {
            // Same unbounded step of 1 as the double overtime spinner.
            dailyovertimeNumValue++;
        }

        private void dailyovertimecmdDown_Click(object sender, RoutedEventArgs e)
        {
            dailyovertimeNumValue--;
        }

        public void dailyovertimetxtNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (dailyovertimetxtNum != null)
            {
                // Same parse-or-reset-to-"0" rule as the double overtime box.
                if (!decimal.TryParse(dailyovertimetxtNum.Text, out _dailyovertimenumValue))
                {
                    dailyovertimetxtNum.Text = _dailyovertimenumValue.ToString();
                }
            }
        }
        #endregion DailyOvertime

        #region WeeklyOvertime
        private decimal _weeklyovertimetxtNum;

        public decimal weeklyovertimeNumValue
        {
            get { return _weeklyovertimetxtNum; }
            set
            {
                    _weeklyovertimetxtNum = value;
                    weeklyovertimetxtNum.Text = value.ToString();
            }
        }

        private void weeklyovertimecmdUp_Click(object sender, RoutedEventArgs e)
        {
            // Same unbounded step of 1 as the other two spinners.
            weeklyovertimeNumValue++;
        }

        private void weeklyovertimecmdDown_Click(object sender, RoutedEventArgs e)
        {
            weeklyovertimeNumValue--;
        }

        private void weeklyovertime_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (weeklyovertimetxtNum != null)
            {
                // Same parse-or-reset-to-"0" rule as the other two boxes.
                if (!decimal.TryParse(weeklyovertimetxtNum.Text, out _weeklyovertimetxtNum))
                {
                    weeklyovertimetxtNum.Text = _weeklyovertimetxtNum.ToString();
                }
            }
        }
        #endregion WeeklyOvertime

    }
}

/*
 * Day-end closing view whose DataContext is a DayEndClosingViewModel. MEF uses the parameterless
 * constructor and imports the view model, while the amount constructor builds one itself.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class DayEndClosingView : UserControl
    {
        public DayEndClosingView()
        {
            InitializeComponent();
        }

        public DayEndClosingView(decimal anount)
        {
            InitializeComponent();
            viewModel = new DayEndClosingViewModel(anount);
        }

        [Import]
        public DayEndClosingViewModel viewModel
        {
            get { return this.DataContext as DayEndClosingViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Once Backspace empties the starting balance box, it is reset to "0.00" and fully
        /// selected so the next digit typed replaces it. For example, deleting "5" leaves "0.00"
        /// highlighted.
        /// </summary>
        private void starting_balance_textbox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
                if (string.IsNullOrEmpty(starting_balance_textbox.Text))
                {
                    starting_balance_textbox.Text = "0.00";
                    starting_balance_textbox.SelectAll();
                }
            }
        }
    }
}

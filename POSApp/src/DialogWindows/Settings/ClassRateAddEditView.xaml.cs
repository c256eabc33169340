/*
 * Dialog for adding or editing a class rate. The constructor stores the aggregator and sets a
 * ClassRateAddEditViewModel, built from the window, the rule info and the guest-rate flag, as
 * DataContext before the XAML loads. Save and close clicks forward to the view model's commands.
 * Typed input in the watermark box is limited to signed integers, leaving the text box copies its
 * text onto menu items with Id 0, and the next button raises IsNewGreenFee.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for ClassRateAddEditView.xaml
    /// </summary>
    [Export]
    public partial class ClassRateAddEditView : Window
    {
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public ClassRateAddEditView(ClassRuleInfo classRuleInfo, bool isGuestRate, IEventAggregator eventAggregator)
        {
           
            EventAggregator = eventAggregator;

            viewModel = new ClassRateAddEditViewModel(this, classRuleInfo, isGuestRate, eventAggregator);

            this.InitializeComponent();
        }
        [Import]
        public ClassRateAddEditViewModel viewModel
        {
            get { return DataContext as ClassRateAddEditViewModel; }
            set
            {
                DataContext = value;
            }
        }     

        private void CompleteBoxSearch_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Builds the text as it would read after inserting the typed characters at the caret, then
        /// sets Handled to block any input that would not match. A lone "-" is let through so a
        /// negative number can be started; otherwise the text must be any run of + or - signs
        /// followed by at least one digit. Typing "a" after "12" gives "12a" and is blocked, "5"
        /// after "-" gives "-5" and is accepted, while a lone "+" is blocked.
        /// </summary>
        private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textBox = sender as Xceed.Wpf.Toolkit.WatermarkTextBox;
            string proposedText = textBox.Text.Insert(textBox.SelectionStart, e.Text);

            if (proposedText.Equals("-"))
            {
                e.Handled = false;
            }
            else
            {
                var regex = new System.Text.RegularExpressions.Regex("^[+-]*[0-9]+$");
                e.Handled = !regex.IsMatch(proposedText);
            }
           
        }

        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            viewModel.SaveCommand.Execute(null);
        }
        /// <summary>
        /// Only runs the view model's close command; unlike CloseBtn_Click it does not call Close
        /// on the window itself.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            viewModel.CloseViewCommand.Execute(null);
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            viewModel.CloseViewCommand.Execute(null);
            this.Close();
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Every item in GreenFeesMenuItems whose Id is 0 takes the box's text as its Name, so
            // several such items would all end up with the same name.
            var textBox = sender as TextBox;
            foreach (var item in viewModel.GreenFeesMenuItems)
            {
                if (item.Id == 0)
                {
                    item.Name = textBox.Text;
                }
            }
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.IsNewGreenFee = true;
        }
    }


}

/*
 * Day-based rotation schedule panel whose DailyRotationScheduleViewModel is supplied only through
 * MEF import into viewModel, which writes DataContext. The constructor creates none, so bindings
 * stay empty until composition. A numeric text box keeps its input to signed integers, and a day
 * combo box copies the chosen day into the view model.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.ViewModels.Settings;
using System;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class DailyRotationScheduleView : UserControl, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        public DailyRotationScheduleView()
        {
            InitializeComponent();
        }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        [Import]
        public DailyRotationScheduleViewModel viewModel
        {
            get { return this.DataContext as DailyRotationScheduleViewModel; }
            set { this.DataContext = value; }
        }

       

        private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var watermarkBox = sender as Xceed.Wpf.Toolkit.WatermarkTextBox;
            // Checks the text as it would read after this input is inserted at the caret, rather
            // than the single character typed.
            var UpdatedPriority = watermarkBox.Text.Insert(watermarkBox.SelectionStart, e.Text);
            // A bare "-" is allowed on its own so the user can begin typing a negative value.
            if (UpdatedPriority.Equals("-"))
            {
                e.Handled = false;
                return;
            }
            // One or more signs are optional and at least one digit must follow; for example, "-7"
            // passes and "7-" is blocked by setting Handled.
            Regex regex = new Regex(@"^[+-]*[0-9]+$");
            e.Handled = !regex.IsMatch(UpdatedPriority);
        }
        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
        }
        
        public void OnImportsSatisfied()
        {
          
        }

        /// <summary>
        /// Only the first newly selected item is read; a change that only removes a selection has
        /// an empty AddedItems and is ignored.
        /// </summary>
        private void DayCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0)
                return;
            var item = e.AddedItems[0] as ComboBoxItem;
            // The selected item is cast to ComboBoxItem, and its Content as text becomes
            // SelectDay.
            viewModel.SelectDay = item.Content.ToString();
        }
    }

}

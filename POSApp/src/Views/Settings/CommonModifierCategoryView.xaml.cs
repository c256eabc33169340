/*
 * Dialog window for a modifier category that builds its own CommonModifierCategoryViewModel from
 * the given id and event aggregator and binds it as DataContext. One button opens a shared context
 * menu and another closes the window. A numeric text box filters keystrokes so its text stays a
 * signed integer.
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
    public partial class CommonModifierCategoryView : Window
    {
        public CommonModifierCategoryView(Nullable<long> id, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new CommonModifierCategoryViewModel(id, eventAggregator);
        }

        [Import]
        public CommonModifierCategoryViewModel viewModel
        {
            get { return this.DataContext as CommonModifierCategoryViewModel; }
            set { this.DataContext = value; }
        }
        protected void Button_Click(object sender, RoutedEventArgs e)
        {
            // Handled stops the click from routing further. The menu is a resource looked up from
            // this window or its ancestors and is anchored to the clicked button.
            e.Handled = true;
            var btn = sender as Button;
            ContextMenu cm = this.FindResource("cmButton") as ContextMenu;
            cm.PlacementTarget = btn;
            cm.IsOpen = true;
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var watermarkBox = sender as Xceed.Wpf.Toolkit.WatermarkTextBox;
            // Builds the text as it would read after the keystroke, inserted at the caret, so the
            // check covers the whole value.
            var UpdatedPriority = watermarkBox.Text.Insert(watermarkBox.SelectionStart, e.Text);
            // A lone minus is let through so a negative number can be started.
            if (UpdatedPriority.Equals("-"))
            {
                e.Handled = false;
                return;
            }
            // Signs followed by digits: "-12" and "+-3" pass, while "12a" and "3-" fail, and a
            // failing input is swallowed by setting Handled.
            Regex regex = new Regex(@"^[+-]*[0-9]+$");
            e.Handled = !regex.IsMatch(UpdatedPriority);
        }
    }
}

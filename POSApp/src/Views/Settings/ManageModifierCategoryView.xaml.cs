/*
 * Code-behind for a window that edits the modifier category identified by an id. It builds its
 * view model from that id and a passed-in event aggregator. It also opens a context menu beside a
 * clicked button, closes itself, and filters text input so that only optional sign characters
 * followed by digits are accepted.
 */
using POSApp.Common;
using POSApp.Data;
using POSApp.ViewModels.Settings;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using System.ComponentModel.Composition;
using Xceed.Wpf.Toolkit;
using Microsoft.Practices.Prism.Events;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for ManageModifierCategoryView.xaml
    /// </summary>
    [Export]
    public partial class ManageModifierCategoryView : Window
    {
        public ManageModifierCategoryView(long id, IEventAggregator eventAggregator)
        {
            InitializeComponent();
           
            // Assigning through the property sets the data context after InitializeComponent, so
            // existing bindings pick up the view model once it is in place.
            viewModel = new ManageModifierCategoryViewModel(id, eventAggregator);

        }

        [Import]
        public ManageModifierCategoryViewModel viewModel
        {
            get
            {
                return this.DataContext as ManageModifierCategoryViewModel;
            }

            set
            {
                this.DataContext = value;
            }
        }

        protected void Button_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            Button _Button = sender as Button;
            // FindResource searches this window's resources and upward and throws if the key is
            // not found. The as cast yields null if the resource is not a ContextMenu.
            ContextMenu cm = this.FindResource("cmButton") as ContextMenu;
            cm.PlacementTarget = _Button;
            cm.IsOpen = true;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// This is to allow '-' sign to enter to textBox.        
        /// </summary>
        private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            WatermarkTextBox txt = sender as WatermarkTextBox;
            // The typed characters are inserted at the caret to test the text as it would look
            // after the keystroke.
            var proposedText = txt.Text.Insert(txt.SelectionStart, e.Text);

            // A single '-' would fail the digit-requiring regex, so it is allowed through to start
            // a negative value.
            if (proposedText.Equals("-"))
            {
                e.Handled = false;
                return;
            }

            Regex _regex = new Regex(@"^[+-]*[0-9]+$");
            e.Handled = !_regex.IsMatch(proposedText);
        }
    }
}

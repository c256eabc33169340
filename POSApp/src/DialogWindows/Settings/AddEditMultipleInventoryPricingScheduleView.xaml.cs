using System.Windows;
using System.Windows.Controls;
using POSApp.Data.DataModels;
using POSApp.ViewModels.Settings;
using Microsoft.Practices.Prism.Events;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddEditMultipleInventoryPricingScheduleView.xaml
    /// </summary>
    [Export]
    public partial class AddEditMultipleInventoryPricingScheduleView : Window
    {
        /// <summary>
        /// The getter and setter go straight to DataContext, so the value assigned in the
        /// constructor becomes the binding source.
        /// </summary>
        [Import]
        public AddEditMultipleInventoryPricingScheduleViewModel viewModel { get => DataContext as AddEditMultipleInventoryPricingScheduleViewModel; set => DataContext = value; }

        /// <summary>
        /// Sets the view model before InitializeComponent, so bindings in the XAML find a
        /// DataContext when they are created.
        /// </summary>
        public AddEditMultipleInventoryPricingScheduleView(MultipleInventoryPricingSchedule multipleInventoryPricingSchedule, IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            viewModel = new AddEditMultipleInventoryPricingScheduleViewModel(this, multipleInventoryPricingSchedule, eventAggregator);
            InitializeComponent();
        }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


        /// <summary>
        /// Each search box sits over its combo box. Typing opens the drop-down, and the combo's
        /// left padding is pushed past the typed text so the two don't overlap.
        /// </summary>
        private void DepartmentSearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!departmentCmb.IsDropDownOpen)
            {
                departmentCmb.IsDropDownOpen = true;
            }
            // Opening the drop-down can take focus; this returns it to the search box so typing
            // can continue.
            departmentSearchBox.Focus();

            // Reset padding if the text is empty
            if (string.IsNullOrWhiteSpace(departmentSearchBox.Text))
            {
                // Empty or whitespace-only text restores zero padding, so the combo's own content
                // shows again.
                departmentCmb.Padding = new Thickness(0, 0, 0, 0);
            }
            else
            {
                // Calculate the width of the search text box based on its content
                var formattedText = new FormattedText(
                    departmentSearchBox.Text,
                    System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new Typeface(departmentSearchBox.FontFamily, departmentSearchBox.FontStyle, departmentSearchBox.FontWeight, departmentSearchBox.FontStretch),
                    departmentSearchBox.FontSize,
                    Brushes.Black,
                    new NumberSubstitution(),
                    1
                    );

                // Adjust padding to dynamically align the search input with the combo box
                double textWidth = formattedText.Width + 15; // Added buffer space for cursor and padding
                // The padding is the measured text width in the box's own font plus 15. For
                // example, text 40 wide gives a left padding of 55.
                departmentCmb.Padding = new Thickness(textWidth, 0, 0, 0);
            }
        }

        /// <summary>
        /// Same open, refocus and padding steps as the department search, applied to the
        /// subdepartment controls.
        /// </summary>
        private void SubdepartmentSearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!subDepartmentCmb.IsDropDownOpen)
            {
                subDepartmentCmb.IsDropDownOpen = true;
            }
            subdepartmentSearchBox.Focus();

            // Reset padding if the text is empty
            if (string.IsNullOrWhiteSpace(subdepartmentSearchBox.Text))
            {
                subDepartmentCmb.Padding = new Thickness(0, 0, 0, 0);
            }
            else
            {
                // Calculate the width of the search text box based on its content
                var formattedText = new FormattedText(
                    subdepartmentSearchBox.Text,
                    System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new Typeface(subdepartmentSearchBox.FontFamily, subdepartmentSearchBox.FontStyle, subdepartmentSearchBox.FontWeight, subdepartmentSearchBox.FontStretch),
                    subdepartmentSearchBox.FontSize,
                    Brushes.Black,
                    new NumberSubstitution(),
                    1
                    );

                // Adjust padding to dynamically align the search input with the combo box
                double textWidth = formattedText.Width + 15; // Added buffer space for cursor and padding
                subDepartmentCmb.Padding = new Thickness(textWidth, 0, 0, 0);
            }
        }

        /// <summary>
        /// Same open, refocus and padding steps as the department search, applied to the category
        /// controls.
        /// </summary>
        private void CategorySearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!categoryCmb.IsDropDownOpen)
            {
                categoryCmb.IsDropDownOpen = true;
            }
            categorySearchBox.Focus();

            // Reset padding if the text is empty
            if (string.IsNullOrWhiteSpace(categorySearchBox.Text))
            {
                categoryCmb.Padding = new Thickness(0, 0, 0, 0);
            }
            else
            {
                // Calculate the width of the search text box based on its content
                var formattedText = new FormattedText(
                    categorySearchBox.Text,
                    System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new Typeface(categorySearchBox.FontFamily, categorySearchBox.FontStyle, categorySearchBox.FontWeight, categorySearchBox.FontStretch),
                    categorySearchBox.FontSize,
                    Brushes.Black,
                    new NumberSubstitution(),
                    1
                    );

                // Adjust padding to dynamically align the search input with the combo box
                double textWidth = formattedText.Width + 15; // Added buffer space for cursor and padding
                categoryCmb.Padding = new Thickness(textWidth, 0, 0, 0);
            }
        }
        /// <summary>
        /// Same open, refocus and padding steps as the department search, applied to the product
        /// controls.
        /// </summary>
        private void ProductSearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!productCmb.IsDropDownOpen)
            {
                productCmb.IsDropDownOpen = true;
            }
            productSearchBox.Focus();
            if (string.IsNullOrWhiteSpace(productSearchBox.Text))
            {
                productCmb.Padding = new Thickness(0, 0, 0, 0);
            }
            else
            {
                var formattedText = new FormattedText(
                   productSearchBox.Text,
                   System.Globalization.CultureInfo.CurrentCulture,
                   System.Windows.FlowDirection.LeftToRight,
                   new Typeface(productSearchBox.FontFamily, productSearchBox.FontStyle, productSearchBox.FontWeight, productSearchBox.FontStretch),
                   productSearchBox.FontSize,
                   Brushes.Black,
                   new NumberSubstitution(),
                   1
                   );

                // Adjust padding to dynamically align the search input with the combo box
                double textWidth = formattedText.Width + 15; // Added buffer space for cursor and padding
                productCmb.Padding = new Thickness(textWidth, 0, 0, 0);
            }
        }

        /// <summary>
        /// Same open, refocus and padding steps as the department search, applied to the class type
        /// controls.
        /// </summary>
        private void ClassTypeSearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!classTypeCmb.IsDropDownOpen)
            {
                classTypeCmb.IsDropDownOpen = true;
            }
            classTypeSearchBox.Focus();
            if (string.IsNullOrWhiteSpace(classTypeSearchBox.Text))
            {
                classTypeCmb.Padding = new Thickness(0, 0, 0, 0);
            }
            else
            {
                var formattedText = new FormattedText(
                   classTypeSearchBox.Text,
                   System.Globalization.CultureInfo.CurrentCulture,
                   System.Windows.FlowDirection.LeftToRight,
                   new Typeface(classTypeSearchBox.FontFamily, classTypeSearchBox.FontStyle, classTypeSearchBox.FontWeight, classTypeSearchBox.FontStretch),
                   classTypeSearchBox.FontSize,
                   Brushes.Black,
                   new NumberSubstitution(),
                   1
                   );

                // Adjust padding to dynamically align the search input with the combo box
                double textWidth = formattedText.Width + 15; // Added buffer space for cursor and padding
                classTypeCmb.Padding = new Thickness(textWidth, 0, 0, 0);
            }
        }
    }
}

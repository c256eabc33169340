/*
 * Exports a settings view through MEF whose DataContext is the imported GeneralCourseViewModel. A
 * button copies the CourseData item held in its Tag to the clipboard as one line of text.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls;
using POSApp.Properties;
using System.Windows;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class GeneralCourseView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// This property stores nothing of its own. The import setter writes DataContext, and the
        /// getter reads it back, giving null if DataContext holds another type.
        /// </summary>
        [Import]
        public GeneralCourseViewModel viewModel
        {
            get
            {
                return DataContext as GeneralCourseViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        public GeneralCourseView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Acts only when the sender is a Button whose Tag is a CourseData, and silently does
        /// nothing otherwise. For example, Name "Soup" and Data "Starter" become "Soup: Starter".
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button != null)
            {
                var dataItem = button.Tag as CourseData;
                if (dataItem != null)
                {
                    try
                    {
                        // Copy both Name and Data to clipboard
                        string dataToCopy = $"{dataItem.Name}: {dataItem.Data}";
                        // A clipboard failure is caught below and shown in a message box instead
                        // of propagating.
                        Clipboard.SetText(dataToCopy);
                        MessageBox.Show("Data copied to clipboard!");
                    }
                    catch (Exception ex)
                    {
                        // Handle any exceptions that occur during the copy process
                        MessageBox.Show("Error copying data: " + ex.Message);
                    }
                }
            }
        }

        public void OnImportsSatisfied()
        {
        }
    }
}

/*
 * Popup for editing one meal course. The constructor builds an AddEditMealCourseViewModel from the
 * window, the MealCoursing item and the event aggregator, and stores it as the DataContext before
 * the XAML is loaded. Saving goes through the view model's SaveMealCourseCommand, while the close
 * button closes the window directly.
 */
using POSApp.Models;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Microsoft.Practices.Prism.Events;

using System.Windows.Threading;
using POSApp.Data.DataModels;

using POSApp.Properties;
using POSApp.Data;
using POSApp.ViewModels;
using System.Drawing.Printing;
using POSApp.Data.DataModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Meal course edit screen.
    /// </summary>
    [Export]
    public partial class EditMealCourseView : Window
    {
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Constructor - Assigned to view from view model.
        /// </summary>
        public EditMealCourseView(MealCoursing mealcourse, IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            // Setting the view model before InitializeComponent means the elements created from
            // XAML already inherit this DataContext.
            viewModel = new AddEditMealCourseViewModel(this, mealcourse,eventAggregator);
            this.InitializeComponent();
        }

        /// <summary>
        /// The getter casts DataContext, so it yields null if anything else replaces it. As an MEF
        /// import, composition by a container can also replace it.
        /// </summary>
        [Import]
        public AddEditMealCourseViewModel viewModel
        {
            get { return this.DataContext as AddEditMealCourseViewModel; }
            set { this.DataContext = value; }
        }
        /// <summary>
        /// Closes the Popup
        /// </summary>
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// Executes the command and saves the data
        /// </summary>

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            viewModel.SaveMealCourseCommand.Execute(null);
           
        }
    }
}

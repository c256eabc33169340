/*
 * Settings view that creates its own MealCoursesViewModel. Each clicked button opens one shared
 * context menu beside it.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;


namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for MealCourses.xaml
    /// </summary>
	[Export]
	public partial class MealCourses : UserControl
	{
        [Import]
        public MealCoursesViewModel viewModel
        {
            get { return DataContext as MealCoursesViewModel; }
            set { DataContext = value; }
        }

        public MealCourses()
		{
			InitializeComponent();

            // If MEF later satisfies the Import, the setter replaces this instance as the
            // DataContext.
            viewModel = new MealCoursesViewModel();
		
		}
    
     
    private void downArrow_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Marking the click handled stops it from bubbling to parent elements.
            e.Handled = true;
            Button thebutton = sender as Button;
            // The cmButton resource is looked up from this control upward. The same menu instance
            // is re-anchored to whichever button was clicked.
            ContextMenu cm = this.FindResource("cmButton") as ContextMenu;
            cm.PlacementTarget = thebutton;
            cm.IsOpen = true;
        }

    }
}

/*
 * Hosts a department management popup for a banquet event. Its view model is built from the event
 * and an optional department collection. When a grid cell edit ends in a text box, the typed text
 * is passed to the view model as the new department. A static helper searches the visual tree for
 * the first descendant of a requested type.
 */
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.EventManager;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Interaction logic for ManageDepartmentPopup.xaml
    /// </summary>
    public partial class ManageDepartmentPopup : Window
    {
        object obj;

        public ManageDepartmentPopup(BanquetEvent eventobj, ObservableCollection<EventTypeDepartment> eventTypeDepartment = null)
        {
            InitializeComponent();
            this.eventobj = eventobj;
            // The view model is set after InitializeComponent, and the bindings re-evaluate when
            // DataContext changes.
            viewModel = new ManageDepartmentPopupViewModel(eventobj, eventTypeDepartment);
        }

        private BanquetEvent eventobj;

        public ManageDepartmentPopupViewModel viewModel
        {
            get { return DataContext as ManageDepartmentPopupViewModel; }
            set { DataContext = value; }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // EditingElement is a TextBox only for text-editing columns; for any other editor the
            // cast gives null and nothing is passed on.
            var newelem = e.EditingElement as TextBox;
            var viewModel = this.DataContext as ManageDepartmentPopupViewModel;
            if (newelem!=null)
            {
                viewModel.NewDepartment = newelem.Text;
            }
        }

        private void txtEditableDept_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Searches depth-first, finishing each child's subtree before moving to the next sibling,
        /// and never tests the parent itself. For example, if the children are A (a Border holding
        /// a TextBox) and then B (a TextBox), the TextBox inside A is returned. Returns null if
        /// there is no match.
        /// </summary>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }
    }
}

using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views
{
    /// <summary>
    /// The categories of the department picked on the register, above the menu items of the
    /// checked category.
    /// </summary>
    [Export]
    public partial class DepartmentSubMenuView : UserControl
    {
        [Import]
        public DepartmentSubMenuViewModel viewModel
        {
            get { return this.DataContext as DepartmentSubMenuViewModel; }
            set { this.DataContext = value; }
        }

        public DepartmentSubMenuView()
        {
            InitializeComponent();
        }
    }
}

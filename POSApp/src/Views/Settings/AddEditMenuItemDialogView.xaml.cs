/*
 * User control with no code of its own; [Export] lets the MEF container create it and supply it on
 * request.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for AddEditMenuItemDialogView.xaml
    /// </summary>
    [Export]
    public partial class AddEditMenuItemDialogView : UserControl
    {
        public AddEditMenuItemDialogView()
        {
            InitializeComponent();
        }
    }
}

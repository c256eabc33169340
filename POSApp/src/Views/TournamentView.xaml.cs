using POSApp.Common;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows;
using POSApp.Data;

namespace POSApp.Views
{
    [Export]
    public partial class TournamentView : UserControl
    {
        /// <summary>
        /// Exported for MEF; it has no imports, so DataContext must be supplied elsewhere.
        /// </summary>
        public TournamentView()
        {
            InitializeComponent();
        }
    }
}

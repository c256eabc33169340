using System.ComponentModel.Composition;
using POSApp.Models;
using POSApp.ViewModels;
using POSApp.Extensions;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for SpecialEventView
    /// </summary>
    [Export]
    public partial class SpecialEventView
    {
        public SpecialEventView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The imported view model lives only in DataContext. The getter returns null when
        /// DataContext holds another type.
        /// </summary>
        [Import]
        public SpecialEventViewModel viewModel
        {
            get { return DataContext as SpecialEventViewModel; }
            set
            {
                DataContext = value;
            }
        }
    }
}

/*
 * Promo-code settings screen, exported through MEF, whose view model arrives by property import
 * and becomes the control's data context.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{  
    [Export]
    public partial class PromoCodeView : UserControl, IPartImportsSatisfiedNotification
    {

        public PromoCodeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The setter assigns DataContext, so bindings start resolving when MEF composes this part;
        /// the getter casts it back and returns null for any other type.
        /// </summary>
        [Import]
        public PromoCodeViewModel viewModel { get => DataContext as PromoCodeViewModel; set => DataContext = value; }

        public void OnImportsSatisfied()
        {

        }
    }
}

/*
 * Hosts the member centers screen, taking its view model from the container and keeping it only as
 * the DataContext; once the container has filled that import, the first radio button is checked.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.Controls;
using Orientation = System.Windows.Controls.Orientation;
using POSApp.ViewModels;
using Microsoft.Practices.ServiceLocation;
using MTSCRANET;
using MTLIB;
using log4net;
using System.Web;
using POSLink;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
namespace POSApp.Views.Members

{
    /// <summary>
    /// Interaction logic for MemberCentersView.xaml
    /// </summary>
    [Export]
    public partial class MemberCentersView : UserControl, IPartImportsSatisfiedNotification
    {

        [Import]
        public POSApp.ViewModels.Members.MemberCentersViewModel viewModel
        {
            get
            {
                return this.DataContext as POSApp.ViewModels.Members.MemberCentersViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public MemberCentersView()
        {
            InitializeComponent();

        }

        /// <summary>
        /// The container calls this after the viewModel import is set, so the radio button is
        /// checked with the view model already bound.
        /// </summary>
        public void OnImportsSatisfied()
        {
            rdBtn1.IsChecked = true;

        }
    }
}

/*
 * Hosts the channel partner rate availability popup, building its view model from the RACK rate
 * and class rule passed in by the caller; the close button dismisses the window.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for ChannelPartnerRateAvailabilityPopupView.xaml
    /// </summary>
    [Export]
    public partial class ChannelPartnerRateAvailabilityPopupView : Window
    {
        public ChannelPartnerRateAvailabilityPopupView(Data.DataModels.Settings.RACKRate rACKRate, Data.DataModels.Settings.ClassRuleInfo classRuleInfo)
        {
            InitializeComponent();
            // The view model is created after InitializeComponent, so bindings resolve only once
            // DataContext is assigned here.
            DataContext = new ChannelPartnerRateAvailabilityPopupViewModel(rACKRate, classRuleInfo);
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

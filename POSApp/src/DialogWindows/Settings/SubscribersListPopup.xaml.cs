/*
 * Code-behind for a dialog that lists the subscribers of a CourseEvent. The parameterised
 * constructor stores the event and builds a SubscribersListPopupViewModel from it as the
 * DataContext. The parameterless constructor only loads the XAML and leaves DataContext unset.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for SubscribersListPopup.xaml
    /// </summary>
    public partial class SubscribersListPopup : Window
    {
        private CourseEvent subscribeEvent;

        public SubscribersListPopup()
        {
            InitializeComponent();
        }

        public SubscribersListPopup(CourseEvent subscribeEvent)
        {
            InitializeComponent();
            SubscribeEvent = subscribeEvent;
            this.DataContext = new SubscribersListPopupViewModel(SubscribeEvent);
        }

        /// <summary>
        /// Setting this later only updates the field; the view model keeps the event it was built
        /// with.
        /// </summary>
        public CourseEvent SubscribeEvent { get => subscribeEvent; set => subscribeEvent = value; }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

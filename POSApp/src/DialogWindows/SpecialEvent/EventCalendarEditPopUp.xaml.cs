/*
 * A window whose shown handlers only close it or start the Windows on-screen keyboard: both the
 * close button and the banquet-details save button call Close, and touching the time picker
 * launches TabTip. A static helper searches the visual tree for the first descendant of a given
 * type.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.EventManager;
using POSApp.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Interaction logic for EventCalendarEditPopUp.xaml
    /// </summary>
    public partial class EventCalendarEditPopUp : Window
    {
        public EventCalendarEditPopUp()
        {
            InitializeComponent();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

            ItemsControl parent = InstructionList;
        }

        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {

        }

        /// <summary>
        /// Searches depth first in child order: each child is tested for type T, and if it is not a
        /// T, that child's subtree is searched before its next sibling. The first match found is
        /// returned, and with no match or no children the result is null.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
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

        private void DownloadBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnSaveBanquetEventDetails_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RadTimePicker_TouchEnter(object sender, TouchEventArgs e)
        {
            // Opens the on-screen touch keyboard from a fixed install path; nothing is started if
            // the file is not there.
            string tabTipPath = @"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe";
            if (System.IO.File.Exists(tabTipPath))
            {
                System.Diagnostics.Process.Start(tabTipPath);
            }
        }
    }
}

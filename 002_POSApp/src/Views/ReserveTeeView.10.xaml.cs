using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data.DataModels;
using POSApp.ViewModels;
using PusherClient;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Net.WebSockets;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using Cursors = System.Windows.Input.Cursors;
using Process = System.Diagnostics.Process;
using Rectangle = System.Windows.Shapes.Rectangle;
using TextBlock = System.Windows.Controls.TextBlock;
using Timer = System.Windows.Forms.Timer;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for ReserveTeeView.xaml
    /// </summary>
    public partial class ReserveTeeView : UserControl, IPartImportsSatisfiedNotification
    {
        private void Add_RadButton_Middle_Scheduler_Click(object sender, RoutedEventArgs e)
        {
            // Same guard as the left button, so the three buttons act alike.
            if (activity != null && !activity.Ended && !isWSopen)
            {
                TeeBookingRadScheduler.InlineEditingMode = TeeInlineEditingMode;
            }
        }
    }
}

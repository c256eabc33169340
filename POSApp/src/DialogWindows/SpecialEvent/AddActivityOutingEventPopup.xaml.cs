/*
 * A popup for adding an activity outing event that sizes itself to most of the monitor it opens
 * on. Saving hands the work to the MEF-imported view model, assigns a new GolfOutingManagerView to
 * a property that raises PropertyChanged, and then closes the window. Touching a time picker
 * starts the on-screen touch keyboard.
 */
using POSApp.ViewModels.EventManager;
using POSApp.Views.EventManager;
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Interaction logic for Add Activity outing Popup.xaml
    /// </summary>
    [Export]
    public partial class AddActivityOutingEventPopup : Window, INotifyPropertyChanged
    {
        private GolfOutingManagerView golfOutingManager;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when a handler is attached; with no subscribers it does nothing.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public AddActivityOutingEventPopup()
        {
            InitializeComponent();
        }
        [Import]
        public AddActivityOutingEventPopupViewModel viewModel
        {
            get
            {
                return this.DataContext as AddActivityOutingEventPopupViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        public GolfOutingManagerView GolfOutingManager
        {
            get
            {
                return golfOutingManager;
            }
            set
            {
                golfOutingManager = value;
                RaisePropertyChanged("GolfOutingManager");
            }
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Picks the monitor under the window's centre point, so the sizing below uses that
            // monitor's working area.
            var screen = System.Windows.Forms.Screen.FromPoint(new System.Drawing.Point((int)(Left + Width / 2.0), (int)(Top + Height / 2)));
            var source = PresentationSource.FromVisual(this);
            double _dpiFactorWidth = 1;
            double _dpiFactorHeight = 1;
            // TransformFromDevice converts device pixels to WPF units. Without a presentation
            // source both factors stay 1, and pixels are used unchanged.
            if (source != null)
            {
                _dpiFactorWidth = source.CompositionTarget.TransformFromDevice.M11;
                _dpiFactorHeight = source.CompositionTarget.TransformFromDevice.M22;
            }
            double width = screen.WorkingArea.Width * _dpiFactorWidth;
            double height = screen.WorkingArea.Height * _dpiFactorHeight;

            // Example at 150% scaling with a 1920×1040 pixel working area: the factors are about
            // 0.667, giving 1280×693.3 units. The window becomes 1216×589.3, offset 32 units from
            // the left edge and 52 from the top edge of the working area.
            this.Width = width * 0.95;
            this.Height = height * 0.85;
            this.Left = screen.WorkingArea.Left * _dpiFactorWidth + (width - this.Width) / 2;
            this.Top = screen.WorkingArea.Top * _dpiFactorHeight + (height - this.Height) / 2;
        }

        private void btnSaveEvent_Click(object sender, RoutedEventArgs e)
        {
            // The view model saves first. The property change and the close happen only after that
            // call returns without throwing.
            viewModel.OnSaveGolfOutinEventDetails();
            GolfOutingManager = new GolfOutingManagerView();
            this.Close();
        }

        private void RadTimePicker_TouchEnter(object sender, System.Windows.Input.TouchEventArgs e)
        {
            // Each touch on a time picker starts the touch keyboard from this fixed path; nothing
            // is started if the executable is missing there.
            string tabTipPath = @"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe";
            if (System.IO.File.Exists(tabTipPath))
            {
                System.Diagnostics.Process.Start(tabTipPath);
            }
        }
    }
}

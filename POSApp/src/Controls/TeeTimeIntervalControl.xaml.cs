/*
 * A user control that exposes a bindable Info dependency property holding a TeeTimeIntervalInfo,
 * which carries the interval's times, edit state and commands.
 */
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Controls
{
    /// <summary>
    /// Interaction logic for TeeTimeIntervalControl.xaml
    /// </summary>
    public partial class TeeTimeIntervalControl : UserControl
    {
        public static readonly DependencyProperty InfoProperty = DependencyProperty.Register("Info", typeof(TeeTimeIntervalInfo), typeof(TeeTimeIntervalControl), new PropertyMetadata(null));

        public TeeTimeIntervalInfo Info
        {
            get { return (TeeTimeIntervalInfo)GetValue(InfoProperty); }
            set { SetValue(InfoProperty, value); }
        }

        public TeeTimeIntervalControl()
        {
            InitializeComponent();
            // Makes the control its own DataContext, so bindings in its XAML resolve against this
            // control and reach the view model through Info.
            this.DataContext = this;
        }
    }
}

// Stand-in for MahApps.Metro.SimpleChildWindow's ChildWindow: in-page content that is shown while IsOpen is true.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.SimpleChildWindow
{
    /// <summary>
    /// Views place it over their own content (usually spanning the grid rows) and open it by
    /// binding or setting IsOpen. It is collapsed while closed. Close() and a change of IsOpen
    /// from true to false raise Closing first; a handler that sets Cancel keeps it open.
    /// </summary>
    public class ChildWindow : ContentControl
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            nameof(Title), typeof(string), typeof(ChildWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(ChildWindow),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

        public static readonly DependencyProperty ShowCloseButtonProperty = DependencyProperty.Register(
            nameof(ShowCloseButton), typeof(bool), typeof(ChildWindow), new PropertyMetadata(false));

        private bool revertingClose;

        public ChildWindow()
        {
            Visibility = Visibility.Collapsed;
        }

        /// <summary>Raised before the child window closes; setting Cancel keeps it open.</summary>
        public event CancelEventHandler Closing;

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public bool ShowCloseButton
        {
            get { return (bool)GetValue(ShowCloseButtonProperty); }
            set { SetValue(ShowCloseButtonProperty, value); }
        }

        /// <summary>Closes the child window unless a Closing handler cancels.</summary>
        public bool Close()
        {
            if (!IsOpen)
            {
                return true;
            }
            SetCurrentValue(IsOpenProperty, false);
            return !IsOpen;
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (ChildWindow)d;
            if (window.revertingClose)
            {
                return;
            }
            if (!(bool)e.NewValue)
            {
                var args = new CancelEventArgs();
                window.Closing?.Invoke(window, args);
                if (args.Cancel)
                {
                    window.revertingClose = true;
                    window.SetCurrentValue(IsOpenProperty, true);
                    window.revertingClose = false;
                    return;
                }
            }
            window.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}

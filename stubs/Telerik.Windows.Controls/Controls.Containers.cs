// Stand-in for Telerik UI for WPF: busy indicator, expander, transition host, wizard and desktop alerts.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace Telerik.Windows.Controls
{
    /// <summary>Shows its content; while IsBusy the content is disabled and the cursor waits.</summary>
    public class RadBusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
            nameof(IsBusy), typeof(bool), typeof(RadBusyIndicator), new PropertyMetadata(false, OnIsBusyChanged));

        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }

        /// <summary>
        /// No busy overlay or progress animation is drawn here, unlike Telerik's indicator, which
        /// covers the content with one while busy.
        /// </summary>
        private static void OnIsBusyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var indicator = (RadBusyIndicator)d;
            bool busy = (bool)e.NewValue;
            if (indicator.Content is UIElement content) content.IsEnabled = !busy;
            indicator.Cursor = busy ? Cursors.Wait : null;
        }
    }

    /// <summary>An expander whose Expanded event carries RadRoutedEventArgs.</summary>
    public class RadExpander : Expander
    {
        public static new readonly RoutedEvent ExpandedEvent = EventManager.RegisterRoutedEvent(
            nameof(Expanded), RoutingStrategy.Bubble, typeof(Telerik.Windows.RadRoutedEventHandler), typeof(RadExpander));

        public new event Telerik.Windows.RadRoutedEventHandler Expanded { add => AddHandler(ExpandedEvent, value); remove => RemoveHandler(ExpandedEvent, value); }

        protected override void OnExpanded()
        {
            base.OnExpanded();
            RaiseEvent(new Telerik.Windows.RadRoutedEventArgs(ExpandedEvent, this));
        }
    }

    /// <summary>
    /// New content replaces the old at once here; Telerik's RadTransitionControl animates a
    /// transition between the old and new content.
    /// </summary>
    public class RadTransitionControl : ContentControl { }

    /// <summary>A page of a wizard: a tab whose content is shown above the page's FooterTemplate.</summary>
    public class WizardPage : TabItem
    {
        public static readonly DependencyProperty FooterTemplateProperty = DependencyProperty.Register(
            nameof(FooterTemplate), typeof(DataTemplate), typeof(WizardPage));

        public DataTemplate FooterTemplate { get => (DataTemplate)GetValue(FooterTemplateProperty); set => SetValue(FooterTemplateProperty, value); }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (FooterTemplate == null) return;
            var body = Content;
            Content = null;
            var footer = new ContentPresenter { ContentTemplate = FooterTemplate };
            footer.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(DataContext)) { Source = this });
            DockPanel.SetDock(footer, Dock.Bottom);
            var panel = new DockPanel();
            panel.Children.Add(footer);
            if (body is UIElement element) panel.Children.Add(element);
            else panel.Children.Add(new ContentPresenter { Content = body });
            Content = panel;
        }
    }

    /// <summary>Shows its WizardPages as tabs named Step 1, Step 2, ...; the first page is shown at the start.</summary>
    public class RadWizard : TabControl
    {
        /// <summary>
        /// Pages change here only by clicking their tabs; there are no Back, Next, Finish or Cancel
        /// buttons, which Telerik's wizard provides for moving between pages.
        /// </summary>
        public RadWizard()
        {
            WizardPages.CollectionChanged += (s, e) =>
            {
                Items.Clear();
                foreach (var page in WizardPages)
                {
                    if (page.Header == null) page.Header = "Step " + (Items.Count + 1);
                    Items.Add(page);
                }
                if (SelectedIndex < 0 && Items.Count > 0) SelectedIndex = 0;
            };
        }

        public ObservableCollection<WizardPage> WizardPages { get; } = new ObservableCollection<WizardPage>();
    }

    public enum AlertScreenPosition
    {
        BottomCenter,
        BottomRight,
    }

    public class RadDesktopAlert : HeaderedContentControl
    {
        /// <summary>Milliseconds the alert stays on screen.</summary>
        public int ShowDuration { get; set; } = 5000;
    }

    /// <summary>Shows each alert in a small popup at its screen position for the alert's ShowDuration.</summary>
    public class RadDesktopAlertManager
    {
        private readonly AlertScreenPosition position;

        public RadDesktopAlertManager() : this(AlertScreenPosition.BottomRight) { }

        public RadDesktopAlertManager(AlertScreenPosition position)
        {
            this.position = position;
        }

        public void ShowAlert(RadDesktopAlert alert) => ShowAlert(alert, true);

        /// <summary>
        /// useAnimation is ignored and the popup just appears and vanishes. Every alert for one
        /// position opens at the same point, so alerts shown together overlap, whereas Telerik's
        /// manager stacks them.
        /// </summary>
        public void ShowAlert(RadDesktopAlert alert, bool useAnimation)
        {
            var panel = new StackPanel { Margin = new Thickness(8), MaxWidth = 320 };
            if (alert.Header != null) panel.Children.Add(new TextBlock { Text = alert.Header.ToString(), FontWeight = FontWeights.Bold });
            panel.Children.Add(new TextBlock { Text = alert.Content?.ToString(), TextWrapping = TextWrapping.Wrap });
            var area = SystemParameters.WorkArea;
            var popup = new Popup
            {
                Child = new Border { Child = panel, Background = System.Windows.Media.Brushes.White, BorderBrush = System.Windows.Media.Brushes.Gray, BorderThickness = new Thickness(1) },
                Placement = PlacementMode.AbsolutePoint,
                HorizontalOffset = position == AlertScreenPosition.BottomCenter ? area.Left + area.Width / 2 - 160 : area.Right - 320,
                VerticalOffset = area.Bottom - 80,
                IsOpen = true,
            };
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(Math.Max(alert.ShowDuration, 1)) };
            timer.Tick += (s, e) => { timer.Stop(); popup.IsOpen = false; };
            timer.Start();
        }
    }
}

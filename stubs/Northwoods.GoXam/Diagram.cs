// Stand-in for Northwoods GoXam's Diagram: shows a model's nodes and links (a simple drawing, no editing tools).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Northwoods.GoXam.Model;

namespace Northwoods.GoXam
{
    /// <summary>
    /// Draws each node that has a Location as a box with its Text, and each link along its route.
    /// After the model or its data change, Links is rebuilt at once and LayoutCompleted follows
    /// on the dispatcher, once per batch of changes. LicenseKey is only stored: no key is ever
    /// accepted, so the diagram always carries an "unlicensed" note.
    /// </summary>
    public class Diagram : Control
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            nameof(Model), typeof(IDiagramModel), typeof(Diagram), new PropertyMetadata(null, OnModelChanged));

        internal static readonly Size NodeSize = new Size(50, 50);

        private readonly List<Link> links = new List<Link>();
        private readonly List<INotifyPropertyChanged> watchedData = new List<INotifyPropertyChanged>();
        private bool layoutPending;

        public Diagram()
        {
            PartManager = new PartManager { Diagram = this };
            Panel = new DiagramPanel(this);
        }

        /// <summary>Raised after the parts have been rebuilt for the current model data.</summary>
        public event EventHandler LayoutCompleted;

        /// <summary>The licence key the application was given. It is stored, never accepted.</summary>
        public static string LicenseKey { get; set; }

        public IDiagramModel Model
        {
            get { return (IDiagramModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public PartManager PartManager { get; }

        public DiagramPanel Panel { get; }

        /// <summary>One Link for each link data object of the model.</summary>
        public IEnumerable<Link> Links
        {
            get { return links; }
        }

        /// <summary>A resource of the application with that key, or the type's default when there is none.</summary>
        public static T FindDefault<T>(string key)
        {
            return Application.Current?.TryFindResource(key) is T value ? value : default(T);
        }

        internal static bool IsLicensed
        {
            get { return false; }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            DrawParts(drawingContext);
            if (!IsLicensed)
            {
                drawingContext.DrawText(MakeText("GoXam stand-in: unlicensed", Brushes.Gray), new Point(4, 4));
            }
        }

        /// <summary>Draws the links and nodes in diagram coordinates.</summary>
        internal void DrawParts(DrawingContext drawingContext)
        {
            var pen = new Pen(Brushes.Black, 2);
            foreach (Link link in links)
            {
                IList<Point> points = link.Route.Points;
                for (int i = 1; i < points.Count; i++)
                {
                    drawingContext.DrawLine(pen, points[i - 1], points[i]);
                }
            }
            var border = new Pen(Brushes.Black, 1);
            foreach (INodeModelData node in NodesWithLocation())
            {
                var box = new Rect(node.Location, NodeSize);
                drawingContext.DrawRectangle(Brushes.White, border, box);
                if (!string.IsNullOrEmpty(node.Text))
                {
                    FormattedText text = MakeText(node.Text, Brushes.Black);
                    drawingContext.DrawText(text, new Point(box.X + (box.Width - text.Width) / 2, box.Y + (box.Height - text.Height) / 2));
                }
            }
        }

        internal IEnumerable<INodeModelData> NodesWithLocation()
        {
            IEnumerable nodes = (Model as IModelSource)?.NodesSource ?? Enumerable.Empty<object>();
            return nodes.OfType<INodeModelData>().Where(n => !double.IsNaN(n.Location.X) && !double.IsNaN(n.Location.Y));
        }

        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var diagram = (Diagram)d;
            if (e.OldValue is IModelSource oldModel)
            {
                oldModel.Changed -= diagram.OnModelDataChanged;
            }
            if (e.NewValue is IModelSource newModel)
            {
                newModel.Changed += diagram.OnModelDataChanged;
            }
            diagram.Rebuild();
        }

        private void OnModelDataChanged(object sender, EventArgs e)
        {
            Rebuild();
        }

        private void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        private void Rebuild()
        {
            foreach (INotifyPropertyChanged data in watchedData)
            {
                data.PropertyChanged -= OnDataPropertyChanged;
            }
            watchedData.Clear();
            links.Clear();
            var model = Model as IModelSource;
            if (model != null)
            {
                foreach (object data in (model.NodesSource ?? Enumerable.Empty<object>()).Cast<object>()
                    .Concat((model.LinksSource ?? Enumerable.Empty<object>()).Cast<object>()))
                {
                    if (data is INotifyPropertyChanged observable)
                    {
                        observable.PropertyChanged += OnDataPropertyChanged;
                        watchedData.Add(observable);
                    }
                }
                foreach (object data in (model.LinksSource ?? Enumerable.Empty<object>()).Cast<object>())
                {
                    var link = new Link { Data = data, Diagram = this };
                    if (data is ILinkModelData linkData && linkData.Points != null)
                    {
                        link.Route.SetPointsQuietly(new List<Point>(linkData.Points));
                    }
                    links.Add(link);
                    PartManager.OnLinkAdded(link);
                }
            }
            InvalidateVisual();
            if (!layoutPending)
            {
                layoutPending = true;
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                {
                    layoutPending = false;
                    LayoutCompleted?.Invoke(this, EventArgs.Empty);
                }));
            }
        }

        private FormattedText MakeText(string text, Brush brush)
        {
            return new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), 12, brush,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }
    }
}

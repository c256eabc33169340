// Stand-in for Northwoods GoXam's DiagramPanel (a Diagram's Panel): the drawn area's bounds and pictures of it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Northwoods.GoXam
{
    public class DiagramPanel
    {
        private readonly Diagram diagram;

        internal DiagramPanel(Diagram diagram)
        {
            this.diagram = diagram;
        }

        /// <summary>The area that holds every located node and every link route; empty when there is nothing.</summary>
        public Rect DiagramBounds
        {
            get
            {
                Rect bounds = Rect.Empty;
                foreach (var node in diagram.NodesWithLocation())
                {
                    bounds.Union(new Rect(node.Location, Diagram.NodeSize));
                }
                foreach (Point point in diagram.Links.SelectMany(l => l.Route.Points))
                {
                    bounds.Union(point);
                }
                return bounds.IsEmpty ? new Rect(0, 0, 0, 0) : bounds;
            }
        }

        /// <summary>
        /// Draws the diagram into a bitmap of bmpSize (at bmpDPI dots per inch), with viewPos at the
        /// top left corner and the drawing scaled by scale, passes it to callback (at once) and
        /// returns it.
        /// </summary>
        public BitmapSource MakeBitmap(Size bmpSize, double bmpDPI, Point viewPos, double scale, Action<BitmapSource> callback)
        {
            double dpi = bmpDPI > 0 ? bmpDPI : 96;
            int width = Math.Max(1, (int)Math.Ceiling(bmpSize.Width * dpi / 96));
            int height = Math.Max(1, (int)Math.Ceiling(bmpSize.Height * dpi / 96));
            var visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.DrawRectangle(Brushes.White, null, new Rect(0, 0, bmpSize.Width, bmpSize.Height));
                context.PushTransform(new ScaleTransform(scale, scale));
                context.PushTransform(new TranslateTransform(-viewPos.X, -viewPos.Y));
                diagram.DrawParts(context);
                context.Pop();
                context.Pop();
            }
            var bitmap = new RenderTargetBitmap(width, height, dpi, dpi, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            callback?.Invoke(bitmap);
            return bitmap;
        }
    }
}

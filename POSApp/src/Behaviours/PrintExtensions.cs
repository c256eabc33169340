/*
 * Prints a WPF Grid by slicing its full laid-out height into page-sized bands. Print optionally
 * shows a PrintDialog and, if printing goes ahead, passes the grid and dialog to ToFixedDocument.
 * That method reads the printer's imageable area and paints each band onto its own FixedPage
 * through a VisualBrush.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Documents;
using System.Printing;

namespace POSApp.Behaviours
{
    public static class PrintExtensions
    {
        public static FixedDocument ToFixedDocument(Grid element, PrintDialog dialog)
        {
            //get capabilities of the printer
            PrintCapabilities capabilities = dialog.PrintQueue.GetPrintCapabilities(dialog.PrintTicket);

            //sizes
            Size pageSize = new Size(dialog.PrintableAreaWidth, dialog.PrintableAreaHeight);
            Size visibleSize = new Size(capabilities.PageImageableArea.ExtentWidth, capabilities.PageImageableArea.ExtentHeight);

            FixedDocument fixedDoc = new FixedDocument();

            //create layout
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            element.Arrange(new Rect(new Point(0, 0), element.DesiredSize));

            //how many pages we need to create
            double totalHeight = element.DesiredSize.Height;
            // One page is created per imageable-height band. For example, a 2500-unit grid with a
            // 1000-unit imageable height gives pages starting at 0, 1000 and 2000, with the last
            // one half filled.
            for (double height = 0; height < totalHeight; height+= visibleSize.Height)
            {
                VisualBrush brush = new VisualBrush(element);
                brush.Stretch = Stretch.None;
                brush.AlignmentX = AlignmentX.Left;
                brush.AlignmentY = AlignmentY.Top;
                brush.ViewboxUnits = BrushMappingMode.Absolute;
                brush.TileMode = TileMode.None;
                // The absolute Viewbox selects the band starting at height. With no stretch and
                // top-left alignment it is drawn at 1:1, and content wider than the imageable
                // width is cut off.
                brush.Viewbox = new Rect(0, height, visibleSize.Width, visibleSize.Height);

                PageContent pageContent = new PageContent();
                FixedPage page = new FixedPage();
                ((IAddChild)pageContent).AddChild(page);
                fixedDoc.Pages.Add(pageContent);

                //set page (paper) size
                page.Width = pageSize.Width;
                page.Height = pageSize.Height;

                //create the grid
                Canvas grid = new Canvas();
                // Offsetting the canvas to the imageable origin places each band inside the area
                // the printer can mark.
                FixedPage.SetLeft(grid, capabilities.PageImageableArea.OriginWidth);
                FixedPage.SetTop(grid, capabilities.PageImageableArea.OriginHeight);
                grid.Width = visibleSize.Width;
                grid.Height = visibleSize.Height;
                grid.Background = brush;

                //add the child
                page.Children.Add(grid);
            }

            return fixedDoc;
        }

        public static void Print(this Grid source, bool showDialog)
        {
            //create the printer dialog
            PrintDialog dialog = new PrintDialog();

            //store the result (if they clicked print or cancel)
            bool? printResult = (showDialog == true) ? dialog.ShowDialog() : true;

            if (printResult.GetValueOrDefault())
            {
                //create document to print from our Grid element
                DocumentViewer viewer = new DocumentViewer();
                viewer.Document = ToFixedDocument(source, dialog);

                // TaskList is the job description passed to the print queue.
                dialog.PrintDocument(viewer.Document.DocumentPaginator, "TaskList");
            }
        }
    }
}

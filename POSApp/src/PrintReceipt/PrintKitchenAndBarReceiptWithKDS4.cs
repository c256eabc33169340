/*
 * Prints one kitchen or bar docket per printer for a group of orders. PrintKitchenCopyMultiple
 * stores the orders, their order details and each detail's preparation rows in fields.
 * PreparePrintableMultiple then finds each detail's printer from the selected course's menu
 * settings and collects the distinct printer identifiers. For every identifier, each installed
 * printer whose name contains it and whose queue is available gets a PrintDocument. Its PrintPage
 * handler, GenerateKitchenReceipt2Multiple, draws a header for the primary order and a section for
 * each order that has items routed to that printer. The handler reads CurrentPrintIdentifier, so
 * that field must be set before Print is called, which the printing loop does.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Printing;
using System.Text.RegularExpressions;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;

namespace POSApp.PrintReceipt
{
    /// <summary>
    /// Fields set by PrintKitchenCopyMultiple are read back by the PrintPage handler it attaches,
    /// so one call's values drive every page that call prints.
    /// </summary>
    public class PrintKitchenAndBarReceiptWithKDS4
    {
        /// <summary>
        /// Static, so all instances share it; the handler sets it to each order in turn and
        /// compares it with PrimaryOrder to decide whether a seat block is drawn.
        /// </summary>
        private static POSOrder POSOrder;
        /// <summary>
        /// Static list of the dictionary's keys; the handler uses it only to test whether the
        /// primary order is among the orders being printed.
        /// </summary>
        private static List<POSOrder> POSOrders;
        /// <summary>
        /// Static; its ID, employee, terminal, tab and table form the docket header, and its
        /// employee and table stop repeats in the sections that follow.
        /// </summary>
        private static POSOrder PrimaryOrder;
        /// <summary>
        /// Free-text instructions for the whole docket; when non-empty they are drawn after the
        /// items of every section that is printed.
        /// </summary>
        private string DocketPreperationInstrcutions;
        /// <summary>
        /// Maps each order to its details and each detail to its preparation rows;
        /// PreparePrintableMultiple writes a printer identifier onto every detail key.
        /// </summary>
        private Dictionary<POSOrder, Dictionary<OrderDetails, List<OrderDetailPreperation>>> OrdersWithOrderDetailsWithPreperations;
        /// <summary>
        /// Distinct printer identifiers in first-seen order, rebuilt on every call.
        /// </summary>
        private List<string> PrinterIdentifiers { get; set; }
        /// <summary>
        /// The identifier being printed; the handler picks items by it and writes it into the
        /// footer.
        /// </summary>
        private string CurrentPrintIdentifier { get; set; }

        /// <summary>
        /// Returns true when at least one Print call finished without throwing. It stays false when
        /// no detail has a printer, when no installed printer name contains an identifier, or when
        /// every matching queue is unavailable or fails. An exception from PreparePrintableMultiple
        /// is not caught here.
        /// </summary>
        public bool PrintKitchenCopyMultiple(POSOrder primaryOrder, Dictionary<POSOrder, Dictionary<OrderDetails, List<OrderDetailPreperation>>> ordersWithOrderDetailsWithPreperations, string docketPreperationInstrcutions)
        {
            PrimaryOrder = primaryOrder;
            OrdersWithOrderDetailsWithPreperations = ordersWithOrderDetailsWithPreperations;
            // Taken once; the handler uses it only to check whether the primary order is in the
            // set.
            POSOrders = ordersWithOrderDetailsWithPreperations.Keys.ToList();
            DocketPreperationInstrcutions = docketPreperationInstrcutions;
            bool isPrinted = false;

            // Must run before the loop: it fills PrinterIdentifiers and stamps each detail's
            // printerIdentifier, which the handler later matches.
            PreparePrintableMultiple();
            if (PrinterIdentifiers.Any())
            {
                LocalPrintServer printServer = new LocalPrintServer();
                var queue = printServer.DefaultPrintQueue;

                var printers = PrinterSettings.InstalledPrinters;
                // Each identifier is tried against every installed printer. An identifier
                // contained in several printer names prints a docket on each of them, and a name
                // that contains two identifiers is printed twice, with different contents.
                foreach (string printerIdentifier in PrinterIdentifiers)
                {
                    // Set before the inner loop because Print raises PrintPage synchronously, and
                    // the handler reads this field to choose which items belong on the page.
                    CurrentPrintIdentifier = printerIdentifier;
                    // check to see if printer is installed (either as a local or a network printer)
                    foreach (string printer in PrinterSettings.InstalledPrinters)
                    {
                        if (printer.IndexOf(printerIdentifier, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            // printer was found in the installed printer list
                            // now check to see if it's available for printing...
                            Match match = Regex.Match(printer, @"(?<machine>\\\\.*?)\\(?<queue>.*)");
                            // Any failure while opening the queue or printing is swallowed so the
                            // remaining printers are still tried; isPrinted is not changed for
                            // that printer.
                            try
                            {
                                PrintQueue pq;

                                // A name such as \\srv\Kitchen splits into machine "\\srv" and
                                // queue "Kitchen", and that server's queue is opened; a name the
                                // pattern does not match is looked up on the local print server.
                                if (match.Success)
                                {
                                    PrintServer ps = new System.Printing.PrintServer(match.Groups["machine"].Value);
                                    pq = ps.GetPrintQueue(match.Groups["queue"].Value);
                                }
                                else
                                {
                                    pq = printServer.GetPrintQueue(printer);
                                }

                                // Queues reporting IsNotAvailable, for example when offline, are
                                // skipped without any error.
                                if (!pq.IsNotAvailable)
                                {
                                    PrintDocument docPrintable = new PrintDocument();
                                    docPrintable.PrinterSettings.PrinterName = printer;
                                    // Each printer gets a new document with the handler attached,
                                    // so every page is drawn for the CurrentPrintIdentifier set at
                                    // that moment.
                                    docPrintable.PrintPage += GenerateKitchenReceipt2Multiple;
                                    docPrintable.Print();
                                    // Set only after Print returns without an exception.
                                    isPrinted = true;
                                }
                            }
                            catch (Exception)
                            {
                                // nothing to do here...
                            }
                        }
                    }
                }
            }

            return isPrinted;
        }

        /// <summary>
        /// Finds each detail's printer through the selected course: the menu holding the item, then
        /// its department and sub-department, whose "Printer" setting becomes the detail's
        /// printerIdentifier. Every detail is reset to null first, so a detail left without a
        /// printer never matches an identifier in the handler.
        /// </summary>
        private void PreparePrintableMultiple()
        {
            PrinterIdentifiers = new List<string>();
            Record course = ApplicationData.Instance.SelectedCourse;
            var courseMenus = course.Menus;
            foreach (var POSOrder in OrdersWithOrderDetailsWithPreperations.Keys)
            {
                foreach (OrderDetails orderDetails in OrdersWithOrderDetailsWithPreperations[POSOrder].Keys)
                {
                    // Cleared first so a value from an earlier call cannot send the item to a
                    // printer that its current settings no longer name.
                    orderDetails.printerIdentifier = null;
                    // Takes the first menu, in course order, that has a sub-category listing a
                    // menu item whose Id equals the detail's CourseFoodItemDetailID.
                    var menu = courseMenus.Where(a => a.SubCategory.Any(b => b.MenuItems.Any(c => orderDetails.CourseFoodItemDetailID == c.Id))).FirstOrDefault();
                    // An item whose menu item is in none of the course menus keeps the null
                    // printer, like an item with no printer.
                    if (menu == null)
                    {
                        continue;
                    }
                    // Single throws if the course has zero or several departments for the menu's
                    // department, and the same holds for the sub-department lookup below; such an
                    // exception ends PrintKitchenCopyMultiple before anything prints.
                    DepartmentNode department = course.Departments.Single(x => x.Department == menu.Department);
                    var tagSetting = department.Settings.FirstOrDefault(s => s.Key == "Tag");
                    var subDepartment = department.SubDepartments.Single(x => x.Id == menu.CategoryID);
                    // Only the first "Printer" setting counts; a missing, empty or whitespace
                    // value leaves the detail without a printer.
                    var printerSetting = subDepartment.Settings.FirstOrDefault(s => s.Key == "Printer");
                    if (printerSetting != null)
                    {
                        var printer = printerSetting.Value;
                        if (!string.IsNullOrWhiteSpace(printer))
                        {
                            orderDetails.printerIdentifier = printer;
                            // Keeps identifiers distinct, so three items routed to "Bar" still
                            // produce one entry and one pass for that printer.
                            if (!PrinterIdentifiers.Contains(printer))
                            {
                                PrinterIdentifiers.Add(printer);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// PrintPage handler that draws one docket for CurrentPrintIdentifier. Layout follows a
        /// single y cursor: each block moves y down by the previous block's height plus spacing,
        /// then sets its own height and spacing, so reordering blocks changes the gaps. The handler
        /// never sets HasMorePages, so each document is one page however long the content is.
        /// </summary>
        [SuppressMessage("ReSharper", "RedundantControlFlowJump")]
        [SuppressMessage("ReSharper", "RedundantJumpStatement")]
        private void GenerateKitchenReceipt2Multiple(object sender, PrintPageEventArgs e)
        {
            Graphics printerGraphics = e.Graphics;
            const string line = "-----------------------------------------------------------------------------------------------";
            string printerName = ((PrintDocument)sender).PrinterSettings.PrinterName;

            #region Printing Options

            var sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            var fontSmall = new Font("Arial", 8, FontStyle.Regular);
            var fontOrderNumber = new Font("Arial Black", 15, FontStyle.Regular);
            var fontHeadingUnderline = new Font("Arial Black", 15, FontStyle.Underline);
            var fontHeadingBold = new Font("Arial Black", 15, FontStyle.Bold);
            var fontNormal = new Font("Verdana", 15, FontStyle.Regular);
            var fontHeadingNormal = new Font("Arial Black", 14, FontStyle.Regular);
            var fontHeadingTableNumberBlack = new Font("Arial Black", 14, FontStyle.Regular);

            // Width used for centred text and full-width notes; item names wrap at 230 wide,
            // starting at x 45.
            int pageWidth = 270;
            int y = 0;
            int height = 0;
            int spacing = 0;
            var rectangle = new Rectangle(0, y, pageWidth, height);

            // Starting from zero, the date is drawn at y 0. The next step gives 0 + 16 + 10 = 26,
            // a blank 10-high band then puts "Table" at 46, and the rule lands at 46 + 10 + 10 =
            // 66.
            y = y + height + spacing;
            height = 16;
            printerGraphics.DrawString(DateTime.Now.ToString("dd MMM yyyy, h:mm tt"), fontNormal, new SolidBrush(Color.Black), 1, y);
            spacing = 10;

            // A rectangle built without a draw call leaves only a blank band; the y arithmetic is
            // what moves the cursor.
            y = y + height + spacing;
            height = 10;
            rectangle = new Rectangle(0, y, pageWidth, height);
            spacing = 10;
            y = y + height + spacing;
            printerGraphics.DrawString("Table", fontHeadingNormal, new SolidBrush(Color.Black), 1, y);
            spacing = 10;

            y = y + height + spacing;
            height = 10;
            rectangle = new Rectangle(0, y, pageWidth, height);
            printerGraphics.DrawString(line, fontSmall, new SolidBrush(Color.Black), rectangle, sf);
            spacing = 10;

            // An ID of zero leaves out the order line. With a non-zero ID that line is drawn at 86
            // and the employee line moves from 86 down to 112.
            if (PrimaryOrder.ID != 0)
            {
                y = y + height + spacing;
                height = 16;
                printerGraphics.DrawString("Order : ", fontHeadingTableNumberBlack, new SolidBrush(Color.Black), 1, y);
                printerGraphics.DrawString(PrimaryOrder.ID.ToString(), fontNormal, new SolidBrush(Color.Black), 77, y + 1);
                spacing = 10;
            }

            y = y + height + spacing;

            var firstOrderCourseUser = "Not specified";
            // Only the first course user is shown. If that user's name is null or empty the line
            // is blank; "Not specified" appears only when there are no users at all.
            if (PrimaryOrder.OrderCourseUsers.Count > 0)
            {
                firstOrderCourseUser = PrimaryOrder.OrderCourseUsers.Select(x => !string.IsNullOrEmpty(x.UserName) ? x.UserName : string.Empty).First();
            }
            height = 16;
            printerGraphics.DrawString("Emp : ", fontHeadingTableNumberBlack, new SolidBrush(Color.Black), 1, y);
            printerGraphics.DrawString(firstOrderCourseUser, fontNormal, new SolidBrush(Color.Black), 63, y + 1);
            spacing = 10;

            y = y + height + spacing;
            height = 16;
            // Terminal title for the header, blank when the current terminal has none.
            string terminalName = !string.IsNullOrEmpty(ApplicationData.Instance.CurrentTerminal.Title) ? ApplicationData.Instance.CurrentTerminal.Title : string.Empty;
            printerGraphics.DrawString("Reg : ", fontHeadingTableNumberBlack, new SolidBrush(Color.Black), 1, y);
            printerGraphics.DrawString(terminalName, fontNormal, new SolidBrush(Color.Black), 58, y + 1);
            spacing = 10;

            if (!string.IsNullOrEmpty(PrimaryOrder.TabName))
            {
                y = y + height + spacing;
                height = 16;
                string tabName = !string.IsNullOrEmpty(PrimaryOrder.TabName) ? PrimaryOrder.TabName : string.Empty;
                printerGraphics.DrawString("Tab : ", fontHeadingTableNumberBlack, new SolidBrush(Color.Black), 1, y);
                printerGraphics.DrawString(tabName, fontNormal, new SolidBrush(Color.Black), 58, y + 1);
                spacing = 10;
            }

            // Stays empty when the primary order has no table, so every later section with a table
            // number shows that number.
            string primaryTableNumber = string.Empty;
            if (!string.IsNullOrEmpty(PrimaryOrder.TableNumber))
            {
                y = y + height + spacing;
                height = 16;
                primaryTableNumber = !string.IsNullOrEmpty(PrimaryOrder.TableNumber) ? PrimaryOrder.TableNumber : string.Empty;
                printerGraphics.DrawString("Table : ", fontHeadingTableNumberBlack, new SolidBrush(Color.Black), 1, y);
                printerGraphics.DrawString(primaryTableNumber, fontNormal, new SolidBrush(Color.Black), 73, y + 1);
                spacing = 10;
            }

            // When the primary order has no section on this printer, because it is not in the
            // dictionary or has nothing printable here, a 50-unit gap is left before the first
            // section instead.
            if (!POSOrders.Contains(PrimaryOrder))
            {
                height = 50;
                y = y + height + spacing;
                rectangle = new Rectangle(0, y, pageWidth, height);
                spacing = 10;
            }
            else
            {
                var preparations = OrdersWithOrderDetailsWithPreperations[PrimaryOrder];
                if (!hasprintableItem(preparations, CurrentPrintIdentifier))
                {
                    height = 50;
                    y = y + height + spacing;
                    rectangle = new Rectangle(0, y, pageWidth, height);
                    spacing = 10;
                }
            }

            #endregion Printing Options

            // One section per order, in the dictionary's enumeration order; orders with nothing
            // for this printer draw nothing. POSOrder is set on every pass, so after the loop it
            // holds the last order.
            foreach (var ordersWithOrderDetailsWithPreperation in OrdersWithOrderDetailsWithPreperations)
            {
                height = 10;
                spacing = 10;
                var order = ordersWithOrderDetailsWithPreperation.Key;
                POSOrder = order;
                var orderDetailsWithOrderDetailPreperations = OrdersWithOrderDetailsWithPreperations[order];

                // A section is opened by a detail with a positive newQuantityToBeSent, but the
                // rows below are chosen by each preparation's Quantity. Only preparations whose
                // Quantity is above zero are drawn.
                if (hasprintableItem(orderDetailsWithOrderDetailPreperations, CurrentPrintIdentifier))
                {
                    // The primary order is already covered by the header, so only other orders get
                    // a "Seat" block, drawn at the current y before the cursor advances.
                    if (POSOrder != PrimaryOrder)
                    {
                        printerGraphics.DrawString("Seat", fontHeadingNormal, new SolidBrush(Color.Black), 1, y);
                        spacing = 10;
                        y = y + height + spacing;
                        height = 10;
                        rectangle = new Rectangle(0, y, pageWidth, height);
                        printerGraphics.DrawString(line, fontSmall, new SolidBrush(Color.Black), rectangle, sf);
                        spacing = 10;

                        if (POSOrder.ID != 0)
                        {
                            y = y + height + spacing;
                            height = 16;
                            string tabName = !string.IsNullOrEmpty(POSOrder.TabName) ? POSOrder.TabName : string.Empty;
                            printerGraphics.DrawString("Order : ", fontHeadingTableNumberBlack, new SolidBrush(Color.Black), 1, y);
                            printerGraphics.DrawString(POSOrder.ID.ToString(), fontNormal, new SolidBrush(Color.Black), 77, y + 1);
                            spacing = 10;
                        }

                        var firstOrderCourseUsr = "Not specified";
                        if (POSOrder.OrderCourseUsers.Count > 0)
                        {
                            firstOrderCourseUsr = POSOrder.OrderCourseUsers.Select(x => !string.IsNullOrEmpty(x.UserName) ? x.UserName : string.Empty).First();
                        }
                        // The employee line, and the table line below, repeat only when they
                        // differ from the primary order's values; the tab line shows whenever the
                        // tab is present.
                        if (firstOrderCourseUsr != firstOrderCourseUser)
                        {
                            y = y + height + spacing;
                            height = 16;
                            printerGraphics.DrawString("Emp : ", fontHeadingTableNumberBlack, new SolidBrush(Color.Black), 1, y);
                            printerGraphics.DrawString(firstOrderCourseUsr, fontNormal, new SolidBrush(Color.Black), 63, y + 1);
                            spacing = 10;
                        }

                        if (!string.IsNullOrEmpty(POSOrder.TabName))
                        {
                            string tabName = !string.IsNullOrEmpty(POSOrder.TabName) ? POSOrder.TabName : string.Empty;
                            y = y + height + spacing;
                            height = 16;
                            printerGraphics.DrawString("Tab : ", fontHeadingTableNumberBlack, new SolidBrush(Color.Black), 1, y);
                            printerGraphics.DrawString(tabName, fontNormal, new SolidBrush(Color.Black), 58, y + 1);
                            spacing = 10;
                        }

                        if (!string.IsNullOrEmpty(POSOrder.TableNumber))
                        {
                            string tableNumber = !string.IsNullOrEmpty(POSOrder.TableNumber) ? POSOrder.TableNumber : string.Empty;

                            if (tableNumber != primaryTableNumber)
                            {
                                y = y + height + spacing;
                                height = 16;
                                printerGraphics.DrawString("Table : ", fontHeadingTableNumberBlack, new SolidBrush(Color.Black), 1, y);
                                printerGraphics.DrawString(tableNumber, fontNormal, new SolidBrush(Color.Black), 73, y + 1);
                                spacing = 10;
                            }
                        }
                    }

                    // Blank band and then the column headings; quantities sit at x 1 and names at
                    // x 45, matching the item rows.
                    y = y + height + spacing;
                    height = 10;
                    rectangle = new Rectangle(0, y, pageWidth, height);
                    spacing = 10;

                    y = y + height + spacing;
                    printerGraphics.DrawString("Qty", fontNormal, new SolidBrush(Color.Black), 1, y);
                    printerGraphics.DrawString("Item & Description", fontNormal, new SolidBrush(Color.Black), 45, y);
                    spacing = 10;

                    y = y + height + spacing;
                    height = 10;
                    rectangle = new Rectangle(0, y, pageWidth, height);
                    printerGraphics.DrawString(line, fontSmall, new SolidBrush(Color.Black), rectangle, sf);
                    spacing = 10;

                    y = y + height + spacing;
                    var courseMenus = ApplicationData.Instance.SelectedCourse.Menus;
                    int printableCount = 0;
                    foreach (var orderDetail in orderDetailsWithOrderDetailPreperations.Keys)
                    {
                        var orderDetailPreperations = orderDetailsWithOrderDetailPreperations[orderDetail];
                        // Only details routed to the printer being drawn are listed; the null
                        // check keeps details without a printer out.
                        if (orderDetail.printerIdentifier != null && orderDetail.printerIdentifier == CurrentPrintIdentifier)
                        {
                            foreach (var detailPreperation in orderDetailPreperations)
                            {
                                // Each preparation row with a positive quantity becomes its own
                                // entry, so a detail with two such rows appears twice, each with
                                // its own quantity and notes.
                                if (detailPreperation.Quantity > 0)
                                {
                                    printableCount++;
                                    int quantity = detailPreperation.Quantity;
                                    height = 0;
                                    printerGraphics.DrawString(quantity.ToString(), fontOrderNumber, new SolidBrush(Color.Black), 1, y);

                                    var itemName = orderDetail.Name.Trim();
                                    RectangleF printSquare = new RectangleF();
                                    printSquare.Location = new Point(45, y);
                                    // The name is measured wrapped to 230 wide, and that height,
                                    // truncated to an int, moves y, so long names push later lines
                                    // down instead of overlapping them.
                                    SizeF stringSize = e.Graphics.MeasureString(itemName, fontOrderNumber, 230, StringFormat.GenericTypographic);
                                    height = (int)stringSize.Height;
                                    printSquare.Size = new Size(230, height);

                                    // Combo items are underlined to set them apart from their
                                    // choices listed below.
                                    if (orderDetail.ComboOrderDetails != null && orderDetail.ComboOrderDetails.Count > 0)
                                    {
                                        printerGraphics.DrawString(itemName, fontHeadingUnderline, new SolidBrush(Color.Black), printSquare);
                                    }
                                    else
                                    {
                                        printerGraphics.DrawString(itemName, fontOrderNumber, new SolidBrush(Color.Black), printSquare);
                                    }
                                    y = y + height; // add height of items name string size
                                    // Each selected option adds 7 + 16 = 23 units and is drawn in
                                    // red, indented to x 20.
                                    foreach (var option in orderDetail.SelectedOptions)
                                    {
                                        spacing = 7;
                                        y = y + spacing;
                                        height = 16;
                                        printerGraphics.DrawString(option.Name.Trim() + "  ", fontNormal, new SolidBrush(Color.Red), 20, y);
                                        y = y + height;
                                    }
                                    if (orderDetail.ComboOrderDetails != null)
                                    {
                                        // Each combo choice adds 20 + 18 = 38 units in bold at x
                                        // 15, followed by its own options in black at 23 units
                                        // each.
                                        foreach (var choice in orderDetail.ComboOrderDetails)
                                        {
                                            spacing = 20;
                                            y = y + spacing;
                                            height = 18;
                                            printerGraphics.DrawString(choice.Name.Trim() + "  ", fontHeadingBold, new SolidBrush(Color.Black), 15, y);
                                            y = y + height;
                                            foreach (var option in choice.SelectedOptions)
                                            {
                                                spacing = 7;
                                                y = y + spacing;
                                                height = 16;
                                                printerGraphics.DrawString(option.Name.Trim() + "  ", fontNormal, new SolidBrush(Color.Black), 20, y);
                                                y = y + height;
                                            }
                                        }
                                    }
                                    // Notes for a preparation row wrap across the full page width,
                                    // and their measured height moves y.
                                    if (!string.IsNullOrEmpty(detailPreperation.PreparationInstructions))
                                    {
                                        spacing = 20;
                                        y = y + spacing;
                                        string prepNotes = detailPreperation.PreparationInstructions.Trim();
                                        RectangleF preparationSquare = new RectangleF();
                                        height = 0;
                                        using (var fnt = new Font("Times New Roman", 14, FontStyle.Italic))
                                        {
                                            preparationSquare.Location = new Point(0, y);
                                            stringSize = e.Graphics.MeasureString(prepNotes, fnt, pageWidth, StringFormat.GenericTypographic);
                                            height = (int)stringSize.Height;
                                            preparationSquare.Size = new Size(pageWidth, height);
                                            e.Graphics.DrawString(prepNotes, fnt, new SolidBrush(Color.Black), preparationSquare);
                                            y = y + height;
                                        }
                                    }
                                    // A 20-unit gap closes every item entry.
                                    spacing = 20;
                                    y = y + spacing;
                                }
                            }
                        }
                    }

                    // Docket-wide instructions sit inside each order's section, so a docket with
                    // two printed sections shows them twice.
                    if (!string.IsNullOrEmpty(DocketPreperationInstrcutions))
                    {
                        height = 10;
                        printerGraphics.DrawString("Instructions", fontHeadingNormal, new SolidBrush(Color.Black), 1, y);
                        spacing = 10;

                        y = y + height + spacing;
                        height = 10;
                        rectangle = new Rectangle(0, y, pageWidth, height);
                        printerGraphics.DrawString(line, fontSmall, new SolidBrush(Color.Black), rectangle, sf);
                        spacing = 10;

                        y = y + height + spacing;
                        string prepNotes = DocketPreperationInstrcutions.Trim();
                        RectangleF preparationSquare = new RectangleF();
                        height = 0;
                        using (var fnt = new Font("Times New Roman", 14, FontStyle.Italic))
                        {
                            preparationSquare.Location = new Point(0, y);
                            SizeF stringSize = e.Graphics.MeasureString(prepNotes, fnt, pageWidth, StringFormat.GenericTypographic);
                            height = (int)stringSize.Height;
                            preparationSquare.Size = new Size(pageWidth, height);
                            e.Graphics.DrawString(prepNotes, fnt, new SolidBrush(Color.Black), preparationSquare);
                        }
                        spacing = 10;

                        y = y + height + spacing;
                        height = 10;
                        rectangle = new Rectangle(0, y, pageWidth, height);
                    }

                    // The gap before the next order's section; the loop resets height and spacing
                    // to 10 when it starts that section.
                    y = y + height + spacing;
                    height = 20;
                    rectangle = new Rectangle(0, y, pageWidth, height);
                    spacing = 10;
                }
            }

            // The footer names the printer identifier this copy was made for, then adds a centred
            // closing line below it.
            height = 10;
            spacing = 10;
            y = y + height + spacing;
            rectangle = new Rectangle(0, y, pageWidth, height);
            printerGraphics.DrawString("--- " + CurrentPrintIdentifier + " Copy ---", fontSmall, new SolidBrush(Color.Black), rectangle, sf);

            spacing = 8;
            y = y + height + spacing;
            height = 10;
            rectangle = new Rectangle(0, y, pageWidth, height);
            printerGraphics.DrawString("*** Powered by Fairway Suite ***", fontSmall, new SolidBrush(Color.Black), rectangle, sf);

            spacing = 10;
        }

        /// <summary>
        /// Returns true as soon as one detail is routed to currentPrintidentifier and has a
        /// positive newQuantityToBeSent, and false for an empty dictionary. Preparation rows are
        /// not checked here.
        /// </summary>
        private bool hasprintableItem(Dictionary<OrderDetails,List<OrderDetailPreperation>> order, string currentPrintidentifier)
        {
            var hasPrintableItem = false;
            foreach (var orderDetails in order.Keys)
            {
                if (orderDetails.printerIdentifier != null && orderDetails.printerIdentifier == currentPrintidentifier && orderDetails.newQuantityToBeSent > 0)
                {
                    hasPrintableItem = true;
                    break;
                }
            }
            return hasPrintableItem;
        }
    }
}

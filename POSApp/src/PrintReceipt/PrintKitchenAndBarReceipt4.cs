/*
 * Prints kitchen and bar tickets for a group of orders, with one ticket per printer identifier
 * taken from the sub-department settings of the order items. PrintKitchenCopyMultiple stores the
 * primary order and the order list in static fields. PreparePrintableMultiple then tags each item
 * with its printer identifier and the quantity not yet sent. For each identifier, every installed
 * printer whose name contains it gets a page drawn by GenerateKitchenReceipt2Multiple, which reads
 * the static fields and CurrentPrintIdentifier to choose the orders and items to draw. Once at
 * least one printer for an identifier has printed, PostPrintingMultiple marks those items as sent
 * and logs a preparation record for each.
 */
using System;
using System.Collections.Generic;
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
	public class PrintKitchenAndBarReceipt4
	{
		/// <summary>
		/// Distinct printer identifiers in the order items first name them, rebuilt from scratch on
		/// each PreparePrintableMultiple call.
		/// </summary>
		private List<string> PrinterIdentifiers
		{
			get;
			set;
		}

		/// <summary>
		/// The identifier being printed right now; the page handler compares each item's
		/// printerIdentifier against it to decide what goes on the page.
		/// </summary>
		private string CurrentPrintIdentifier
		{
			get;
			set;
		}

		/// <summary>
		/// Static, so it is shared by every instance; the page handler points it at each order in
		/// turn while drawing.
		/// </summary>
		private static POSOrder POSOrder;

		/// <summary>
		/// Set at the start of PrintKitchenCopyMultiple and read by the page handler and
		/// PostPrintingMultiple; being static, a call on one instance replaces it for all
		/// instances.
		/// </summary>
		private static List<POSOrder> POSOrders;

		private static POSOrder PrimaryOrder;

		/// <summary>
		/// Returns true if any page was sent to any printer, and false when no item needs sending
		/// or no matching printer was available and printed.
		/// </summary>
		public bool PrintKitchenCopyMultiple(POSOrder primaryOrder, List<POSOrder> orders)
		{
			PrimaryOrder = primaryOrder;
			POSOrders = orders;
			bool result = false;
			PreparePrintableMultiple(orders);
			// An empty list means no item has both a configured printer and an unsent quantity, so
			// nothing prints and false is returned.
			if (PrinterIdentifiers.Any())
			{
				LocalPrintServer localPrintServer = new LocalPrintServer();
				PrintQueue defaultPrintQueue = localPrintServer.DefaultPrintQueue;
				_ = PrinterSettings.InstalledPrinters;
				foreach (string printerIdentifier in PrinterIdentifiers)
				{
					bool printed = false;
					CurrentPrintIdentifier = printerIdentifier;
					// Matching is a case-insensitive substring test, so one identifier can reach
					// several printers: "kitchen" matches both "Kitchen 1" and "\\srv\Kitchen2",
					// and each of them gets its own copy.
					foreach (string item in PrinterSettings.InstalledPrinters)
					{
						if (item.IndexOf(printerIdentifier, StringComparison.OrdinalIgnoreCase) < 0)
						{
							continue;
						}
						// Splits a network printer name of the form \\machine\queue: for
						// "\\srv\Kitchen" the machine is "\\srv" and the queue is "Kitchen". Names
						// that don't match are looked up on the local print server.
						Match match = Regex.Match(item, "(?<machine>\\\\\\\\.*?)\\\\(?<queue>.*)");
						// Any exception while opening the queue or printing is caught and dropped;
						// the loop moves on to the next installed printer, and this one does not
						// count as printed.
						try
						{
							PrintQueue printQueue = ((!match.Success) ? localPrintServer.GetPrintQueue(item) : new PrintServer(match.Groups["machine"].Value).GetPrintQueue(match.Groups["queue"].Value));
							// A queue that reports itself not available is skipped and does not
							// count as printed.
							if (!printQueue.IsNotAvailable)
							{
								PrintDocument printDocument = new PrintDocument
								{
									PrinterSettings =
									{
										PrinterName = item
									}
								};
								// The handler reads CurrentPrintIdentifier and the static order
								// fields, which are set above, before Print is called.
								printDocument.PrintPage += GenerateKitchenReceipt2Multiple;
								printDocument.Print();
								result = true;
								printed = true;
							}
						}
						catch (Exception)
						{
						}
					}
					// Items are marked as sent once per identifier, after all its matching
					// printers have been tried, and only if at least one of them printed.
					// Otherwise the items keep their unsent quantity for the next call.
					if (printed)
					{
						PostPrintingMultiple(printerIdentifier);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Resets every item's printer identifier and unsent quantity, then sets both again for
		/// items that have a printer and a quantity not yet sent. This must run before printing,
		/// because the page handler and PostPrintingMultiple rely only on these two item fields.
		/// </summary>
		private void PreparePrintableMultiple(List<POSOrder> orders)
		{
			PrinterIdentifiers = new List<string>();
			Record selectedCourse = ApplicationData.Instance.SelectedCourse;
			IEnumerable<Menu> menus = selectedCourse.Menus;
			foreach (POSOrder order in orders)
			{
				foreach (OrderDetails item in order.Items)
				{
					item.newQuantityToBeSent = 0;
					item.printerIdentifier = null;
					// The item's menu is found through the menu item whose Id matches
					// CourseFoodItemDetailID. If no menu matches, the item is skipped with a null
					// printer and zero, like an item with no printer.
					Menu menu = menus.Where((Menu a) => a.SubCategory.Any((SubCategory b) => b.MenuItems.Any((MenuItem c) => c.Id == item.CourseFoodItemDetailID))).FirstOrDefault();
					if (menu == null)
					{
						continue;
					}
					// Single throws if the menu's department appears zero times or several times
					// in the course, and the sub-department lookup below behaves the same way.
					// Neither exception is caught here, so it leaves PrintKitchenCopyMultiple.
					DepartmentNode department = selectedCourse.Departments.Single((DepartmentNode x) => x.Department == menu.Department);
					department.Settings.FirstOrDefault((DepartmentSettingInfo s) => s.Key == "Tag");
					// The identifier comes from the "Printer" setting of the sub-department whose
					// Id equals the menu's CategoryID. A missing setting gives null, and the item
					// is not queued.
					string printer = (from x in department.SubDepartments
						where x.Id == menu.CategoryID
						select x).Single().Settings.FirstOrDefault((DepartmentSettingInfo s) => s.Key == "Printer")?.Value;
					// Only items with a printer and a shortfall are queued. With ItemQuantity 5
					// and 2 already sent, newQuantityToBeSent is 3. With 2 of 2 already sent, the
					// item stays at zero and does not print.
					if (!string.IsNullOrWhiteSpace(printer) && item.itemQuantityAlreadySentToKitchen < item.ItemQuantity)
					{
						item.printerIdentifier = printer;
						item.newQuantityToBeSent = item.ItemQuantity - item.itemQuantityAlreadySentToKitchen;
						if (!PrinterIdentifiers.Contains(printer))
						{
							PrinterIdentifiers.Add(printer);
						}
					}
				}
			}
		}

		/// <summary>
		/// Draws one ticket page for CurrentPrintIdentifier using a running y offset. height is the
		/// last row's height and spacing is the gap after it, so y = y + height + spacing moves
		/// below that row. For example, the date is drawn at y 0 with height 16, and spacing 10
		/// moves y to 26. With height 10 and spacing 10, "Table" then lands at 46 and the divider
		/// at 66.
		/// </summary>
		private void GenerateKitchenReceipt2Multiple(object sender, PrintPageEventArgs e)
		{
			Graphics graphics = e.Graphics;
			string printReceiptDivider = "-----------------------------------------------------------------------------------------------";
			string printerName = ((PrintDocument)sender).PrinterSettings.PrinterName;
			StringFormat format = new StringFormat
			{
				Alignment = StringAlignment.Center,
				LineAlignment = StringAlignment.Center
			};
			new Font("Arial Narrow", 8f);
			Font smallFont = new Font("Arial", 8f, FontStyle.Regular);
			Font itemFont = new Font("Arial Black", 15f, FontStyle.Regular);
			Font comboItemFont = new Font("Arial Black", 15f, FontStyle.Underline);
			Font comboDetailFont = new Font("Arial Black", 15f, FontStyle.Bold);
			Font valueFont = new Font("Verdana", 15f, FontStyle.Regular);
			Font headerFont = new Font("Arial Black", 14f, FontStyle.Regular);
			Font labelFont = new Font("Arial Black", 14f, FontStyle.Regular);
			new Font("Arial", 15f, FontStyle.Regular);
			// Ticket width in page units: item names wrap at 230 starting from x 45, while
			// instructions and dividers use this full width.
			int width = 270;
			int y = 0;
			int height = 0;
			int spacing = 0;
			Rectangle layoutRectangle = new Rectangle(0, y, width, height);
			y = y + height + spacing;
			height = 16;
			graphics.DrawString(DateTime.Now.ToString("dd MMM yyyy, h:mm tt"), valueFont, new SolidBrush(Color.Black), 1f, y);
			spacing = 10;
			y = y + height + spacing;
			height = 10;
			layoutRectangle = new Rectangle(0, y, width, height);
			spacing = 10;
			y = y + height + spacing;
			graphics.DrawString("Table", headerFont, new SolidBrush(Color.Black), 1f, y);
			spacing = 10;
			y = y + height + spacing;
			height = 10;
			layoutRectangle = new Rectangle(0, y, width, height);
			graphics.DrawString(printReceiptDivider, smallFont, new SolidBrush(Color.Black), layoutRectangle, format);
			spacing = 10;
			// An order ID of 0 leaves out the Order line.
			if (PrimaryOrder.ID != 0L)
			{
				y = y + height + spacing;
				height = 16;
				graphics.DrawString("Order : ", labelFont, new SolidBrush(Color.Black), 1f, y);
				graphics.DrawString(PrimaryOrder.ID.ToString(), valueFont, new SolidBrush(Color.Black), 77f, y + 1);
				spacing = 10;
			}
			y += height + spacing;
			string primaryEmployee = "Not specified";
			// Shows the first course user's name, or a blank value when that name is empty; "Not
			// specified" appears only when there are no course users at all.
			if (PrimaryOrder.OrderCourseUsers.Count > 0)
			{
				primaryEmployee = PrimaryOrder.OrderCourseUsers.Select((OrderCourseUser x) => (!string.IsNullOrEmpty(x.UserName)) ? x.UserName : string.Empty).First();
			}
			height = 16;
			graphics.DrawString("Emp : ", labelFont, new SolidBrush(Color.Black), 1f, y);
			graphics.DrawString(primaryEmployee, valueFont, new SolidBrush(Color.Black), 63f, y + 1);
			spacing = 10;
			y = y + height + spacing;
			height = 16;
			string registerTitle = ((!string.IsNullOrEmpty(ApplicationData.Instance.CurrentTerminal.Title)) ? ApplicationData.Instance.CurrentTerminal.Title : string.Empty);
			graphics.DrawString("Reg : ", labelFont, new SolidBrush(Color.Black), 1f, y);
			graphics.DrawString(registerTitle, valueFont, new SolidBrush(Color.Black), 58f, y + 1);
			spacing = 10;
			if (!string.IsNullOrEmpty(PrimaryOrder.TabName))
			{
				y = y + height + spacing;
				height = 16;
				string tabName = ((!string.IsNullOrEmpty(PrimaryOrder.TabName)) ? PrimaryOrder.TabName : string.Empty);
				graphics.DrawString("Tab : ", labelFont, new SolidBrush(Color.Black), 1f, y);
				graphics.DrawString(tabName, valueFont, new SolidBrush(Color.Black), 58f, y + 1);
				spacing = 10;
			}
			// Stays empty when the primary order has no table, so any seat with a table number
			// shows its own Table line below.
			string primaryTable = string.Empty;
			if (!string.IsNullOrEmpty(PrimaryOrder.TableNumber))
			{
				y = y + height + spacing;
				height = 16;
				primaryTable = ((!string.IsNullOrEmpty(PrimaryOrder.TableNumber)) ? PrimaryOrder.TableNumber : string.Empty);
				graphics.DrawString("Table : ", labelFont, new SolidBrush(Color.Black), 1f, y);
				graphics.DrawString(primaryTable, valueFont, new SolidBrush(Color.Black), 73f, y + 1);
				spacing = 10;
			}
			// When the primary order has nothing for this printer, or is not one of the printed
			// orders, a 60-unit blank gap (height 50 plus spacing 10) is left before the seat
			// sections.
			if (!hasprintableItem(PrimaryOrder, CurrentPrintIdentifier, printerName) || !POSOrders.Contains(PrimaryOrder))
			{
				height = 50;
				y = y + height + spacing;
				layoutRectangle = new Rectangle(0, y, width, height);
				spacing = 10;
			}
			// Each order with at least one item for this identifier gets its own section. The
			// primary order's header details were already drawn above, so only the other orders
			// get a Seat header.
			foreach (POSOrder order in POSOrders)
			{
				POSOrder = order;
				height = 10;
				spacing = 10;
				if (!hasprintableItem(order, CurrentPrintIdentifier, printerName))
				{
					continue;
				}
				if (POSOrder != PrimaryOrder)
				{
					graphics.DrawString("Seat", headerFont, new SolidBrush(Color.Black), 1f, y);
					spacing = 10;
					y = y + height + spacing;
					height = 10;
					layoutRectangle = new Rectangle(0, y, width, height);
					graphics.DrawString(printReceiptDivider, smallFont, new SolidBrush(Color.Black), layoutRectangle, format);
					spacing = 10;
					if (POSOrder.ID != 0L)
					{
						y = y + height + spacing;
						height = 16;
						_ = (string.IsNullOrEmpty(POSOrder.TabName) ? string.Empty : POSOrder.TabName);
						graphics.DrawString("Order : ", labelFont, new SolidBrush(Color.Black), 1f, y);
						graphics.DrawString(POSOrder.ID.ToString(), valueFont, new SolidBrush(Color.Black), 77f, y + 1);
						spacing = 10;
					}
					string employee = "Not specified";
					if (POSOrder.OrderCourseUsers.Count > 0)
					{
						employee = POSOrder.OrderCourseUsers.Select((OrderCourseUser x) => (!string.IsNullOrEmpty(x.UserName)) ? x.UserName : string.Empty).First();
					}
					// A seat's employee line, and its table line further down, are drawn only when
					// they differ from the primary order's values. A seat's tab line is drawn
					// whenever it has one.
					if (employee != primaryEmployee)
					{
						y = y + height + spacing;
						height = 16;
						graphics.DrawString("Emp : ", labelFont, new SolidBrush(Color.Black), 1f, y);
						graphics.DrawString(employee, valueFont, new SolidBrush(Color.Black), 63f, y + 1);
						spacing = 10;
					}
					if (!string.IsNullOrEmpty(POSOrder.TabName))
					{
						string seatTabName = ((!string.IsNullOrEmpty(POSOrder.TabName)) ? POSOrder.TabName : string.Empty);
						y = y + height + spacing;
						height = 16;
						graphics.DrawString("Tab : ", labelFont, new SolidBrush(Color.Black), 1f, y);
						graphics.DrawString(seatTabName, valueFont, new SolidBrush(Color.Black), 58f, y + 1);
						spacing = 10;
					}
					if (!string.IsNullOrEmpty(POSOrder.TableNumber))
					{
						string seatTable = ((!string.IsNullOrEmpty(POSOrder.TableNumber)) ? POSOrder.TableNumber : string.Empty);
						if (seatTable != primaryTable)
						{
							y = y + height + spacing;
							height = 16;
							graphics.DrawString("Table : ", labelFont, new SolidBrush(Color.Black), 1f, y);
							graphics.DrawString(seatTable, valueFont, new SolidBrush(Color.Black), 73f, y + 1);
							spacing = 10;
						}
					}
				}
				y = y + height + spacing;
				height = 10;
				layoutRectangle = new Rectangle(0, y, width, height);
				spacing = 10;
				y = y + height + spacing;
				graphics.DrawString("Qty", valueFont, new SolidBrush(Color.Black), 1f, y);
				graphics.DrawString("Item & Description", valueFont, new SolidBrush(Color.Black), 45f, y);
				spacing = 10;
				y = y + height + spacing;
				height = 10;
				layoutRectangle = new Rectangle(0, y, width, height);
				graphics.DrawString(printReceiptDivider, smallFont, new SolidBrush(Color.Black), layoutRectangle, format);
				spacing = 10;
				y = y + height + spacing;
				_ = ApplicationData.Instance.SelectedCourse.Menus;
				int itemCount = 0;
				foreach (OrderDetails item in POSOrder.Items)
				{
					// Uses the same test as hasprintableItem. The quantity printed is the unsent
					// part, not the full order quantity.
					if (item.printerIdentifier == null || !(item.printerIdentifier == CurrentPrintIdentifier) || item.newQuantityToBeSent <= 0)
					{
						continue;
					}
					itemCount++;
					int newQuantityToBeSent = item.newQuantityToBeSent;
					height = 0;
					graphics.DrawString(newQuantityToBeSent.ToString(), itemFont, new SolidBrush(Color.Black), 1f, y);
					string itemName = item.Name.Trim();
					RectangleF itemRectangle = default(RectangleF);
					itemRectangle.Location = new Point(45, y);
					// The height is measured at width 230, so a name that wraps onto two lines
					// pushes the rows below it down by its full measured height.
					SizeF sizeF = e.Graphics.MeasureString(itemName, itemFont, 230, StringFormat.GenericTypographic);
					height = (int)sizeF.Height;
					itemRectangle.Size = new Size(230, height);
					// Combo parents are underlined, and their combo detail lines below are bold
					// and indented at x 15.
					if (item.ComboOrderDetails != null && item.ComboOrderDetails.Count > 0)
					{
						graphics.DrawString(itemName, comboItemFont, new SolidBrush(Color.Black), itemRectangle);
					}
					else
					{
						graphics.DrawString(itemName, itemFont, new SolidBrush(Color.Black), itemRectangle);
					}
					y += height;
					// Each selected option is drawn in red at x 20, with 7 units of space before
					// it and 16 for its row.
					foreach (MenuOption selectedOption in item.SelectedOptions)
					{
						spacing = 7;
						y += spacing;
						height = 16;
						graphics.DrawString(selectedOption.Name.Trim() + "  ", valueFont, new SolidBrush(Color.Red), 20f, y);
						y += height;
					}
					if (item.ComboOrderDetails != null)
					{
						foreach (ComboOrderDetail comboOrderDetail in item.ComboOrderDetails)
						{
							spacing = 20;
							y += spacing;
							height = 18;
							graphics.DrawString(comboOrderDetail.Name.Trim() + "  ", comboDetailFont, new SolidBrush(Color.Black), 15f, y);
							y += height;
							foreach (MenuOption comboOption in comboOrderDetail.SelectedOptions)
							{
								spacing = 7;
								y += spacing;
								height = 16;
								graphics.DrawString(comboOption.Name.Trim() + "  ", valueFont, new SolidBrush(Color.Black), 20f, y);
								y += height;
							}
						}
					}
					// Item instructions are measured at the full width, so long text wraps and y
					// advances by the measured height.
					if (!string.IsNullOrEmpty(item.PreparationInstructions))
					{
						spacing = 20;
						y += spacing;
						string itemInstructions = item.PreparationInstructions.Trim();
						RectangleF instructionRectangle = default(RectangleF);
						height = 0;
						using (Font instructionFont = new Font("Times New Roman", 14f, FontStyle.Italic))
						{
							instructionRectangle.Location = new Point(0, y);
							sizeF = e.Graphics.MeasureString(itemInstructions, instructionFont, width, StringFormat.GenericTypographic);
							height = (int)sizeF.Height;
							instructionRectangle.Size = new Size(width, height);
							graphics.DrawString(itemInstructions, instructionFont, new SolidBrush(Color.Black), instructionRectangle);
							y += height;
						}
					}
					// Adds 20 units of space between consecutive items.
					spacing = 20;
					y += spacing;
				}
				// Order-level instructions get their own heading and divider after the order's
				// items, wrapped at the full width.
				if (!string.IsNullOrEmpty(POSOrder.PreparationInstructions))
				{
					height = 10;
					graphics.DrawString("Instructions", headerFont, new SolidBrush(Color.Black), 1f, y);
					spacing = 10;
					y = y + height + spacing;
					height = 10;
					layoutRectangle = new Rectangle(0, y, width, height);
					graphics.DrawString(printReceiptDivider, smallFont, new SolidBrush(Color.Black), layoutRectangle, format);
					spacing = 10;
					y = y + height + spacing;
					string orderInstructions = POSOrder.PreparationInstructions.Trim();
					RectangleF orderInstructionRectangle = default(RectangleF);
					height = 0;
					using (Font orderInstructionFont = new Font("Times New Roman", 14f, FontStyle.Italic))
					{
						orderInstructionRectangle.Location = new Point(0, y);
						SizeF sizeF = e.Graphics.MeasureString(orderInstructions, orderInstructionFont, width, StringFormat.GenericTypographic);
						height = (int)sizeF.Height;
						orderInstructionRectangle.Size = new Size(width, height);
						graphics.DrawString(orderInstructions, orderInstructionFont, new SolidBrush(Color.Black), orderInstructionRectangle);
					}
					spacing = 10;
					y = y + height + spacing;
					height = 10;
					layoutRectangle = new Rectangle(0, y, width, height);
				}
				// Leaves a gap after each order section; height is then set to 20, which widens
				// the step the next section takes.
				y = y + height + spacing;
				height = 20;
				layoutRectangle = new Rectangle(0, y, width, height);
				spacing = 10;
			}
			height = 10;
			spacing = 10;
			y = y + height + spacing;
			layoutRectangle = new Rectangle(0, y, width, height);
			// The footer names the identifier, which tells staff which station the copy belongs
			// to.
			graphics.DrawString("--- " + CurrentPrintIdentifier + " Copy ---", smallFont, new SolidBrush(Color.Black), layoutRectangle, format);
			spacing = 8;
			y = y + height + spacing;
			height = 10;
			layoutRectangle = new Rectangle(0, y, width, height);
			graphics.DrawString("*** Powered by EllaRex ***", smallFont, new SolidBrush(Color.Black), layoutRectangle, format);
			spacing = 10;
		}

		/// <summary>
		/// True when any item of the order is tagged for the given identifier with a positive
		/// unsent quantity. Every item is checked even after a match, with the same result.
		/// </summary>
		private bool hasprintableItem(POSOrder order, string currentPrintidentifier, string printerName)
		{
			bool hasItem = false;
			foreach (OrderDetails item in order.Items)
			{
				if (item.printerIdentifier != null && item.printerIdentifier == currentPrintidentifier && item.newQuantityToBeSent > 0)
				{
					hasItem = true;
				}
			}
			return hasItem;
		}

		/// <summary>
		/// Runs after a successful print for one identifier, across every order in POSOrders. Each
		/// printed item has itemQuantityAlreadySentToKitchen raised to its full ItemQuantity, so
		/// the next PreparePrintableMultiple finds no shortfall. Each also gets a preparation
		/// record whose Quantity is the amount just printed.
		/// </summary>
		private void PostPrintingMultiple(string printIdentifier)
		{
			foreach (POSOrder order in POSOrders)
			{
				foreach (OrderDetails item in order.Items)
				{
					if (item.printerIdentifier == printIdentifier && item.newQuantityToBeSent > 0)
					{
						item.itemQuantityAlreadySentToKitchen = item.ItemQuantity;
						// The new record has OrderDetailId 0 and uses UTC for both timestamps.
						OrderDetailPreperation preparation = new OrderDetailPreperation
						{
							OrderDetailId = 0L,
							Quantity = item.newQuantityToBeSent,
							UpdatedAt = DateTime.UtcNow,
							CreatedAt = DateTime.UtcNow
						};
						// The collection is created on first use, so an item with no earlier
						// preparations can still record one.
						if (item.OrderDetailPreperations == null)
						{
							item.OrderDetailPreperations = new System.Collections.ObjectModel.ObservableCollection<OrderDetailPreperation>();
						}
						item.OrderDetailPreperations.Add(preparation);
					}
				}
			}
		}
	}
}

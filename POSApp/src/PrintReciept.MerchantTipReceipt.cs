/*
 * Draws a single merchant-copy receipt onto a print page for the current order held in
 * POSOrderData. The store header, order details, itemized lines, totals, tip, footer and copy
 * label are drawn top to bottom in that order. A running vertical cursor y moves down after each
 * row by the row height plus a gap (yMargin). Each row's position depends on everything drawn
 * above it, so inserting, removing or reordering a block shifts every later row. Settings from
 * ApplicationData.Instance decide whether discounts and menu modifiers appear, and the sequence
 * counter and item counter carry across all item loops.
 */
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Data.Repository;
using POSApp.Models;
using POSLink;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;

namespace POSApp
{
    public partial class PrintReciept
    {
        /// <summary>
        /// PrintPage handler that draws the whole receipt in one pass. It never sets
        /// e.HasMorePages, so everything goes on one page, however far y grows. Positions are in
        /// the Graphics object's page units. X values such as 5, 20, 190 and 230 are fixed column
        /// positions for number, name, quantity and price, so wider text in one column can run into
        /// the next.
        /// </summary>
        private void generateMerchantTipReceipt(object sender, PrintPageEventArgs e)
        {
            // Used only as a sign multiplier for the order-level discount further down, so that
            // the discount prints as a negative amount.
            var transactionAmount = -1;
            Graphics g = e.Graphics;
            // Separator row, drawn centered inside a full-width rectangle between the receipt's
            // sections.
            string text = "-----------------------------------------------------------------------------------------------";
            // Center alignment on both axes for every row drawn into the full-width headerRec
            // rectangle: the header lines, separators, "Your Order", the footer text and the copy
            // label.
            StringFormat drawFormat = new StringFormat();
            drawFormat.Alignment = StringAlignment.Center;
            drawFormat.LineAlignment = StringAlignment.Center;
            Font Cfont = new Font("Arial Narrow", 8);
            Font font = new Font("Arial", 8, FontStyle.Regular);
            Font unit = new Font("Arial", 8, FontStyle.Underline);
            Font italic = new Font("Arial", 8, FontStyle.Italic);

            // Layout state for the rest of the method: y is the top of the next row, height is the
            // current row's height, and yMargin is the gap added after it. Most steps reset height
            // and yMargin before use, because the wrapped-text blocks change height to a measured
            // value.
            int width = SlipWidth;
            int y = 5;
            int height = 10;
            int yMargin = 3;
            // Fetched once so each tee booking below can look up its course by CourseId in
            // club.Courses.
            var club = DataAccess.GetClub();
            Rectangle headerRec = new Rectangle(0, y, width, height);
            // Course name in bold 10pt at y = 5. With height 10 and margin 3, the address lands at
            // y = 18 and the phone at y = 31.
            g.DrawString(ApplicationData.Instance.SelectedCourse.COURSE_NAME, new Font("Arial", 10, FontStyle.Bold), new SolidBrush(Color.Black), headerRec, drawFormat);
            y += height + yMargin;
            height = 10;
            headerRec = new Rectangle(0, y, width, height);
            g.DrawString(ApplicationData.Instance.SelectedCourse.Club.Address, font, new SolidBrush(Color.Black), headerRec, drawFormat);
            yMargin = 3;
            y += height + yMargin;
            height = 10;
            headerRec = new Rectangle(0, y, width, height);
            g.DrawString(ApplicationData.Instance.SelectedCourse.Club.Phone, font, new SolidBrush(Color.Black), headerRec, drawFormat);
            // A larger 25-unit gap under the phone line. Tracing it: 31 + 10 + 25 puts the first
            // separator at y = 66, and the margin of 5 then puts the sales-number row at y = 81.
            yMargin = 25;
            y += height + yMargin;
            height = 10;
            headerRec = new Rectangle(0, y, width, height);
            g.DrawString(text, font, new SolidBrush(Color.Black), headerRec, drawFormat);
            yMargin = 5;
            y += height + yMargin;
            height = 10;
            // The sales number (x = 1) and the date (x = 120) share one row, so y advances only
            // once for both.
            g.DrawString("Sales No. #" + POSOrderData.ID, new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 1, y);
            // The printed date is the moment the slip is printed, not a timestamp stored on the
            // order.
            var dateTime = DateTime.Now.ToLocalTime();
            string strDate = dateTime.ToString("MM/dd/yyyy, h:mm tt");
            g.DrawString("Date : " + strDate, new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 120, y);
            yMargin = 10;
            y += height + yMargin;
            height = 10;
            headerRec = new Rectangle(0, y, width, height);
            g.DrawString(text, font, new SolidBrush(Color.Black), headerRec, drawFormat);
            yMargin = 10;
            y += height + yMargin;
            string employee;
            // Only the first OrderCourseUsers entry is shown. If its UserName is null or empty,
            // the line reads "Employee: " with nothing after it. When the list is empty, a fixed
            // fallback text is printed instead.
            if (POSOrderData.OrderCourseUsers.Count > 0)
            {
                height = 10;
                employee = POSOrderData.OrderCourseUsers.Select(x => !string.IsNullOrEmpty(x.UserName) ? x.UserName : string.Empty).First();
                g.DrawString("Employee: " + employee, font, new SolidBrush(Color.Black), 10, y);
                yMargin = 10;
                y += height + yMargin;
            }
            else
            {
                height = 10;
                g.DrawString("Employee: Not specified by server", font, new SolidBrush(Color.Black), 10, y);
                yMargin = 10;
                y += height + yMargin;
            }
            height = 10;
            // Falls back to an empty string so the "Register:" label still prints when the
            // terminal has no title.
            string register = !string.IsNullOrEmpty(ApplicationData.Instance.CurrentTerminal.Title) ? ApplicationData.Instance.CurrentTerminal.Title : string.Empty;
            g.DrawString("Register:" + register, font, new SolidBrush(Color.Black), 10, y);
            yMargin = 10;
            y += height + yMargin;
            // The Member Id row is drawn, and y advances, only when the helper returns a non-empty
            // string; otherwise no blank gap is left.
            string memberlidString = generateMemberIDFromPOSOrderDataToPrint();
            if (!string.IsNullOrEmpty(memberlidString))
            {
                height = 10;
                g.DrawString("Member Id: " + memberlidString, font, new SolidBrush(Color.Black), 10, y);
                yMargin = 10;
                y += height + yMargin;
            }

            height = 10;
            // A null FirstName becomes empty, so a customer with only a last name prints as "
            // Smith" with a leading space. LastName is concatenated as is, and a null value adds
            // nothing.
            string customerName = (POSOrderData.Customer.FirstName ?? string.Empty) + " " + POSOrderData.Customer.LastName;
            g.DrawString("Customer Name: " + customerName, font, new SolidBrush(Color.Black), 10, y);
            yMargin = 10;
            // Table number wins over tab name when both are set. y advances past the customer row
            // inside this block and again after it, so the customer row and the table/tab row each
            // get their own line. Without either value, only the advance below runs.
            if (!string.IsNullOrEmpty(POSOrderData.TableNumber) || !string.IsNullOrEmpty(POSOrderData.TabName))
            {
                string tableOrTabAndNumber = !string.IsNullOrEmpty(POSOrderData.TableNumber) ? "Table Number : " + POSOrderData.TableNumber : (!string.IsNullOrEmpty(POSOrderData.TabName) ? "Tab Name : " + POSOrderData.TabName : string.Empty);
                y += height + yMargin;
                height = 10;
                g.DrawString(tableOrTabAndNumber, font, new SolidBrush(Color.Black), 10, y);
                yMargin = 10;
            }
            y += height + yMargin;

            height = 10;
            // The payment type text comes from the helper that builds it from POSOrderData and is
            // printed as returned.
            g.DrawString("Payment Type: " + generatePaytmentTypeStringFromPOSOrderData(), font, new SolidBrush(Color.Black), 10, y);
            yMargin = 10;
            y += height + yMargin;
            height = 10;
            headerRec = new Rectangle(0, y, width, height);
            g.DrawString(text, font, new SolidBrush(Color.Black), headerRec, drawFormat);
            yMargin = 10;
            y += height + yMargin;
            height = 10;
            headerRec = new Rectangle(0, y, width, height);
            g.DrawString("Your Order", font, new SolidBrush(Color.Black), headerRec, drawFormat);
            yMargin = 10;
            y += height + yMargin;
            height = 10;
            headerRec = new Rectangle(0, y, width, height);
            g.DrawString(text, font, new SolidBrush(Color.Black), headerRec, drawFormat);

            yMargin = 10;
            y += height + yMargin;
            // Column headings sit at x = 1, 40, 180 and 220. Item rows below draw their values
            // slightly offset, at 5, 20, 190 and 230.
            g.DrawString("S.No", font, new SolidBrush(Color.Black), 1, y);
            g.DrawString("Item", font, new SolidBrush(Color.Black), 40, y);
            g.DrawString("QTY", font, new SolidBrush(Color.Black), 180, y);
            g.DrawString("Amount", font, new SolidBrush(Color.Black), 220, y);
            y += height + yMargin;
            height = 10;
            headerRec = new Rectangle(0, y, width, height);
            g.DrawString(text, font, new SolidBrush(Color.Black), headerRec, drawFormat);
            yMargin = 10;
            y += height + yMargin;
            // count numbers every printed row across all item kinds in one continuous sequence.
            // itemsCount feeds the "Total Items" line. Starters, group check-ins, vouchers and
            // membership payments add 1 each, while food items and line items add their quantity.
            var count = 0;
            int? itemsCount = 0;
            // Each tee booking prints a header (a tee time or a resource name), then one row per
            // starter, then an optional carts row.
            foreach (TeeBooking booking in POSOrderData.TeeBookings)
            {
                height = 10;
                // Bookings with holes print course and tee-time lines. Any other booking prints
                // only ReservationResourceName, for example a resource reservation with no holes.
                if (booking.Holes > 0)
                {
                    string bookingStartTimeStr = booking.TeeBookingSlots.FirstOrDefault().StartTime;
                    string bookingHoleGroup = CommonFunctions.GetCurrentHoleGruopNameFromDefaultValue(booking.TeeBookingSlots.FirstOrDefault().HoleGroup, booking.CourseId);
                    // Uses the first slot's start time with the literal format "hh: mm tt". For
                    // example, 9 holes at 7:30 gives "9 Holes | 07: 30 AM - " followed by the
                    // hole-group name from CommonFunctions.
                    var timeHeader = booking.Holes + " Holes | " + Convert.ToDateTime(bookingStartTimeStr).ToString("hh: mm tt", CultureInfo.InvariantCulture) + " - " + bookingHoleGroup;
                    // For an 18-hole booking spread over more than one slot, the last slot's time
                    // and hole group are appended after " | ", so both the start and the turn are
                    // shown.
                    if (booking.Holes == 18 && booking != null && booking.TeeBookingSlots.Count() > 1)
                    {
                        string bookingLastStartTimeStr = booking.TeeBookingSlots.LastOrDefault().StartTime;
                        string bookingLastHoleGroup = CommonFunctions.GetCurrentHoleGruopNameFromDefaultValue(booking.TeeBookingSlots.LastOrDefault().HoleGroup, booking.CourseId);
                        timeHeader = timeHeader + " | " + Convert.ToDateTime(bookingLastStartTimeStr).ToString("hh: mm tt", CultureInfo.InvariantCulture) + " - " + bookingLastHoleGroup;
                    }
                    // The course is resolved from the club fetched at the top by matching
                    // booking.CourseId, and its name is printed on the "Tee Time @" line.
                    var teeCourse = club.Courses.Where(course => course.ID == booking.CourseId).FirstOrDefault();
                    g.DrawString("Tee Time @ " + teeCourse.COURSE_NAME, font, new SolidBrush(Color.Black), 5, y);
                    yMargin = 5;
                    y += height + yMargin;
                    height = 10;
                    g.DrawString(timeHeader, font, new SolidBrush(Color.Black), 5, y);
                }
                else
                {
                    g.DrawString(booking.ReservationResourceName, font, new SolidBrush(Color.Black), 5, y);
                }
                yMargin = 10;
                y += height + yMargin;
                // A null member collection becomes an empty list, so the starter loop simply
                // prints nothing. fullName comes from the first starter and is used to label
                // unnamed starters as that person's guests.
                var startersList = booking.TeeBookingGroupMember != null ? booking.TeeBookingGroupMember.ToList() : new List<TeeBookingGroupMember>();
                var bookingMember = startersList.FirstOrDefault();
                var fullName = (!string.IsNullOrEmpty(bookingMember?.FirstName) ? bookingMember.FirstName : string.Empty) + " " + (!string.IsNullOrEmpty(bookingMember?.LastName) ? bookingMember.LastName : string.Empty);
                fullName = fullName.Trim();
                // Counts only unnamed starters within this booking, so guest numbering restarts at
                // 1 for each booking.
                var guestIndex = 0;
                foreach (TeeBookingGroupMember starter in startersList)
                {
                    count++;
                    height = 10;
                    g.DrawString(count.ToString(), font, new SolidBrush(Color.Black), 5, y);
                    // currentstartername is a class member, not a local, so after the loop it
                    // still holds the last starter name printed.
                    currentstartername = (!string.IsNullOrEmpty(starter.FirstName) ? starter.FirstName : string.Empty) + " " + (!string.IsNullOrEmpty(starter.LastName) ? starter.LastName : string.Empty);
                    currentstartername = currentstartername.Trim();
                    // Example: starters "Ann Lee", blank, blank print as "Ann Lee", "Ann Lee -
                    // Guest 1", "Ann Lee - Guest 2". If the first starter is itself blank,
                    // fullName is empty and unnamed starters print as "Guest 1", "Guest 2".
                    if (string.IsNullOrEmpty(currentstartername))
                    {
                        guestIndex++;
                        if (string.IsNullOrEmpty(fullName))
                        {
                            currentstartername = "Guest " + guestIndex;
                        }
                        else
                        {
                            currentstartername = fullName + " - Guest " + guestIndex;
                        }
                    }
                    g.DrawString(currentstartername, font, new SolidBrush(Color.Black), 20, y);
                    // Each starter row shows UnitListPrice, formatted with thousands separators
                    // and two decimals, for example 1234.5 becomes "$1,234.50".
                    g.DrawString("$" + string.Format("{0:#,0.00}", Convert.ToDouble(starter.UnitListPrice)), font, new SolidBrush(Color.Black), 230, y);
                    y += height;
                    // Convert.ToBoolean on a null nullable value returns false, so missing
                    // Settings or an unset flag hides discount lines rather than failing.
                    if (Convert.ToBoolean(ApplicationData.Instance.Settings?.ShowDiscountsOnReceipt))
                    {
                        double discount = starter.DiscountAmount ?? 0;
                        if (discount != 0)
                        {
                            yMargin = 2;
                            y += yMargin;
                            // The discount is negated for display, so a DiscountAmount of 5 prints
                            // as "$-5.00" in italics under the starter.
                            var str = (-1 * Convert.ToDouble(discount));
                            g.DrawString("Discount", italic, new SolidBrush(Color.Black), 20, y);
                            g.DrawString("$" + string.Format("{0:#,0.00}", Convert.ToDouble(str)), italic, new SolidBrush(Color.Black), 230, y);
                            y += height;
                        }
                    }
                    yMargin = 10;
                    y += yMargin;
                    // Each starter counts as one item regardless of price.
                    itemsCount = itemsCount + 1;
                }
                // Carts get their own numbered row with CartTotal in the price column. They do not
                // add to itemsCount.
                if (booking.Carts > 0)
                {
                    count++;
                    height = 10;
                    g.DrawString(count.ToString(), font, new SolidBrush(Color.Black), 5, y);
                    g.DrawString(booking.Carts.ToString() + " Carts", font, new SolidBrush(Color.Black), 20, y);
                    g.DrawString("$" + string.Format("{0:#,0.00}", Convert.ToDouble(booking.CartTotal)), font, new SolidBrush(Color.Black), 230, y);
                    yMargin = 10;
                    y += height + yMargin;
                }
                yMargin = 10;
                // Adds an extra height-sized gap after each booking to separate consecutive
                // bookings.
                y += height;
            }

            // Each group booking check-in prints a numbered summary row, an optional discount, an
            // optional wrapped group description and a rate line.
            foreach (TeeGroupBookingCheckin bookingCheckin in POSOrderData.TeeGroupBookingCheckins)
            {
                count++;
                height = 10;
                g.DrawString(count.ToString(), font, new SolidBrush(Color.Black), 5, y);
                g.DrawString("Group Booking Checkin " + bookingCheckin.Players.ToString() + " Players", font, new SolidBrush(Color.Black), 20, y);
                // The price column shows the amount before discount. Total 90 with DiscountAmount
                // 10 prints "$100.00", and the discount line under it shows "$-10.00".
                g.DrawString("$" + string.Format("{0:#,0.00}", Convert.ToDouble(bookingCheckin.Total + bookingCheckin.DiscountAmount)), font, new SolidBrush(Color.Black), 230, y);
                y += height;
                if (Convert.ToBoolean(ApplicationData.Instance.Settings?.ShowDiscountsOnReceipt))
                {
                    decimal discount = bookingCheckin.DiscountAmount;
                    if (discount != decimal.Zero)
                    {
                        yMargin = 2;
                        y += yMargin;
                        decimal str = decimal.MinusOne * discount;
                        g.DrawString("Discount", italic, new SolidBrush(Color.Black), 20, y);
                        g.DrawString("$" + string.Format("{0:#,0.00}", Convert.ToDouble(str)), italic, new SolidBrush(Color.Black), 230, y);
                        y += height;
                    }
                }
                itemsCount = itemsCount + 1;
                // The group description is trimmed and wrapped to the slip width. The row takes
                // the measured height instead of the fixed 10.
                if (bookingCheckin.TeeGroupBooking != null)
                {
                    yMargin = 2;
                    y += yMargin;
                    string groupName = bookingCheckin.TeeGroupBooking.Description.Trim();
                    var rect = new RectangleF();
                    height = 0;
                    using (var font1 = new Font("Arial", 8, FontStyle.Regular))
                    {
                        rect.Location = new Point(0, y);
                        // Measuring with a width limit returns the height the wrapped text needs.
                        // That height, truncated to int, sizes the layout rectangle and advances
                        // y, so multi-line text does not overlap the next row.
                        var size = e.Graphics.MeasureString(groupName, font1, width, StringFormat.GenericTypographic);
                        height = (int)size.Height;
                        rect.Size = new Size(width, height);
                        g.DrawString(groupName, font1, new SolidBrush(Color.Black), rect);
                    }
                    y = y + height + yMargin;
                }

                // Without SelectedGroupPricingPlans, the rate is the check-in's own Price, or else
                // the price of the pricing option whose ID matches TeeGroupBookingPricingOptionId.
                // With SelectedGroupPricingPlans, that text is printed as the whole rate line.
                var rate = "";
                if (bookingCheckin.SelectedGroupPricingPlans == null)
                {
                    if (!bookingCheckin.Price.HasValue)
                    {
                        var groupPricingPlan = bookingCheckin.TeeGroupBooking?.TeeGroupBookingPricingOptions.Where(x => x.ID == bookingCheckin.TeeGroupBookingPricingOptionId);
                        rate = groupPricingPlan?.Select(x => x.Price).FirstOrDefault()?.ToString();
                    }
                    else
                    {
                        if (bookingCheckin.Price.HasValue)
                            rate = bookingCheckin.Price.ToString();
                    }
                    // The rate is unformatted ToString output, so a price of 25.5 prints as
                    // "Checkin rate $25.5". When no option matches, the line still prints as
                    // "Checkin rate $" because the prefix makes it non-empty.
                    rate = "Checkin rate $" + rate;
                }
                else if (bookingCheckin.SelectedGroupPricingPlans != null)
                {
                    rate = bookingCheckin.SelectedGroupPricingPlans;
                }
                // The rate block is skipped only when SelectedGroupPricingPlans supplied an empty
                // string.
                if (!string.IsNullOrEmpty(rate))
                {
                    var rect = new RectangleF();
                    height = 0;
                    using (var font1 = new Font("Arial", 8, FontStyle.Regular))
                    {
                        rect.Location = new Point(0, y);
                        var size = e.Graphics.MeasureString(rate, font1, width, StringFormat.GenericTypographic);
                        height = (int)size.Height;
                        rect.Size = new Size(width, height);
                        g.DrawString(rate, font1, new SolidBrush(Color.Black), rect);
                    }
                    yMargin = 10;
                    y = y + height + yMargin;
                }
            }

            // Credit vouchers show the voucher amount twice: in the label ("$50.00 Credit
            // Voucher") and in the price column.
            foreach (Voucher item in POSOrderData.CreditVouchers)
            {
                count++;
                height = 10;
                g.DrawString(count.ToString(), font, new SolidBrush(Color.Black), 5, y);
                g.DrawString("$" + string.Format("{0:#,0.00}", Convert.ToDouble(item.VoucherAmount)) + " Credit Voucher", font, new SolidBrush(Color.Black), 20, y);
                g.DrawString("$" + string.Format("{0:#,0.00}", Convert.ToDouble(item.VoucherAmount)), font, new SolidBrush(Color.Black), 230, y);
                y += height;
                if (Convert.ToBoolean(ApplicationData.Instance.Settings?.ShowDiscountsOnReceipt))
                {
                    decimal discount = item.DiscountAmount ?? 0;
                    if (discount != decimal.Zero)
                    {
                        yMargin = 2;
                        y += yMargin;
                        decimal str = decimal.MinusOne * discount;
                        g.DrawString("Discount", italic, new SolidBrush(Color.Black), 20, y);
                        g.DrawString("$" + string.Format("{0:#,0.00}", Convert.ToDouble(str)), italic, new SolidBrush(Color.Black), 230, y);
                        y += height;
                    }
                }
                yMargin = 10;
                y += yMargin;
                itemsCount = itemsCount + 1;
            }

            // The label uses PaymentAmount while the price column uses Total, so the two figures
            // can differ on the same row. Membership rows never show a discount line.
            foreach (MembershipPayment item in POSOrderData.MembershipIds)
            {
                count++;
                height = 10;
                g.DrawString(count.ToString(), font, new SolidBrush(Color.Black), 5, y);
                g.DrawString("$" + string.Format("{0:#,0.00}", Convert.ToDouble(item.PaymentAmount)) + "  Membership Payment", font, new SolidBrush(Color.Black), 20, y);
                g.DrawString("$" + string.Format("{0:#,0.00}", Convert.ToDouble(item.Total)), font, new SolidBrush(Color.Black), 230, y);
                yMargin = 10;
                y += height + yMargin;
                itemsCount = itemsCount + 1;
            }

            // Food and menu items print a numbered row with name, quantity and UnitListPrice.
            // Modifiers, combo parts, the discount line and preparation instructions follow
            // underneath.
            foreach (var orderItem in POSOrderData.Items)
            {
                count++;
                height = 10;
                g.DrawString(count.ToString(), font, new SolidBrush(Color.Black), 5, y);
                var PromotedPrice = orderItem.UnitListPrice;
                List<string> promoItems = orderItem.Name.Split('-').ToList();
                g.DrawString(orderItem.Name.Trim() + "  ", font, new SolidBrush(Color.Black), 20, y);
                g.DrawString(orderItem.ItemQuantity.ToString(), font, new SolidBrush(Color.Black), 190, y);
                g.DrawString("$" + string.Format("{0:#,0.00}", Convert.ToDouble(PromotedPrice)), font, new SolidBrush(Color.Black), 230, y);
                // Quantity, not the row, counts toward Total Items: an item with quantity 3 adds
                // 3.
                itemsCount = itemsCount + orderItem.ItemQuantity;
                y += height;
                // ReceiptModifierSettings rules: "Hide All" skips this whole block, "View All" or
                // an empty value shows every modifier, and "View Price Increases Only" shows only
                // modifiers with a non-zero extended price. Any other value hides them.
                if (orderItem.SelectedOptions != null && orderItem.SelectedOptions.Any() && ApplicationData.Instance.Settings.ReceiptModifierSettings != "Hide All")
                {
                    yMargin = 2;
                    y += yMargin;
                    foreach (MenuOption option in orderItem.SelectedOptions)
                    {
                        // Only options not tied to an option category are printed here. Options
                        // that belong to a category are printed under their category heading
                        // below.
                        if (option.CourseFoodItemOptionCategoryId == null)
                        {
                            // The modifier price is multiplied by the item quantity, so a 1.50
                            // option on a quantity-2 item prints "$3.00". A null price counts as
                            // zero.
                            decimal OptionPrice = orderItem.ItemQuantity * (option.Price ?? 0);
                            {
                                if (ApplicationData.Instance.Settings.ReceiptModifierSettings == "View All" ||
            string.IsNullOrEmpty(ApplicationData.Instance.Settings.ReceiptModifierSettings) ||
            (ApplicationData.Instance.Settings.ReceiptModifierSettings == "View Price Increases Only" && OptionPrice != decimal.Zero))
                                {
                                    g.DrawString("- " + option.HighlightAndName.Trim() + "  ", font, new SolidBrush(Color.Black), 23, y);
                                    g.DrawString("$" + string.Format("{0:#,0.00}", OptionPrice), font, new SolidBrush(Color.Black), 230, y);
                                    yMargin = 2;
                                    y += height + yMargin;
                                }
                            }
                        }
                    }
                    if (orderItem.SelectedOptionCategories != null)
                    {
                        foreach (MenuOptionCategory category in orderItem.SelectedOptionCategories)
                        {
                            // In filtered modes a category heading is skipped unless the setting
                            // is "View Price Increases Only" and at least one of its options has a
                            // non-zero TotalPrice. The per-option check below uses Price ×
                            // quantity instead.
                            if (!(ApplicationData.Instance.Settings.ReceiptModifierSettings == "View All") &&
                                !string.IsNullOrEmpty(ApplicationData.Instance.Settings.ReceiptModifierSettings))
                            {
                                if (ApplicationData.Instance.Settings.ReceiptModifierSettings != "View Price Increases Only"
                                    || !category.MenuOption.Any(menuOption => menuOption.TotalPrice.GetValueOrDefault() != decimal.Zero))
                                {
                                    continue;
                                }
                            }
                            // Category names are underlined and indented to 23, and their options
                            // are indented further, to 26.
                            g.DrawString(category.Name.Trim() + "  ", unit, new SolidBrush(Color.Black), 23, y);
                            yMargin = 2;
                            y += height + yMargin;
                            foreach (MenuOption option in category.MenuOption)
                            {
                                decimal OptionPrice = orderItem.ItemQuantity * (option.Price ?? 0);
                                if (ApplicationData.Instance.Settings.ReceiptModifierSettings == "View All" ||
           string.IsNullOrEmpty(ApplicationData.Instance.Settings.ReceiptModifierSettings) ||
           (ApplicationData.Instance.Settings.ReceiptModifierSettings == "View Price Increases Only" && OptionPrice != decimal.Zero))
                                {
                                    g.DrawString("- " + option.HighlightAndName.Trim() + "  ", font, new SolidBrush(Color.Black), 26, y);
                                    g.DrawString("$" + string.Format("{0:#,0.00}", OptionPrice), font, new SolidBrush(Color.Black), 230, y);
                                    yMargin = 2;
                                    y += height + yMargin;
                                }
                            }
                        }
                    }
                }

                // combo modifiers
                if (orderItem.ComboOrderDetails != null && orderItem.ComboOrderDetails.Any())
                {
                    // Leaves a row of space before the combo parts. Combo rows advance y before
                    // drawing each modifier, unlike the item modifiers above, which draw and then
                    // advance.
                    yMargin = 2;
                    y += height + yMargin;
                    height = 10;

                    foreach (ComboOrderDetail combo in orderItem.ComboOrderDetails)
                    {
                        // Each combo component is drawn with a bullet at the current y. Its
                        // modifiers are pushed down one row at a time below it.
                        g.DrawString("● " + combo.Name.Trim() + "  ", font, new SolidBrush(Color.Black), 21, y);

                        // Combo option prices are multiplied by the parent item's quantity, not by
                        // any quantity on the combo entry.
                        if (combo.SelectedOptions != null && ApplicationData.Instance.Settings.ReceiptModifierSettings != "Hide All")
                        {
                            foreach (MenuOption option in combo.SelectedOptions)
                            {
                                if (option.CourseFoodItemOptionCategoryId == null)
                                {
                                    decimal OptionPrice = orderItem.ItemQuantity * (option.Price ?? 0);
                                    {
                                        if (ApplicationData.Instance.Settings.ReceiptModifierSettings == "View All" ||
                   string.IsNullOrEmpty(ApplicationData.Instance.Settings.ReceiptModifierSettings) ||
                   (ApplicationData.Instance.Settings.ReceiptModifierSettings == "View Price Increases Only" && OptionPrice != decimal.Zero))
                                        {
                                            yMargin = 2;
                                            y += height + yMargin;
                                            g.DrawString("- " + option.HighlightAndName.Trim() + "  ", font, new SolidBrush(Color.Black), 25, y);
                                            g.DrawString("$" + string.Format("{0:#,0.00}", Convert.ToDouble(OptionPrice)), font, new SolidBrush(Color.Black), 230, y);
                                        }
                                    }
                                }
                            }
                        }
                        // There is no "Hide All" guard on this loop. That setting is still caught
                        // by the continue below, because it is neither "View All", empty, nor
                        // "View Price Increases Only".
                        foreach (MenuOptionCategory category in combo.SelectedOptionCategories)
                        {
                            if (!(ApplicationData.Instance.Settings.ReceiptModifierSettings == "View All") &&
                                !string.IsNullOrEmpty(ApplicationData.Instance.Settings.ReceiptModifierSettings))
                            {
                                if (ApplicationData.Instance.Settings.ReceiptModifierSettings != "View Price Increases Only"
                                    || !category.MenuOption.Any(menuOption => menuOption.TotalPrice.GetValueOrDefault() != decimal.Zero))
                                {
                                    continue;
                                }
                            }
                            yMargin = 2;
                            y += height + yMargin;
                            g.DrawString(category.Name.Trim() + "  ", unit, new SolidBrush(Color.Black), 25, y);

                            foreach (MenuOption option in category.MenuOption)
                            {
                                decimal OptionPrice = orderItem.ItemQuantity * (option.Price ?? 0);
                                if (ApplicationData.Instance.Settings.ReceiptModifierSettings == "View All" ||
           string.IsNullOrEmpty(ApplicationData.Instance.Settings.ReceiptModifierSettings) ||
           (ApplicationData.Instance.Settings.ReceiptModifierSettings == "View Price Increases Only" && OptionPrice != decimal.Zero))
                                {
                                    yMargin = 2;
                                    y += height + yMargin;
                                    height = 10;
                                    g.DrawString("- " + option.HighlightAndName.Trim() + "  ", font, new SolidBrush(Color.Black), 28, y);
                                    g.DrawString("$" + string.Format("{0:#,0.00}", Convert.ToDouble(OptionPrice)), font, new SolidBrush(Color.Black), 230, y);
                                }

                            }

                        }
                        // Closes each combo component with one more row advance, so the next
                        // component name starts below its last modifier.
                        yMargin = 2;
                        y += height + yMargin;
                    }
                }
                // combo modifiers end

                if (Convert.ToBoolean(ApplicationData.Instance.Settings?.ShowDiscountsOnReceipt))
                {
                    // The displayed item discount is the item's DiscountAmount plus quantity ×
                    // Discount for each directly selected option and each combo option. Category
                    // options are not included. Example: discount 1, quantity 2 and one option
                    // discount 0.50 give 2.00, printed "$-2.00".
                    decimal discount = orderItem.DiscountAmount ?? 0;
                    if (orderItem.SelectedOptions != null && orderItem.SelectedOptions.Any())
                    {

                        foreach (MenuOption option in orderItem.SelectedOptions)
                        {
                            decimal mdiscount = orderItem.ItemQuantity * option.Discount;
                            discount += mdiscount;
                        }
                    }

                    if (orderItem.ComboOrderDetails != null && orderItem.ComboOrderDetails.Any())
                    {
                        foreach (ComboOrderDetail combo in orderItem.ComboOrderDetails)
                        {
                            if (combo.SelectedOptions != null && combo.SelectedOptions.Any())
                            {
                                foreach (MenuOption option in combo.SelectedOptions)
                                {
                                    decimal mdiscount = orderItem.ItemQuantity * option.Discount;
                                    discount += mdiscount;
                                }
                            }
                        }
                    }
                    // The discount is drawn at the current y without advancing past it. The shared
                    // advance below moves y past the discount line, or past the item row when
                    // there is no discount.
                    if (discount != decimal.Zero)
                    {
                        yMargin = 2;
                        y += yMargin;
                        decimal str = decimal.MinusOne * discount;
                        g.DrawString("Discount", italic, new SolidBrush(Color.Black), 20, y);
                        g.DrawString("$" + string.Format("{0:#,0.00}", Convert.ToDouble(str)), italic, new SolidBrush(Color.Black), 230, y);
                    }
                }
                // The gap after an item is 10 normally, but shrinks to 2 when preparation
                // instructions follow, so the instructions sit close to their item.
                yMargin = 10;
                // preparation instructions
                if (!string.IsNullOrEmpty(orderItem.PreparationInstructions))
                {
                    yMargin = 2;
                }
                y += height + yMargin;
                if (!string.IsNullOrEmpty(orderItem.PreparationInstructions))
                {
                    // Preparation instructions wrap across the full slip width from x = 0 and
                    // advance y by their measured height plus 10.
                    string arrStr = orderItem.PreparationInstructions.Trim();
                    var rect = new RectangleF();
                    height = 0;
                    using (var font1 = new Font("Arial", 8, FontStyle.Regular))
                    {
                        rect.Location = new Point(0, y);
                        var size = e.Graphics.MeasureString(arrStr, font1, width, StringFormat.GenericTypographic);
                        height = (int)size.Height;
                        rect.Size = new Size(width, height);
                        g.DrawString(arrStr, font1, new SolidBrush(Color.Black), rect);
                    }
                    yMargin = 10;
                    y = y + height + yMargin;
                }

            }

            // Line items have no sequence number and no quantity column, but their Quantity still
            // adds to Total Items.
            foreach (var lineItem in POSOrderData.OrderLineItems)
            {
                height = 10;
                g.DrawString(lineItem.Title.Trim() + "  ", font, new SolidBrush(Color.Black), 20, y);
                g.DrawString("$" + string.Format("{0:#,0.00}", Convert.ToDouble(lineItem.Amount)), font, new SolidBrush(Color.Black), 230, y);
                yMargin = 10;
                y += height + yMargin;
                itemsCount = itemsCount + lineItem.Quantity;
            }
            height = 10;
            headerRec = new Rectangle(0, y, width, height);
            g.DrawString(text, font, new SolidBrush(Color.Black), headerRec, drawFormat);
            yMargin = 10;
            y += height + yMargin;
            height = 10;
            // Total Items and Sub Total share a row. SubTotal is formatted directly from
            // POSOrderData without conversion.
            g.DrawString("Total Items:" + itemsCount, font, new SolidBrush(Color.Black), 5, y);
            g.DrawString("Sub Total: $" + string.Format("{0:#,0.00}", POSOrderData.SubTotal), font, new SolidBrush(Color.Black), 170, y);
            yMargin = 10;
            y += height + yMargin;
            height = 10;
            headerRec = new Rectangle(0, y, width, height);
            g.DrawString(text, font, new SolidBrush(Color.Black), headerRec, drawFormat);
            yMargin = 10;
            y += height + yMargin;
            // An order-level discount line appears only when POSOrderData.Discount is non-zero.
            if (!(POSOrderData.Discount == decimal.Zero))
            {
                height = 10;
                // Multiplying by transactionAmount (-1) flips the sign, so a Discount of 7.5
                // prints as "$-7.50".
                decimal discount = transactionAmount * POSOrderData.Discount;
                g.DrawString("Discount", italic, new SolidBrush(Color.Black), 10, y);
                g.DrawString("$" + string.Format("{0:#,0.00}", discount), italic, new SolidBrush(Color.Black), 230, y);
                yMargin = 10;
                y += height + yMargin;
            }
            height = 10;
            // Service charge and tax lines always print, showing "$0.00" when the values are zero.
            g.DrawString("Service Charge", font, new SolidBrush(Color.Black), 10, y);
            g.DrawString("$" + string.Format("{0:#,0.00}", Convert.ToDouble(POSOrderData.ServiceCharge)), font, new SolidBrush(Color.Black), 230, y);
            yMargin = 10;
            y += height + yMargin;
            height = 10;
            g.DrawString("Tax", font, new SolidBrush(Color.Black), 10, y);
            g.DrawString("$" + string.Format("{0:#,0.00}", Convert.ToDouble(POSOrderData.Tax)), font, new SolidBrush(Color.Black), 230, y);
            yMargin = 10;
            y += height + yMargin;
            height = 10;
            headerRec = new Rectangle(0, y, width, height);
            g.DrawString(text, font, new SolidBrush(Color.Black), headerRec, drawFormat);
            yMargin = 10;
            y += height + yMargin;
            // All tip amounts are summed into one bold line. The line and its separator appear
            // only when at least one tip exists, so a tip-less order has no Tip row.
            decimal Tip = 0;
            if (POSOrderData.Tips.Count > 0)
            {
                foreach (var tip in POSOrderData.Tips)
                {
                    Tip = Tip + tip.Amount;
                }
                height = 10;
                g.DrawString("Tip: ", new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 10, y);
                g.DrawString("$" + string.Format("{0:#,0.00}", Tip), new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 230, y);
                yMargin = 10;
                y += height + yMargin;
                height = 10;
                headerRec = new Rectangle(0, y, width, height);
                g.DrawString(text, font, new SolidBrush(Color.Black), headerRec, drawFormat);
                yMargin = 10;
                y += height + yMargin;
            }
            height = 10;
            // The AuthorizeNetTransactionId text follows the "Total: " label on the same row. A
            // null id adds nothing, since string concatenation treats null as empty.
            g.DrawString("Total: " + POSOrderData.AuthorizeNetTransactionId, new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 10, y);
            g.DrawString("$" + string.Format("{0:#,0.00}", POSOrderData.GrandTotal), new Font("Arial", 8, FontStyle.Bold), new SolidBrush(Color.Black), 230, y);
            yMargin = 10;
            y += height + yMargin;
            height = 10;
            headerRec = new Rectangle(0, y, width, height);
            g.DrawString(text, font, new SolidBrush(Color.Black), headerRec, drawFormat);
            yMargin = 10;
            y += height + yMargin;

            // The footer text is trimmed, measured for wrapping at the slip width, drawn centered
            // in its measured rectangle, and followed by a short dashed rule. Without footer text
            // this whole block and its spacing are skipped.
            if (!string.IsNullOrEmpty(ApplicationData.Instance.Settings.CustomerReceiptFooterText))
            {
                yMargin = 10;
                y += yMargin;
                string FooterText = ApplicationData.Instance.Settings.CustomerReceiptFooterText.ToString().Trim();
                var rect = new RectangleF();
                height = 0;
                using (var font1 = new Font("Arial", 8, FontStyle.Regular))
                {
                    rect.Location = new Point(0, y);
                    var size = e.Graphics.MeasureString(FooterText, font1, width, StringFormat.GenericTypographic);
                    height = (int)size.Height;
                    rect.Size = new Size(width, height);
                    g.DrawString(FooterText, font1, new SolidBrush(Color.Black), rect, drawFormat);
                }
                yMargin = 10;
                y = y + height + yMargin;
                height = 10;
                headerRec = new Rectangle(0, y, width, height);
                string dashes = "------";
                g.DrawString(dashes, font, new SolidBrush(Color.Black), headerRec, drawFormat);
                yMargin = 10;
                y += height + yMargin;
            }
            height = 10;
            headerRec = new Rectangle(0, y, width, height);
            // The copy label marks the slip as the merchant copy and is drawn just below the
            // totals, or just below the footer when one is printed.
            g.DrawString("--- Merchant Copy ---", font, new SolidBrush(Color.Black), headerRec, drawFormat);
            yMargin = 10;
            y = y + height + yMargin;
            height = 10;
            headerRec = new Rectangle(0, y, width, height);
            // A centered closing tagline is the last row drawn on the slip.
            g.DrawString("*** Powered by Brightline Suite ***", font, new SolidBrush(Color.Black), headerRec, drawFormat);
            yMargin = 10;
        }
    }
}

/*
 * Loads a customer's purchase history page by page, filtered by an optional numeric order ID and a
 * date range, and merges each page into the bound CustomerOrders collection so that no order ID
 * appears twice. The search, clear and next/previous-page handlers first set
 * PurchaseHistoryCurrentPage and then call LoadPurchaseHistoryData. That method sends the request
 * and applies the response on the UI dispatcher. Loyalty history is queried again with its own
 * date range, and both histories can be exported to spreadsheets. A receipt PDF is built from the
 * tee bookings, menu items and totals held on the view model, and GeneratePdf writes it into a
 * stream the caller supplies and then closes that stream.
 */
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism;
using MvvmValidation;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Members;
using POSApp.ViewModels.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using iTextSharp.text.pdf;
using iTextSharp.text;
using Application = System.Windows.Application;

namespace POSApp.ViewModels.CRM
{
    public partial class AddCustomerPopupViewModel : ViewModelBase, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Page 1 starts a new list, and each later page is added to the orders already loaded. An
        /// empty order ID sends an unfiltered request. A numeric order ID is sent as a filter. Any
        /// other text empties the list and sends no request. Exceptions raised while the request is
        /// built or sent go to HandleExceptionErrorMessage.
        /// </summary>
        public void LoadPurchaseHistoryData()
        {
            try
            {
                // The list is reset before the request so that the first page replaces the list
                // instead of extending it, and the view is told to scroll back to the top.
                if (PurchaseHistoryCurrentPage == 1)
                {
                    this.ShouldScrollToTop = true;
                    CustomerOrders = null;
                }
                if (string.IsNullOrEmpty(SearchPurchaseHistoryOrderId))
                {
                    // page and page_size select the server page. Each date is sent as a yyyy-MM-dd
                    // string, or as null when it is unset. ordertype and status go as empty
                    // strings.
                    POSDataAccess.FindCustomerOrders(new
                    {
                        CourseId = ApplicationData.Instance.SelectedCourse.ID,
                        ordertype = "",
                        CustomerId = this.CustomerId,
                        page = PurchaseHistoryCurrentPage,
                        page_size = purchasehistorypagesize,
                        SearchPurchaseHistoryOrderId = SearchPurchaseHistoryOrderId,
                        status = "",
                       fromdate = StartDate == null ? null : Convert.ToDateTime(StartDate).ToString("yyyy-MM-dd"),
                       todate = EndDate == null ? null : Convert.ToDateTime(EndDate).ToString("yyyy-MM-dd"),
                    }, x =>
                   {
                       this.IsBusy = true;
                       Application.Current.Dispatcher.BeginInvoke(new Action(delegate ()
                       {
                           this.IsBusy = false;
                       }));
                       // An Unauthorized response logs the user out. A response that is neither
                       // Unauthorized nor OK changes nothing, and the list stays as it was.
                       if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                       {
                           LogoutonUnAuthorizedAccess();
                       }
                       else if (x.StatusCode == HttpStatusCode.OK)
                       {
                           // The response is deserialized where the callback runs. Only the
                           // collection update below is queued onto the dispatcher, because a
                           // bound ObservableCollection has to be changed on the UI thread.
                           var recordset = JsonConvert.DeserializeObject<CustomerOrderResponseBody>(x.Content);

                           Application.Current.Dispatcher.BeginInvoke(new Action(delegate ()
                           {
                               // The list can be null at this point after a page-1 reset or a
                               // cleared search, so it is created when needed.
                               if (CustomerOrders == null)
                               {
                                   CustomerOrders = new System.Collections.ObjectModel.ObservableCollection<CustomerOrder>();
                               }
                               CustomerOrders.AddRange(recordset.Record.ToList());

                               var col = CustomerOrders;

                               // Adding the page and then rebuilding keeps the first occurrence of
                               // each order ID, in its original order, so an order returned on two
                               // pages is shown once. For example, loaded IDs 5 and 7 plus a page
                               // of 7 and 9 give 5, 7, 7, 9, which is rebuilt as 5, 7, 9.
                               ObservableCollection<CustomerOrder>  distinctcol = new ObservableCollection<CustomerOrder>();
                               foreach (var id in (from c in CustomerOrders
                                                         select c.ID)
                                           .Distinct())
                               {
                                   distinctcol.Add((from c in col where c.ID == id select c)
                                       .FirstOrDefault());
                               }
                               // The same collection instance is refilled, so anything bound to it
                               // sees a Clear followed by the de-duplicated items.
                               CustomerOrders.Clear();
                               CustomerOrders.AddRange(distinctcol);
                               // The page number and total page count from the server replace the
                               // local values, so the paging controls follow the response.
                               this.PurchaseHistoryCurrentPage = recordset.Page;
                               this.PurchaseHistoryTotalPages = recordset.TotalPages;

                               // Search mode is switched off once results are applied. Later
                               // paging then calls LoadPurchaseHistoryData directly, and the
                               // filter fields are still set.
                               if (IsSearchModePurchaseHistory == true)
                               {
                                   IsSearchModePurchaseHistory = false;
                               }
                               IsBusy = false;
                           }));
                       }
                   });
                }
                else
                {
                    int searchordernumber;

                    // An order ID is searched only when it parses as an int. The parsed number is
                    // not used: the original string is sent. This request differs from the
                    // unfiltered one only in leaving out ordertype.
                    if (int.TryParse(SearchPurchaseHistoryOrderId, out searchordernumber) == true)
                    {
                        POSDataAccess.FindCustomerOrders(new
                        {
                            CourseId = ApplicationData.Instance.SelectedCourse.ID,
                            CustomerId = this.CustomerId,
                            page = PurchaseHistoryCurrentPage,
                            page_size = purchasehistorypagesize,
                            SearchPurchaseHistoryOrderId = SearchPurchaseHistoryOrderId,
                            status = "",
                            fromdate = StartDate == null ? null : Convert.ToDateTime(StartDate).ToString("yyyy-MM-dd"),
                            todate = EndDate == null ? null : Convert.ToDateTime(EndDate).ToString("yyyy-MM-dd"),
                        }, x =>
                        {
                            this.IsBusy = true;
                            Application.Current.Dispatcher.BeginInvoke(new Action(delegate ()
                            {
                                this.IsBusy = false;
                            }));
                            if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                            {
                                LogoutonUnAuthorizedAccess();
                            }
                            else if (x.StatusCode == HttpStatusCode.OK)
                            {
                                // The response is handled the same way as in the unfiltered
                                // branch. On OK the page is added, duplicates are removed by ID,
                                // and the paging values are updated on the dispatcher.
                                var recordset = JsonConvert.DeserializeObject<CustomerOrderResponseBody>(x.Content);

                                Application.Current.Dispatcher.BeginInvoke(new Action(delegate ()
                                {
                                    if (CustomerOrders == null)
                                    {
                                        CustomerOrders = new System.Collections.ObjectModel.ObservableCollection<CustomerOrder>();
                                    }
                                    CustomerOrders.AddRange(recordset.Record.ToList());

                                    var col = CustomerOrders;

                                    ObservableCollection<CustomerOrder> distinctcol = new ObservableCollection<CustomerOrder>();
                                    foreach (var id in (from c in CustomerOrders
                                                       select c.ID)
                                                  .Distinct())
                                    {
                                        distinctcol.Add((from c in col where c.ID == id select c)
                                            .FirstOrDefault());
                                    }
                                    CustomerOrders.Clear();
                                    CustomerOrders.AddRange(distinctcol);
                                    this.PurchaseHistoryCurrentPage = recordset.Page;
                                    this.PurchaseHistoryTotalPages = recordset.TotalPages;

                                    if (IsSearchModePurchaseHistory == true)
                                    {
                                        IsSearchModePurchaseHistory = false;
                                    }
                                    IsBusy = false;
                                }));
                            }
                        });
                    }
                    else
                    {
                        // Text that is not a whole number, such as "A12" or "12.5", clears the
                        // list and sends nothing.
                        CustomerOrders = null;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true,ex);
            }
        }
        /// <summary>
        /// Checks the purchase date range and then restarts the list at page 1 in search mode. An
        /// invalid range shows a message and loads nothing.
        /// </summary>
        private void SearchedResult_PurchaseHistory()
        {
            try
            {
                // Convert.ToDateTime returns DateTime.MinValue for null, so a missing start date
                // never fails this check. A missing end date would make any start date look later,
                // so the EndDate null test lets open-ended ranges through.
                if (System.Convert.ToDateTime(StartDate) > System.Convert.ToDateTime(EndDate))
                {
                    if(EndDate != null)
                    {
                        MessageBox.Show("Start date is greater than end date.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }
                   
                }

                IsSearchModePurchaseHistory = true;
                // Page 1 makes LoadPurchaseHistoryData discard the current list before the new
                // results arrive.
                PurchaseHistoryCurrentPage = 1;
                LoadPurchaseHistoryData();

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true,ex);
            }
        }

        /// <summary>
        /// Uses the same date check as the purchase search. It then asks for loyalty records for
        /// the selected course's club, using the range it stores in paymentHistoryFromDate and
        /// paymentHistoryToDate.
        /// </summary>
        private void SearchedResult_LoyaltyHistory()
        {
            try
            {
                if (System.Convert.ToDateTime(StartDateLoyalty) > System.Convert.ToDateTime(EndDateLoyalty))
                {
                    if(EndDateLoyalty != null)
                    {
                        MessageBox.Show("Start date is greater than end date.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }

                }

                IsSearchModePurchaseHistory = true;
                PurchaseHistoryCurrentPage = 1;
                // A null StartDateLoyalty sends no lower bound. Otherwise the value comes
                // from StartDateLoyalty.
                this.paymentHistoryFromDate = StartDateLoyalty == null ? null : Convert.ToDateTime(StartDateLoyalty).ToString("yyyy-MM-dd");
                this.paymentHistoryToDate = EndDateLoyalty == null ? null : Convert.ToDateTime(EndDateLoyalty).ToString("yyyy-MM-dd");

                // Paging for this request comes from paymenthistoryurrentPage and
                // PaymentHistoryPageSize.
                this.LoyaltyHistoryPopulateRecords(ApplicationData.Instance.SelectedCourse.Club.ClubId,
                                         this.paymenthistoryurrentPage,
                                         this.PaymentHistoryPageSize,
                                         this.paymentHistoryFromDate,
                                         this.paymentHistoryToDate
                                         );
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true,ex);
            }
        }

        public ICommand ClearAllPurchaseHistorySearchCommand { get; set; }

        public ICommand AllPurchaseHistorySearchCommand { get; set; }

        public ICommand ExportExcelOfAllPurchaseHistoryCommand { get; set; }

        /// <summary>
        /// Assigning a new collection raises a change notification. Additions and removals inside
        /// the collection are reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<CustomerOrder> MemberOrders
        {
            get
            {
                return this.memberOrders;
            }

            set
            {
                this.memberOrders = value;
                this.RaisePropertyChanged(() => MemberOrders);
            }
        }

        public bool IsSearchModeAllPurchaseHistory
        {
            get
            {
                return this.isSearchModeAllPurchaseHistory;
            }

            set
            {
                this.isSearchModeAllPurchaseHistory = value;
                this.RaisePropertyChanged(() => IsSearchModeAllPurchaseHistory);
            }
        }
        public string SearchAllPurchaseHistoryOrderId
        {
            get
            {
                return this._SearchAllPurchaseHistoryOrderId;
            }
            set
            {
                this._SearchAllPurchaseHistoryOrderId = value;
                RaisePropertyChanged(() => SearchAllPurchaseHistoryOrderId);
            }
        }

        private string searchTerm { get; set; }
        private long? searchByIdTerm { get; set; }

        /// <summary>
        /// Turns the loaded orders into rows with underscore-named fields such as Order_Number and
        /// writes them with the purchase date range. The Excel flag is set even when nothing is
        /// loaded. When the list is null, no export call is made.
        /// </summary>
        private void ExportExcelOfPurchaseHistory()
        {
            this.IsPurchaseHistoryExcel = true;
            if (this.CustomerOrders != null)
            {
                // Timestamps are converted to local time before formatting. An empty or null date
                // string gives blank text. The order date shows day, short month, year and a
                // 12-hour time with AM/PM. The payment date keeps only the day part.
                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(this.CustomerOrders.Select(x => new
                {
                    Order_Number = x.ID == null ? new long?() : x.ID,
                    Date = string.IsNullOrEmpty(x.OrderDate) ? "" : Convert.ToDateTime(x.OrderDate).ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                    Subtotal = x.Subtotal == null ? new Double?() : x.Subtotal,
                    Tax_Amount = x.TaxAmount == null ? new Double?() : x.TaxAmount,
                    Grand_Total = x.GrandTotal == null ? new Double?() : x.GrandTotal,
                    Payment_Type = x.PaymentType,
                    Payment_Date = string.IsNullOrEmpty(x.PaidAt) ? "" : Convert.ToDateTime(x.PaidAt).ToLocalTime().ToString("dd MMM yyyy"),
                    Status = x.StatusString,
                    Payment_status = x.PaymentStatus
                }).ToList()), "Purchase History", "PurchaseHistory", "PurchaseHistory", this.StartDate.ToString(), this.EndDate.ToString());
            }
        }

        /// <summary>
        /// Follows the same pattern for the loyalty ledger: the entity ID serves as the order
        /// number, followed by the description, the local creation time, the points and the
        /// balance. A null creation time gives blank text.
        /// </summary>
        private void ExportExcelOfLoyaltyHistory()
        {

            this.IsLoyaltyHistoryExcel = true;
            if (this.PaymentHistoryLoyaltyLedgerList != null)
            {
                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(this.PaymentHistoryLoyaltyLedgerList.Select(x => new
                {
                    Order_Number = x.EntityId == null ? new long?() : x.EntityId,
                    Transaction = x.Description,
                    Date = x.CreatedAt == null ? "" : Convert.ToDateTime(x.CreatedAt).ToLocalTime().ToString("dd MMM yyyy, h:mm tt"),
                    Points = x.LoyaltyPoint,
                    Balance = x.Balance,
                   
                }).ToList()), "Loyalty History", "LoyaltyHistory", "LoyaltyHistory", this.StartDate.ToString(), this.EndDate.ToString());
            }
        }        
        /// <summary>
        /// Resets the order-ID filter, the dates and the paging, then reloads. With page 1 and no
        /// order ID, the reload clears the list and sends an unfiltered request.
        /// </summary>
        private void PurchaseHistoryClearSearch()
        {
            SearchPurchaseHistoryOrderId = null;
            CustomerOrders = null;
            PurchaseHistoryCurrentPage = 1;
            // The page size goes back to purchasehistorypagesize, the value that
            // LoadPurchaseHistoryData sends.
            PurchaseHistoryPageSize = purchasehistorypagesize;
            StartDate = null;
            EndDate = null;
            LoadPurchaseHistoryData();
        }

        // Selected start date
        public DateTime? PurchaseHistoryStartDate
        {
            get { return _purchaseHistoryStartDate; }
            set
            {
                _purchaseHistoryStartDate = value;
                RaisePropertyChanged(() => PurchaseHistoryStartDate);
            }
        }

        // Selected end date
        public DateTime? PurchaseHistoryEndDate
        {
            get { return _purchaseHistoryEndDate; }
            set
            {
                _purchaseHistoryEndDate = value;
                RaisePropertyChanged(() => PurchaseHistoryEndDate);
            }
        }

        public String AllPurchaseHistoryCourseMembershipGroupType
        {
            get
            {
                return this.allPurchaseHistoryCourseMembershipGroupType;
            }

            set
            {
                this.allPurchaseHistoryCourseMembershipGroupType = value;
                this.RaisePropertyChanged(() => AllPurchaseHistoryCourseMembershipGroupType);
            }
        }
        public String AllPurchaseHistoryEntityType
        {
            get
            {
                return this.allPurchaseHistoryEntityType;
            }

            set
            {
                this.allPurchaseHistoryEntityType = value;
                this.RaisePropertyChanged(() => AllPurchaseHistoryEntityType);
            }
        }
        public int? AllPurchaseHistoryPage
        {
            get
            {
                return this.allPurchaseHistoryPage;
            }

            set
            {
                this.allPurchaseHistoryPage = value;
                this.RaisePropertyChanged(() => AllPurchaseHistoryPage);
            }
        }

        /// <summary>
        /// Advances the page and then reloads. Outside search mode, this requests the following
        /// page and adds it to the orders already shown. In search mode, the search runs again,
        /// starting with its date check.
        /// </summary>
        public void PurchaseHistoryGetNextPage()
        {
            try
            {
                PurchaseHistoryCurrentPage = PurchaseHistoryCurrentPage + 1;

                if(SelectedFilterOption == "All")
                {
                    if (IsSearchModePurchaseHistory == true)
                    {
                        this.SearchedResult_PurchaseHistory();
                    }
                    else
                    {
                        LoadPurchaseHistoryData();
                    }

                }
                else
                {
                    if (IsSearchModePurchaseHistory == true)
                    {
                        this.SearchedResult_PurchaseHistory();
                    }
                    else
                    {
                        LoadPurchaseHistoryData();
                    }
                }

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
        /// <summary>
        /// Steps the page back by one and reloads by the same rule as PurchaseHistoryGetNextPage.
        /// When the result is still above page 1, the returned orders are merged with the list, and
        /// de-duplication by ID stops them repeating. When the result is page 1, the list starts
        /// over.
        /// </summary>
        public void PurchaseHistoryPreviousPage()
        {
            try
            {
                PurchaseHistoryCurrentPage = PurchaseHistoryCurrentPage - 1;

                if(SelectedFilterOption == "All")
                {
                    if (IsSearchModePurchaseHistory == true)
                    {
                        this.SearchedResult_PurchaseHistory();
                    }
                    else
                    {
                        LoadPurchaseHistoryData();
                    }
                }
                else
                {
                    if (IsSearchModePurchaseHistory == true)
                    {
                        this.SearchedResult_PurchaseHistory();
                    }
                    else
                    {
                        LoadPurchaseHistoryData();
                    }
                }

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Shows the receipt dialog only when receipts are enabled for the whole application. An
        /// order without an ID opens with 0. The dialog is modal and owned by the customer popup.
        /// </summary>
        private void OpenReceiptDetails(CustomerOrder data)
        {
            if (ApplicationData.Instance.ShowReceipts == Visibility.Visible)
            {
                ReceiptPopupView view = new ReceiptPopupView(data.ID.GetValueOrDefault(), this.EventAggregator)
                {
                    Owner = this.addCustomerPopUp
                };
                view.ShowDialog();
            }
        }

        /// <summary>
        /// Passes the path to Process.Start as the file name. When shell execution is in effect,
        /// the file opens in the program associated with it. A start failure is reported through
        /// HandleExceptionErrorMessage.
        /// </summary>
        private void OpenPdf(string path)
        {
            try
            {

                System.Diagnostics.Process myFileViewer = new System.Diagnostics.Process();

                ProcessStartInfo info = new ProcessStartInfo();
                myFileViewer.StartInfo = info;
                info.FileName = path;

                myFileViewer.Start();

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Builds a one-table A4 receipt into the given stream and closes the stream itself, so the
        /// caller must not use fs afterwards. The margins are 25 points left and right and 30
        /// points top and bottom.
        /// </summary>
        private void GeneratePdf(FileStream fs)
        {
            try
            {
                iTextSharp.text.Document pdfDoc = new iTextSharp.text.Document(PageSize.A4, 25, 25, 30, 30);
                PdfWriter writer = PdfWriter.GetInstance(pdfDoc, fs);

                // Add meta information to the PDF file. 
                pdfDoc.AddAuthor("fenvoria llc");
                pdfDoc.AddCreator("fenvoria llc");
                pdfDoc.AddKeywords("fenvoria llc");
                pdfDoc.AddSubject("Receipt");
                pdfDoc.AddTitle("Receipt");

                //Initialize the file.
                pdfDoc.Open();

                // Four columns match the column spans used in Add_Content_To_PDF.
                PdfPTable tableLayout = new PdfPTable(4);


                pdfDoc.Add(Add_Content_To_PDF(tableLayout));

                //Close the PDF document.
                pdfDoc.Close();
                // Closing the document finishes the PDF in fs. The writer and the stream are
                // closed after it.
                writer.Close();

                //If the file is open and Close the file.
                fs.Close();

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }

        }

        /// <summary>
        /// Fills the table row by row: a centred sale number, the date, a header row, one block per
        /// tee booking with its group members, and one block per menu item with its options. Total,
        /// tax, grand total and cash-paid rows come last. iTextSharp places cells left to right and
        /// wraps after four columns, so each row's spans add up to four: header 1+2+1, booking 1+3,
        /// member and item 1+2+1, total 2+1+1, tax 3+1.
        /// </summary>
        private PdfPTable Add_Content_To_PDF(PdfPTable tableLayout)
        {

            // Relative widths of 9, 30, 30 and 30 give the # column 9/99 of the table, about 9%.
            // The table itself takes 80% of the page's usable width.
            float[] widths = new float[] { 9f, 30f, 30f, 30f };
            tableLayout.SetWidths(widths);
            tableLayout.WidthPercentage = 80;

            // Helvetica is one of the standard PDF fonts. Here it uses CP1252 encoding and is not
            // embedded. font1 is 12-point bold for labels, and font2 is 11-point normal for
            // values.
            var baseFont = BaseFont.CreateFont("Helvetica", BaseFont.CP1252, false);
            var font1 = new Font(baseFont, 12, Font.BOLD);
            var font2 = new Font(baseFont, 11, Font.NORMAL);

            // These two rows use the default font because no font is passed to them.
            tableLayout.AddCell(new PdfPCell(new Phrase("Sale No : " + SaleNumber)) { Colspan = 4, Border = 0, PaddingBottom = 20, HorizontalAlignment = Element.ALIGN_CENTER });
            tableLayout.AddCell(new PdfPCell(new Phrase("Date : " + SaleDate)) { Colspan = 4, Border = 0, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
            tableLayout.AddCell(new PdfPCell(new Phrase("#", font1)) { Border = 0, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
            tableLayout.AddCell(new PdfPCell(new Phrase("Product", font1)) { Border = 0, Colspan = 2, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
            tableLayout.AddCell(new PdfPCell(new Phrase("SubTotal", font1)) { Border = 0, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_RIGHT });

            // The line counter is shared by tee bookings and menu items, so numbering carries on.
            // For example, two bookings and three menu items are numbered 1 to 5.
            int i = 1;
            foreach (var p in this.TeeBookings)
            {
                // A Border of 1 is the top edge in iTextSharp, so each numbered line has a rule
                // above it. Member and option rows use 0 and have no rule.
                tableLayout.AddCell(new PdfPCell(new Phrase(i.ToString(), font2)) { Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
                tableLayout.AddCell(new PdfPCell(new Phrase(String.Format("{0} | Booking {1} | {2} Holes", p.TeeDate.ToString(), p.Id.ToString(), p.Holes.ToString()), font2)) { Colspan = 3, Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
                foreach (var j in p.TeeBookingGroupMember)
                {
                    tableLayout.AddCell(new PdfPCell(new Phrase(" ", font2)) { Border = 0, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
                    tableLayout.AddCell(new PdfPCell(new Phrase(j.FirstName + " " + j.LastName, font2)) { Border = 0, Colspan = 2, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
                    // Price must have a value here because .Value is read. It is cast to decimal
                    // and formatted with $0.00, so 12.5 prints as $12.50.
                    tableLayout.AddCell(new PdfPCell(new Phrase(((decimal)j.Price.Value).ToString("$0.00"), font2)) { Border = 0, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_RIGHT });
                }

                i++;
            }

            foreach (var p in this.MenuItems)
            {
                tableLayout.AddCell(new PdfPCell(new Phrase(i.ToString(), font2)) { Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
                tableLayout.AddCell(new PdfPCell(new Phrase(p.MenuItemName, font2)) { Colspan = 2, Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
                // A menu item's unit price goes in the fourth column. Its options follow beneath
                // it, each with its own price in the same column.
                tableLayout.AddCell(new PdfPCell(new Phrase(p.UnitPrice.ToString("$0.00"), font2)) { Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_RIGHT });
                foreach (var mo in p.OrderMenuOptionDetail)
                {
                    tableLayout.AddCell(new PdfPCell(new Phrase(" ", font2)) { Border = 0, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
                    tableLayout.AddCell(new PdfPCell(new Phrase(mo.MenuOptionName, font2)) { Border = 0, Colspan = 2, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
                    tableLayout.AddCell(new PdfPCell(new Phrase(((decimal)mo.MenuOptionPrice).ToString("$0.00"), font2)) { Border = 0, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_RIGHT });
                }
                i++;
            }

            tableLayout.AddCell(new PdfPCell(new Phrase("Total Items", font1)) { Colspan = 2, Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
            // The count is followed by the word Total, and TotalAmount fills the last column. For
            // example, 7 items and a subtotal of 40 print as "7   Total" and "$40.00".
            tableLayout.AddCell(new PdfPCell(new Phrase(this.TotalItems.ToString() + "   Total", font2)) { Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
            tableLayout.AddCell(new PdfPCell(new Phrase(this.TotalAmount.ToString("$0.00"), font2)) { Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_RIGHT });
            
            tableLayout.AddCell(new PdfPCell(new Phrase("Tax", font1)) { Colspan = 3, Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
            tableLayout.AddCell(new PdfPCell(new Phrase(this.TaxAmount.ToString("$0.00"), font2)) { Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_RIGHT });
            
            tableLayout.AddCell(new PdfPCell(new Phrase("Grand Total", font1)) { Colspan = 3, Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
            tableLayout.AddCell(new PdfPCell(new Phrase(this.GrandTotal.ToString("$0.00"), font2)) { Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_RIGHT });
            
            // The payment label is fixed text. The amount is whatever Paid holds.
            tableLayout.AddCell(new PdfPCell(new Phrase("Paid (Cash)", font1)) { Colspan = 3, Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_LEFT });
            tableLayout.AddCell(new PdfPCell(new Phrase(this.Paid.ToString("$0.00"), font2)) { Border = 1, PaddingBottom = 7, HorizontalAlignment = Element.ALIGN_RIGHT });
         

            return tableLayout;
        }

        /// <summary>
        /// Copies the totals from OrderDetail into the decimal fields that the PDF prints. A null
        /// Subtotal becomes 0.
        /// </summary>
        void UpdateTotal()
        {
            TotalAmount = (decimal)(OrderDetail.Subtotal == null ? 0 : OrderDetail.Subtotal);
            TaxAmount = (decimal)(OrderDetail.TaxAmount);
            GrandTotal = (decimal)(OrderDetail.GrandTotal);
            // TotalItems adds up the entries in five collections. For example, 2 tee bookings, 1
            // group check-in, 3 ordered items, 0 line items and 1 membership payment give 7. All
            // five collections must be non-null.
            TotalItems = (OrderDetail.TeeBookings.Count + OrderDetail.TeeGroupBookingCheckins.Count + OrderDetail.ItemsOrdered.Count + OrderDetail.OrderLineItems.Count + OrderDetail.MembershipPayments.Count);
        }

        /// <summary>
        /// Opens the loyalty adjustment dialog modally for this customer. It subscribes to the
        /// dialog's AfterSave event, so a saved adjustment runs the loyalty search again with the
        /// current date range.
        /// </summary>
        public void OnMakeLoyaltyAdjustment(object obj)
        {
            customerLoyaltyAdjustmentWindow = new CustomerLoyaltyAdjustmentWindow(this.EventAggregator, this.CustomerId);
            customerLoyaltyAdjustmentWindow.Owner = this.addCustomerPopUp;
            customerLoyaltyAdjustmentWindow.viewModel.AfterSave += MembershipLoyaltyAdjustment_AfterSave;
            customerLoyaltyAdjustmentWindow.ShowDialog();
        }

        /// <summary>
        /// Runs the loyalty search again, including its date check, so the loyalty history is
        /// reloaded after an adjustment is saved.
        /// </summary>
        public void MembershipLoyaltyAdjustment_AfterSave(object sender, EventArgs e)
        {
            SearchedResult_LoyaltyHistory();
        }
    }
}

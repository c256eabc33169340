/*
 * Builds printable barcode labels for received purchase-invoice items and sends them to a PDF
 * viewer or a printer. The constructor renders a preview barcode for the first item and sets
 * defaults. The print command runs OnPrintAllBarcode, which walks the items in order. For each
 * item it fetches a member price range over REST into DiscountPriceRange, renders a CODE_128
 * barcode to a PNG and reads it back. It then builds iTextSharp elements for the label and pairs
 * them with the item's quantity for an L5160 label creator. The older path writes one image per
 * copy to the temp folder, lays them out in a table and prints through the shell.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Data;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using iTextSharp.text;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using RestSharp;
using ZXing;
using ZXing.Common;
using System.Windows.Media.Imaging;
using System.Drawing.Printing;
using System.Diagnostics;
using POSApp.ViewModels.Settings.SharpPDFLabel;
using POSApp.ViewModels.Settings.SharpPDFLabel.Labels.A4Labels.Avery;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using POSApp.Data.DataModels.Settings;
using POSApp.Config;
using POSApp.DialogWindows.Settings;
using Font = iTextSharp.text.Font;
using Image = iTextSharp.text.Image;

namespace POSApp.ViewModels.Settings
{
    public class ReceiveItemPrintLablePopupViewModel : ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// The popup this view model drives; both print paths close it once their output has been
        /// produced.
        /// </summary>
        private ReceiveItemPrintLablePopup receiveItemPrintLablePopup;
        /// <summary>
        /// Items to label. The constructor and OnBarcode read index 0, so the collection is
        /// expected to hold at least one item.
        /// </summary>
        private ObservableCollection<PurchaseInvoiceItemPrint> purchaseInvoiceItemsp;
        private string printerName;
        private int labelHeight;
        private int labelwidth;
        private string printersize;
        private int pdfColumns;
        private float[] pdfColumnsWidht;
        /// <summary>
        /// Copy count entered in the popup. With a single item it replaces that item's
        /// ReceivedQunatity before printing. The older table layout also uses it as its number of
        /// image cells.
        /// </summary>
        private int totalqauntityn;
        private bool _IsButtonCounterEnabled;
        /// <summary>
        /// Passed straight to the label creator; OnPrintAllBarcode refuses any value below 1.
        /// </summary>
        private int startAt;
        public int StartAt
        {
            get => startAt;
            set
            {
                startAt = value;
                RaisePropertyChanged(nameof(StartAt));
            }
        }
        private Bitmap bitImage;
        private System.Windows.Media.Imaging.BitmapSource bitImagen;

        /// <summary>
        /// Written by GetDiscountPriceRange and read right after it for the same item. A lookup
        /// with no Record or a false Status leaves the value from the previous item in place.
        /// </summary>
        private PriceRange discountPriceRange;
        private Type Renderer { get; set; }
        private readonly ZXing.Presentation.BarcodeReader reader = new ZXing.Presentation.BarcodeReader();

        private EncodingOptions EncodingOptions { get; set; }
        public ICommand PrintBarcodeLabel { get; set; }
        /// <summary>
        /// Stores the popup and items, then takes the copy count from the separate quantity item.
        /// It renders the preview barcode and picks the defaults the print command checks.
        /// </summary>
        public ReceiveItemPrintLablePopupViewModel(ReceiveItemPrintLablePopup receiveItemPrintLablePopup, ObservableCollection<PurchaseInvoiceItemPrint> purchaseInvoiceItemsp, PurchaseInvoiceItemPrint purchaseInvoiceItemPrintQyt)
        {
            this.receiveItemPrintLablePopup = receiveItemPrintLablePopup;
            this.purchaseInvoiceItemsp = purchaseInvoiceItemsp;

            PrintBarcodeLabel = new DelegateCommand(OnPrintAllBarcode);


            // The quantity item's TotalQuantity becomes the starting copy count shown in the
            // popup.
            Totalqauntityn = Convert.ToInt32(purchaseInvoiceItemPrintQyt.TotalQuantity);


            // Needs the item collection already stored, because it reads the first item's barcode.
            OnBarcode();
            // The counter control is enabled only for zero or one item, matching the print path,
            // which overwrites the quantity only in that case.
            if (purchaseInvoiceItemsp.Count <= 1)
            {
                IsButtonCounterEnabled = true;
            }
            else
            {
                IsButtonCounterEnabled = false;
            }

            // The default matches one of the strings ConverterForBarcodeSize recognises, so the
            // label size fields get values on the first print. printerName is set through the
            // field, so no change notification is raised for it.
            PrinterSize = "2.625\" x 1\"";
            printerName = "PDF";
            StartAt = 1;
        }

        /// <summary>
        /// Older print path. It writes one barcode PNG per copy into the temp PDFFiles folder, then
        /// hands the folder to createPdfFromImage, which builds the PDF and sends it to the
        /// printer.
        /// </summary>
        private void OnPrintAllBarcodeold()
        {

            if ((this.PrinterSize != null) && (this.PrinterName != null))
            {
                try
                {
                    string path = Path.GetTempPath();
                    string pdfName = path + "PDFFiles\\PDFFile.pdf";
                    int test = 0;
                    string lowerstemail = "";
                    // File.Exists is false for a directory, so a missing or existing PDFFiles
                    // folder leads to CreateDirectory, which does nothing if it exists. Only a
                    // plain file with that name is deleted and replaced by the folder.
                    if (!File.Exists(Path.GetTempPath() + "PDFFiles"))
                    {
                        Directory.CreateDirectory(Path.GetTempPath() + "PDFFiles");
                    }
                    else if (File.Exists(Path.GetTempPath() + "PDFFiles"))
                    {
                        File.Delete(Path.GetTempPath() + "PDFFiles");
                        Directory.CreateDirectory(Path.GetTempPath() + "\\PDFFiles");
                    }
                    // testr is the running image number across all items and testre remembers
                    // where the current item starts, so file names never restart at zero.
                    int testr = 0;
                    int testre = 0;
                    if (purchaseInvoiceItemsp.Count <= 1)
                    {
                        purchaseInvoiceItemsp[0].ReceivedQunatity = Totalqauntityn;
                    }
                    else
                    {
                        IsButtonCounterEnabled = false;
                    }
                    // Trace with quantities 3, 2 and 4. The first item writes img0 to img2 and
                    // leaves testr at 3. The second raises test to 5 and writes img3 and img4. The
                    // third raises it to 9 and writes img5 to img8.
                    for (int i = 0; i < purchaseInvoiceItemsp.Count; i++)
                    {
                        ConverterForBarcodeSize();
                        test = Convert.ToInt32(purchaseInvoiceItemsp[i].ReceivedQunatity);
                        lowerstemail = purchaseInvoiceItemsp[i].Barcode;
                        if (testr != 0)
                        { test = testr + test; testre = testr; }
                        testr = testre;
                        for (; testr < test; testr++)
                        {
                            // When EncodingOptions is null the writer uses the current label size
                            // from ConverterForBarcodeSize. PureBarcode false puts the encoded
                            // text under the bars, and the margin is zero.
                            BarcodeWriter writer = new BarcodeWriter
                            {
                                Format = ZXing.BarcodeFormat.CODE_128,
                                Options = EncodingOptions ?? new EncodingOptions()
                            {

                                Height = LabelHeight,
                                Width = Labelwidth,
                                PureBarcode = false,
                                GS1Format = true,
                                Margin = 0

                            }
                            };
                            // Converts the GDI bitmap into a WPF BitmapSource so SaveBarcodeImage
                            // can encode it as PNG.
                            BitmapSource image6 = Imaging.CreateBitmapSourceFromHBitmap(writer.Write(lowerstemail.ToString()).GetHbitmap(), IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                            SaveBarcodeImage(path + "PDFFiles\\img" + testr + ".png", image6.Clone());
                        }
                    }
                    // Image names start at img0 and run consecutively, which is what
                    // createPdfFromImage expects when it opens img0 up to one less than the copy
                    // count.
                    createPdfFromImage(path + "PDFFiles\\", pdfName);
                }
                catch (Exception ex)
                {
                }
            }
            else
            {
                if ((this.PrinterName == null) || (String.IsNullOrEmpty(this.PrinterName)))
                {
                    System.Windows.MessageBox.Show("Please select Printer Name");
                    return;
                }
                if ((this.PrinterSize == null) || (String.IsNullOrEmpty(this.PrinterSize)))
                {
                    System.Windows.MessageBox.Show("Please select Barcode Size");
                    return;
                }
            }
        }
        /// <summary>
        /// Main print path, bound to PrintBarcodeLabel. Items are processed one at a time because
        /// each waits for its own price lookup before its label elements are built.
        /// </summary>
        public async void OnPrintAllBarcode()
        {
            // Printer name and size must be non-null and both counts positive. Otherwise one of
            // the messages at the end is shown, checked in the order start, quantity, printer,
            // size.
            if ((this.PrinterSize != null) && (this.PrinterName != null) && this.StartAt > 0 && this.Totalqauntityn > 0)
            {
                // For a single item the popup's copy count becomes that item's quantity; with
                // several items each keeps its own ReceivedQunatity.
                if (purchaseInvoiceItemsp.Count <= 1)
                {
                    purchaseInvoiceItemsp[0].ReceivedQunatity = Totalqauntityn;
                }
                else
                {
                    IsButtonCounterEnabled = false;
                }
                //Set folder path  
                String userDownloadsFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                // The trailing backslash matters because later paths are built by string
                // concatenation, as in Downloads\MultipleBarcode.
                String BarcodeFolderPath = Path.Combine(userDownloadsFolderPath, @"Downloads\");

                // The L5160 sheet layout supplies the label width used to scale the barcode and is
                // handed to the label creator that lays out the pages.
                L5160 label = new L5160();
                ReceiveInventoryMultipleLabelCreator ReceiveInventoryMultiplelabelCreator = new ReceiveInventoryMultipleLabelCreator(label);
                List<IElement> Itemprintlist = new List<IElement>();
                List<KeyValuePair<List<IElement>, long?>> PrintItemlist = new List<KeyValuePair<List<IElement>, long?>>();
                foreach (PurchaseInvoiceItemPrint InventoryItem in purchaseInvoiceItemsp)
                {
                    // Awaited before the price text is built, since DiscountPriceRange is read a
                    // few lines below for this same item.
                    await GetDiscountPriceRange(InventoryItem);
                    // Recomputes LabelHeight and Labelwidth from PrinterSize so the writer below
                    // gets sizes for the current selection.
                    ConverterForBarcodeSize();
                    BarcodeWriter writer = new BarcodeWriter
                    {
                        Format = ZXing.BarcodeFormat.CODE_128,
                        Options = EncodingOptions ?? new EncodingOptions()
                        {

                            Height = LabelHeight,
                            Width = Labelwidth,
                            PureBarcode = false,
                            GS1Format = true,
                            Margin = 0

                        }
                    };
                    // The bitmap is also kept on the item, and the WPF conversion below reads it
                    // from there.
                    var encodedImage = writer.Write(InventoryItem.Barcode);
                    InventoryItem.BitImage = encodedImage;
                    BitmapSource image6 = Imaging.CreateBitmapSourceFromHBitmap(InventoryItem.BitImage.GetHbitmap(), IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

                    // Same folder check as in the older path: an existing directory is kept and a
                    // plain file with that name is replaced by a folder.
                    if (!File.Exists(BarcodeFolderPath + "MultipleBarcode"))
                    {
                        Directory.CreateDirectory(BarcodeFolderPath + "MultipleBarcode");
                    }
                    else if (File.Exists(BarcodeFolderPath + "MultipleBarcode"))
                    {
                        File.Delete(BarcodeFolderPath + "MultipleBarcode");
                        Directory.CreateDirectory(BarcodeFolderPath + "MultipleBarcode");
                    }
                    // Every item uses the same file name. The PNG is read back into memory below
                    // before the next item overwrites it, so those two steps must stay inside the
                    // same loop pass.
                    var uniqueIdentifier = "Barcodeimg.png";
                    SaveBarcodeImage(BarcodeFolderPath + "MultipleBarcode\\" + uniqueIdentifier, image6.Clone());

                    string MemberPrice = string.Empty;
                    string strlowestprice = string.Empty;
                    string strhighestprice = string.Empty;
                    string strmemberprice = string.Empty;
                    // Member price text is built only when a range is known and the
                    // ShowMemberPricesonInventoryLabels setting is true. It stays empty when the
                    // selling price equals both ends of the range.
                    if (DiscountPriceRange != null)
                    {
                        strhighestprice = Convert.ToString(DiscountPriceRange.HigestPrice);
                        strlowestprice = Convert.ToString(DiscountPriceRange.LowestPrice);

                        if (Convert.ToBoolean(POSApp.ApplicationData.Instance.Settings.ShowMemberPricesonInventoryLabels.ToString()))
                        {
                            if (InventoryItem.SellingPrice == DiscountPriceRange.HigestPrice && InventoryItem.SellingPrice == DiscountPriceRange.LowestPrice)
                            {
                                strmemberprice = string.Empty;
                            }
                            else
                            {
                                // The two ends are compared as strings. For instance "8.00" and
                                // "9.00" give "Member Price: $8.00 - $9.00", while equal strings
                                // give a single price.
                                if (strlowestprice != strhighestprice)
                                {
                                    MemberPrice = "Member Price: $" + strlowestprice + " - $" + strhighestprice;
                                }
                                else
                                {
                                    MemberPrice = "Member Price: $" + strlowestprice;
                                }

                            }
                        }
                    }
                    // Rounds the selling price to two places and splits it on the dot. For example
                    // 12.5 formats as "12.50", giving BeforePrice "12" and AfterPrice "50" for the
                    // large and small price chunks.
                    var list = string.Format("{0:0.00}", decimal.Round(Convert.ToDecimal(InventoryItem.SellingPrice), 2)).Split('.');
                    var BeforePrice = list[0];
                    var AfterPrice = list[1];
                    // A fresh list per item, so each KeyValuePair added below owns its own
                    // elements.
                    Itemprintlist = new List<IElement>();
                    // Step 2: Setting the name of an item
                    string FullName = Convert.ToString(InventoryItem.FullName);
                    //  Step 3: Creating Paragraphs
                    Paragraph para1 = new Paragraph();
                    // Step 4: Setting the line leading
                    para1.SetLeading(11f, 0);
                    // Step 5: Setting the allignment
                    para1.Alignment = Element.ALIGN_CENTER;
                    // Step 8: Adding more chunk                   
                    //item name
                    Font f1 = FontFactory.GetFont("proxima-nova-alt", "Cp1250", true, 10, Font.BOLD, BaseColor.Black);
                    Chunk c2 = new Chunk(FullName, f1);
                    para1.Add(c2);
                    Itemprintlist.Add(para1);

                    //Space
                    Paragraph paraS = new Paragraph();
                    // Step 4: Setting the line leading
                    paraS.SetLeading(4f, 0);
                    // Step 5: Setting the allignment
                    paraS.Alignment = 1;
                    Font fontSpace = FontFactory.GetFont("proxima-nova-alt", "Cp1250", true, 4, Font.BOLD, BaseColor.Black);
                    Chunk cs = new Chunk(" ", fontSpace);
                    paraS.Add(cs);
                    Itemprintlist.Add(paraS);

                    //image
                    FileStream fileStream = new FileStream(BarcodeFolderPath + "MultipleBarcode\\" + uniqueIdentifier, FileMode.Open);
                    MemoryStream ms = new MemoryStream();
                    byte[] imageBuffer = new byte[32768];
                    int read;
                    while ((read = fileStream.Read(imageBuffer, 0, imageBuffer.Length)) > 0)
                    {
                        ms.Write(imageBuffer, 0, read);
                    }
                    var img = iTextSharp.text.Image.GetInstance(ms.GetBuffer());

                    // Keeps the aspect ratio while fitting within half the L5160 label width and
                    // 25 points of height, then centres the image.
                    img.ScaleToFit(label.Width / 2, 25f);
                    img.Alignment = 1;
                    Itemprintlist.Add(img);
                    fileStream.Close();

                    Paragraph para = new Paragraph();
                    // Step 4: Setting the line leading
                    para.SetLeading(12f, 0);
                    // Step 5: Setting the allignment
                    para.Alignment = Element.ALIGN_CENTER;
                    // Step 8: Adding more chunk
                    Font f2 = FontFactory.GetFont("proxima-nova-alt", "Cp1250", true, 9, Font.NORMAL, BaseColor.Black);
                    // The member price is added only when it was built above; otherwise the price
                    // line starts with the position mark.
                    if (MemberPrice != string.Empty)
                    {
                        Chunk chunk1 = new Chunk(" " + MemberPrice, f2);
                        para.Add(chunk1);
                    }
                    // The VerticalPositionMark chunk splits the line, leaving the member price at
                    // the left and pushing the price that follows to the right edge.
                    Chunk c = new Chunk(new VerticalPositionMark());
                    para.Add(c);
                    Font f3 = FontFactory.GetFont("proxima-nova-alt", "Cp1250", true, 6, Font.BOLD, BaseColor.Black);
                    // The price prints as a small raised "$", the whole amount at 12 points, then
                    // the cents at 6 points, raised 4 points and underlined.
                    Chunk chunk3 = new Chunk("  $ ", f3);
                    chunk3.SetTextRise(4f);
                    para.Add(chunk3);
                    Font f4 = FontFactory.GetFont("proxima-nova-alt", "Cp1250", true, 12, Font.BOLD, BaseColor.Black);
                    Chunk chunk = new Chunk(BeforePrice, f4);   
                    para.Add(chunk);
                    Font f5 = FontFactory.GetFont("proxima-nova-alt", "Cp1250", true, 6, Font.BOLD, BaseColor.Black);
                    Chunk chunk2 = new Chunk(" " + AfterPrice, f5);
                    chunk2.SetUnderline(0.5f, 3f);
                    chunk2.SetTextRise(4f);
                    para.Add(chunk2);
                    Itemprintlist.Add(para);
                    // Each item's elements are paired with its ReceivedQunatity, which for a
                    // single item was set from the popup count above.
                    PrintItemlist.Add(new KeyValuePair<List<IElement>, long?>(Itemprintlist, InventoryItem.ReceivedQunatity));

                }
                string path = System.IO.Path.Combine(BarcodeFolderPath, @"MultipleBarcode\MultipleBarcodePDFTemplate.pdf");
                #region Filling info into report
                // Receives the total copy count, the StartAt value and the per-item element lists,
                // and returns the finished PDF as a stream.
                Stream s = ReceiveInventoryMultiplelabelCreator.CreateMultipleLabelPDF(Totalqauntityn, StartAt, PrintItemlist);
                #endregion

                #region openingPDF
                //save to file

                FileStream fs = System.IO.File.Create(path);
                // Copies the PDF stream into the file in 2048-byte blocks. File.Create replaces
                // any earlier PDF at the same path.
                int chunkSize = 2048;
                int bytesRead;
                byte[] buffer = new byte[chunkSize];
                while ((bytesRead = s.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fs.Write(buffer, 0, bytesRead);
                }
                s.Close();
                fs.Close();

                OpenPdf((new Uri(path)).AbsoluteUri);
                #endregion
                // Closing the popup is the last step, so a failure earlier in the method leaves it
                // open.
                if (this.receiveItemPrintLablePopup != null)
                {
                    this.receiveItemPrintLablePopup.Close();
                }

            }
            else if (this.StartAt < 1)
            {
                System.Windows.MessageBox.Show("Start At should 1 or higher");
            }
            else if (this.Totalqauntityn < 1)
            {
                System.Windows.MessageBox.Show("Quantity should 1 or higher");
            }
            else if ((this.PrinterName == null) || (String.IsNullOrEmpty(this.PrinterName)))
            {
                System.Windows.MessageBox.Show("Please select Printer Name");
            }
            else if ((this.PrinterSize == null) || (String.IsNullOrEmpty(this.PrinterSize)))
            {
                System.Windows.MessageBox.Show("Please select Barcode Size");
            }
        }
        /// <summary>
        /// Requests the member price range for one inventory item by its Id, using the configured
        /// endpoint and headers. On success it stores the range in DiscountPriceRange.
        /// </summary>
        public async Task GetDiscountPriceRange(PurchaseInvoiceItemPrint InventoryItem)
        {
            int courseid = ApplicationData.Instance.SelectedCourse.ID;
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetDiscountPriceRange, Method.GET);
            request.AddParameter("InventoryId", InventoryItem.Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            var source = new CancellationTokenSource();
            var response = (await client.ExecuteTaskAsync(request, source.Token)).Content;
            // The raw response body is parsed as DiscountPriceRangeResponseBody; a response
            // without a Record changes nothing.
            DiscountPriceRangeResponseBody resultSettings = JsonConvert.DeserializeObject<DiscountPriceRangeResponseBody>(response);
            if (resultSettings.Record != null)
            {
                try
                {
                    // A false Status passes the server message to HandleResponseMessage and
                    // returns, leaving DiscountPriceRange as it was.
                    if (!resultSettings.Status)
                    {
                        HandleResponseMessage(resultSettings.Message, null);
                        return;
                    }
                    if (resultSettings.Status)
                    {
                        this.DiscountPriceRange = resultSettings.Record.DiscountPriceRange;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }
        /// <summary>
        /// Open the passed PDF in the appropriate viewer
        /// </summary>
        /// <param name="path"></param>
        private static void OpenPdf(string path)
        {
            try
            {
                Process.Start(new ProcessStartInfo("chrome.exe", path));
            }
            catch
            {
                Process proc = new Process();
                ProcessStartInfo procInfo = new ProcessStartInfo();
                proc.StartInfo = procInfo;

                procInfo.FileName = path;
                proc.Start();
            }
        }
        /// <summary>
        /// Renders the first item's barcode at a fixed 40 by 40 size into BitImage for the popup
        /// preview. Any exception leaves BitImage unchanged.
        /// </summary>
        private void OnBarcode()
        {
            try
            {
                string strP = Path.GetTempPath();
                string pdfMake = strP + "PDFFiles\\PDFFile.pdf";
                int test = Convert.ToInt32(purchaseInvoiceItemsp[0].ReceivedQunatity);
                var lowerstemail = purchaseInvoiceItemsp[0].Barcode;
                if (!File.Exists(Path.GetTempPath() + "PDFFiles"))
                {
                    Directory.CreateDirectory(Path.GetTempPath() + "PDFFiles");
                }
                else if (File.Exists(Path.GetTempPath() + "PDFFiles"))
                {
                    File.Delete(Path.GetTempPath() + "PDFFiles");
                    Directory.CreateDirectory(Path.GetTempPath() + "\\PDFFiles");
                }

                BarcodeWriter writer = new BarcodeWriter
                {
                    Format = ZXing.BarcodeFormat.CODE_128,
                    Options = EncodingOptions ?? new EncodingOptions()
                    {
                        Height = 40,
                        Width = 40,
                        PureBarcode = false,
                        GS1Format = true,
                        Margin = 0

                    }
                };
                var encodedImage = writer.Write(lowerstemail.ToString());
                BitImage = encodedImage;
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Lays the numbered PNG images from imageFile out in a borderless A4 table of PDFColumns
        /// columns and writes it to pdfFile. It then prints that file, closes the popup and reports
        /// success.
        /// </summary>
        public void createPdfFromImage(string imageFile, string pdfFile)
        {
            Document document = null;
            try
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    document = new Document(PageSize.A4, 5f, 5f, 5f, 5f);
                    // Two writers are attached to the same document, one to pdfFile and one to the
                    // memory stream, so content added below goes to both.
                    PdfWriter.GetInstance(document, new FileStream(pdfFile, FileMode.Create));
                    PdfWriter pdfTableWriter = PdfWriter.GetInstance(document, memoryStream);
                    pdfTableWriter.SetFullCompression();
                    document.Open();
                    int Width = Convert.ToInt32(120); int Height = Convert.ToInt32(180);
                    // Rounds the cell count up to a full row. With 10 copies and 7 columns, 10 % 7
                    // = 3, so EndRow = 10 + (7 - 3) = 14, giving four blank cells.
                    int EndRow = Convert.ToInt32(Totalqauntityn);
                    if (Convert.ToInt32(Totalqauntityn) % PDFColumns != 0)
                    {
                        EndRow = Convert.ToInt32(Totalqauntityn) + (PDFColumns - Convert.ToInt32(Totalqauntityn) % PDFColumns);
                    }
                    PdfPTable tableLayout = new PdfPTable(PDFColumns);
                    tableLayout.SetWidths(PDFColumnsWidth);

                    tableLayout.DefaultCell.Border = 0;
                    PdfPCell imageCell = new PdfPCell();
                    Paragraph paragraph = new Paragraph();
                    for (int cardnumber = 0; cardnumber < EndRow; cardnumber++)
                    {
                        // Cells below the copy count load img0, img1 and so on from imageFile; the
                        // rest are empty strings that fill out the last row.
                        if (cardnumber < Convert.ToInt32(Totalqauntityn))
                        {
                            FileStream fs1 = new FileStream(imageFile + "img" + cardnumber + ".png", FileMode.Open);
                            Image image1 = Image.GetInstance(fs1);
                            tableLayout.AddCell(image1);
                            fs1.Close();
                        }
                        else
                        {
                            tableLayout.AddCell("");
                        }

                    }
                    document.Add(tableLayout);
                    document.Close();
                    string OutPath = Path.GetTempPath() + "\\PDFFiles\\PDFFile.pdf";
                    // SendToPrinter prints from the temp PDFFiles\PDFFile.pdf path, the same file
                    // the older path passes in as pdfFile.
                    SendToPrinter();
                    receiveItemPrintLablePopup.Close();
                    MessageBox.Show("Printing is Successful.");
                }
            }
            catch (Exception ex)
            {
                // Any exception, not only a locked file, closes the document if it was created and
                // shows the file-in-use message.
                if (document != null)
                {
                    document.Close();
                }
                MessageBox.Show("File is in use,Close the file and try again.");
            }
        }
        /// <summary>
        /// Encodes the image as a single-frame PNG. FileMode.Create replaces an existing file, and
        /// an empty filename writes nothing.
        /// </summary>
        private void SaveBarcodeImage(string filename, System.Windows.Media.Imaging.BitmapSource image5)
        {
            if (filename != string.Empty)
            {

                using (FileStream fileStream = new FileStream(filename, FileMode.Create))
                {
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(image5));
                    encoder.Save(fileStream);

                }
            }
        }

        /// <summary>
        /// Turns a GDI bitmap into a WPF BitmapSource; BitImagen uses it on every read.
        /// </summary>
        public static class BitmapConversion
        {
            public static System.Windows.Media.Imaging.BitmapSource BitmapToBitmapSource(Bitmap source)
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap
                                (source.GetHbitmap(),
                                 IntPtr.Zero,
                                 Int32Rect.Empty,
                                 System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
        }
        public string PrinterName
        {
            get { return printerName; }
            set
            {
                printerName = value;
                RaisePropertyChanged(nameof(PrinterName));
            }
        }
        /// <summary>
        /// Barcode height passed to the writer options; ConverterForBarcodeSize sets it from
        /// PrinterSize.
        /// </summary>
        public int LabelHeight
        {
            get { return labelHeight; }
            set
            {
                labelHeight = value;
                RaisePropertyChanged(nameof(LabelHeight));
            }
        }
        public int Labelwidth
        {
            get { return labelwidth; }
            set
            {
                labelwidth = value;
                RaisePropertyChanged(nameof(Labelwidth));
            }
        }
        public string PrinterSize
        {
            get { return printersize; }
            set
            {
                printersize = value;
                RaisePropertyChanged(nameof(PrinterSize));
            }
        }
        /// <summary>
        /// Column count for the older table layout; PDFColumnsWidth must hold the same number of
        /// entries for SetWidths.
        /// </summary>
        public int PDFColumns
        {
            get { return pdfColumns; }
            set
            {
                pdfColumns = value;
                RaisePropertyChanged(nameof(PDFColumns));
            }
        }
        public float[] PDFColumnsWidth
        {
            get { return pdfColumnsWidht; }
            set
            {
                pdfColumnsWidht = value;
                RaisePropertyChanged(nameof(PDFColumnsWidth));
            }
        }
        public int Totalqauntityn
        {
            get { return totalqauntityn; }
            set
            {
                totalqauntityn = value;
                RaisePropertyChanged(nameof(Totalqauntityn));
            }
        }
        public bool IsButtonCounterEnabled
        {
            get { return _IsButtonCounterEnabled; }

            set
            {
                _IsButtonCounterEnabled = value;
                RaisePropertyChanged(nameof(IsButtonCounterEnabled));
            }
        }
        public System.Drawing.Bitmap BitImage
        {
            get { return bitImage; }
            set
            {
                bitImage = value;
                RaisePropertyChanged(nameof(BitImage));
            }
        }
        /// <summary>
        /// The getter converts the current BitImage anew on each read and stores the result, so it
        /// follows BitImage even though its own setter is never involved.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapSource BitImagen
        {
            get { return bitImagen = BitmapConversion.BitmapToBitmapSource(BitImage); }
            set
            {
                bitImagen = value;
                RaisePropertyChanged(nameof(BitImagen));
            }
        }
        public PriceRange DiscountPriceRange
        {
            get { return discountPriceRange; }
            set
            {
                discountPriceRange = value;
                RaisePropertyChanged(nameof(DiscountPriceRange));
            }
        }

        #region Send to Printer
        /// <summary>
        /// Get all printers
        /// </summary>
        /// <returns>Datatable</returns>
        public DataTable GetAllPrinter()
        {
            System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT * from Win32_Printer");
            var dataTable = new DataTable();
            dataTable.Columns.Add("Name");
            dataTable.Columns.Add("PrinterName");
            DataRow row = dataTable.NewRow();
            foreach (var printer in searcher.Get())
            {
                var name = printer.GetPropertyValue("Name");
                var status = printer.GetPropertyValue("Status");
                var isDefault = printer.GetPropertyValue("Default");
                var isNetworkPrinter = printer.GetPropertyValue("Network");
                Console.WriteLine("{0} (Status: {1}, Default: {2}, Network: {3}", name, status, isDefault, isNetworkPrinter);
                row = dataTable.NewRow();
                row["PrinterName"] = Convert.ToString(name);
                row["Name"] = string.Format("{0} (Status: {1}, Default: {2}, Network: {3}", name, status, isDefault, isNetworkPrinter);
                dataTable.Rows.Add(row);
            }
            return dataTable;
        }
        /// <summary>
        /// Send to defalut printer
        /// </summary>
        private void SendToPrinter()
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = Path.GetTempPath() + "\\PDFFiles\\PDFFile.pdf";
                info.CreateNoWindow = true;
                info.WindowStyle = ProcessWindowStyle.Normal;
                info.Verb = "PrintTo";
                info.Arguments = "\"" + PrinterName + "\"";
                Process p = new Process();
                p.StartInfo = info;
                p.Start();
                p.WaitForInputIdle();
                // For any name except the three listed virtual printers, including the default
                // "PDF", it waits ten seconds. It then asks the started process to close its main
                // window and kills it if that request fails.
                if ((PrinterName != "Microsoft Print to PDF") && (PrinterName != "Microsoft XPS Document Writer") && (PrinterName != "Fax"))
                {
                    System.Threading.Thread.Sleep(10000);
                    if (p.CloseMainWindow() == false)
                    {
                        p.Kill();
                    }
                }
            }
            catch (Exception ex) { }
        }
        #endregion
        /// <summary>
        /// Maps the PrinterSize string to barcode pixel size, table column count and column widths.
        /// A string matching no entry leaves the previous values unchanged.
        /// </summary>
        private void ConverterForBarcodeSize()
        {
            if (PrinterSize == "1\" x 0.375\"")
            {
                Labelwidth = 96;
                LabelHeight = 36;
                PDFColumns = 7;
                PDFColumnsWidth = new float[] { 96, 96, 96, 96, 96, 96, 96, };
            }
            else if (PrinterSize == "1.5\" x 1\"")
            {
                // Most entries work out to 96 units per inch of the named size, for example 1.5 x
                // 1 gives 144 by 96 and 1.75 x 1.25 gives 168 by 120.
                Labelwidth = 144;
                LabelHeight = 96;
                PDFColumns = 5;
                PDFColumnsWidth = new float[] { 144, 144, 144, 144, 144 };
            }
            else if (PrinterSize == "1.75\" x 1.25\"")
            {
                Labelwidth = 168;
                LabelHeight = 120;
                PDFColumns = 4;
                PDFColumnsWidth = new float[] { 168, 168, 168, 168 };
            }
            else if (PrinterSize == "2\" x 1\"")
            {
                Labelwidth = 192;
                LabelHeight = 96;
                PDFColumns = 4;
                PDFColumnsWidth = new float[] { 192, 192, 192, 192 };
            }
            else if (PrinterSize == "2\" x 1.25\"")
            {
                Labelwidth = 192;
                LabelHeight = 120;
                PDFColumns = 4;
                PDFColumnsWidth = new float[] { 192, 192, 192, 192 };
            }
            else if (PrinterSize == "2.625\" x 1\"")
            {
                // This entry uses the same values as the 1" x 0.375" entry: 96 by 36 with seven
                // columns.
                Labelwidth = 96;
                LabelHeight = 36;
                PDFColumns = 7;
                PDFColumnsWidth = new float[] { 96, 96, 96, 96, 96, 96, 96, };
            }
            else if (PrinterSize == "4\" x 1\"")
            {
                Labelwidth = 384;
                LabelHeight = 96;
                PDFColumns = 2;
                PDFColumnsWidth = new float[] { 384, 384 };
            }
        }
    }
}

/*
 * Shows one purchase order invoice in a popup and lets the user save it as a PDF. The Id passed to
 * the constructor identifies the invoice for both actions. ViewLoadedCommand requests the invoice
 * details through POSDataAccess, deserializes the reply and fills VendorReceipts on the UI
 * dispatcher with totals and serial numbers. DownloadPdfCommand builds an export URL for the same
 * Id, downloads the file into the user's Downloads folder and opens it. IsBusy is shared by both
 * flows: each sets it before its request and clears it when the reply or the download completion
 * arrives.
 */
using System;
using System.ComponentModel.Composition; 
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.ServiceLocation;
using System.Windows.Input;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.Repository;
using POSApp.Data.DataModels;
using Microsoft.Practices.Prism.Regions;
using POSApp.Views.Settings;
using RestSharp;
using System.Net;
using POSApp.Data.DataModels.Settings;
using Newtonsoft.Json;
using System.Windows;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.WebSockets;
using System.Windows.Threading;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(PurchaseInvoicePopupViewModel))]
    public class PurchaseInvoicePopupViewModel : ViewModelBase
    {
        #region Variables 
        /// <summary>
        /// Invoice identifier, sent as the argument of the details request and as the InvoiceId
        /// query value of the PDF export.
        /// </summary>
        public long Id;
        private string courseName;
        private string courseAddress;
        private bool isBusy;
        private PurchaseOrderInvoice vendorReceipts;
        #endregion
        #region Properties
        public string CourseName
        {
            get { return courseName; }
            set { courseName = value; this.RaisePropertyChanged("CourseName"); }
        }
        public string CourseAddress
        {
            get { return courseAddress; }
            set { courseAddress = value; this.RaisePropertyChanged("CourseAddress"); }
        }
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; this.RaisePropertyChanged("IsBusy"); }
        }

        /// <summary>
        /// The whole object is replaced rather than edited in place, so the view rebinds through
        /// the raised VendorReceipts notification.
        /// </summary>
        public PurchaseOrderInvoice VendorReceipts
        {
            get { return vendorReceipts; }
            set
            {
                vendorReceipts = value;
                this.RaisePropertyChanged("VendorReceipts");
            }
        }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand DownloadPdfCommand { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; } 
        [Import]
	    public IServiceLocator ServiceLocator { get; set; }

        #endregion
        #region Constructor
        [ImportingConstructor]
        public PurchaseInvoicePopupViewModel(long id)
        {
            Id = id;
            this.InitCommand();
        }
        /// <summary>
        /// Called from the constructor, so both commands exist before the view can bind to them.
        /// </summary>
        public void InitCommand()
        {
            this.ViewLoadedCommand = new DelegateCommand(this.OnViewLoaded);
            this.DownloadPdfCommand = new DelegateCommand(this.OnDownloadPdf);
        }
        #endregion Constructor
        #region Functions
        private void OnViewLoaded()
        {
            this.LoadVendorReceipt();

        }

        private void LoadVendorReceipt()
        {
            // The popup header takes the club name and address from the currently selected course
            // held in ApplicationData.
            var SelectedCourses = ApplicationData.Instance.SelectedCourse;
            this.CourseAddress = SelectedCourses.Club.Address;
            this.CourseName = SelectedCourses.Club.ClubName;

            try
            {
                // Set before the request starts; the callback clears it first, whatever status
                // comes back.
                IsBusy = true;
                POSDataAccess.GetPurchaseOrderVendorDetails(this.Id,
             (xx) =>
             {
                 
                     IsBusy = false;
                     // An unauthorized reply logs the user out and skips the rest. Statuses other
                     // than OK and Unauthorized change nothing further.
                     if (xx.StatusCode == HttpStatusCode.Unauthorized)
                     {
                         LogoutonUnAuthorizedAccess();
                         return;
                     }
                     
                     if (xx.StatusCode == HttpStatusCode.OK)
                 {
                     var response = JsonConvert.DeserializeObject<VendorsOrderResponseBody>(xx.Content);
                         
                     // Bound properties are changed on the UI dispatcher; the work is queued and
                     // runs after the callback returns.
                     Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                     {
                         // Starts from an empty invoice, so a reply without a record or detail
                         // shows an empty invoice instead of an earlier one.
                         this.VendorReceipts = new PurchaseOrderInvoice();
                         if (response.Record != null && response.Record.PurchaseOrderDetail != null)
                         {
                             VendorReceipts = response.Record.PurchaseOrderDetail;
                             // Totals are computed first, then Total is copied into ReceiptTotal.
                             VendorReceipts.CalculateTotals();
                             VendorReceipts.ReceiptTotal = VendorReceipts.Total;
                             // Numbers items from 1 in list order; three items get SerialNo 1, 2
                             // and 3.
                             int srNo = 0;
                             foreach (var item in VendorReceipts.Items)
                             {
                                 item.SerialNo = srNo + 1;
                                 srNo = srNo + 1;
                             }
                         }
                     }));
                 }
             });
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria",
                   System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
        private void OnDownloadPdf()
        {
            try
            {
                string UserProfilePath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                string pathDownload = Path.Combine(UserProfilePath, "Downloads");
                // The file name ends with the current time in the day, month, two-digit year,
                // hour, minute, second pattern, followed by .pdf.
                pathDownload = pathDownload + "\\" + "PurchaseOrderInvoiceReport_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".pdf";

                // Endpoint, report path and query are joined as plain strings; Id 42 ends the URL
                // with "?InvoiceId=42".
                string url = RestConfig.EndPoint + RestConfig.VendorPOExportReport + "?InvoiceId=" + this.Id;
                IsBusy = true;

              
                    // The client is created on the UI thread, so WebClient raises
                    // DownloadFileCompleted through that thread's synchronization context and the
                    // handler can touch IsBusy and show dialogs.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        WebClient client = new WebClient();
                        // Each request carries the API key, the user token and the POS version
                        // header taken from RestConfig.
                        client.Headers.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                        client.Headers.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                        client.Headers.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);

                        // The handler is attached before DownloadFileAsync starts, so the
                        // completion event cannot be missed. It clears IsBusy and, when the
                        // download succeeded, opens the saved file with the default program for
                        // PDFs.
                        client.DownloadFileCompleted += delegate (object sender, System.ComponentModel.AsyncCompletedEventArgs e)
                        {
                            IsBusy = false;
                            if (e.Error == null && !e.Cancelled)
                            {
                                AlertManager.ShowAlert("download complete", null, 2000);
                                System.Diagnostics.Process.Start(pathDownload);
                            }
                            else
                            {
                                // Any error or cancellation gets the same generic message; IsBusy
                                // has already been cleared above.
                                MessageBox.Show("Something went wrong");
                            }
                        };

                        client.DownloadFileAsync(new Uri(url), pathDownload);
                    }));
                 
               
            }
            catch (Exception ex)
            {
                // Only exceptions from building the path and URL or from queuing the action reach
                // this handler; the queued action and the download run after this method has
                // returned.
                HandleResponseMessage(ex.Message, null);
            }
        }
        #endregion Functions
    }
}

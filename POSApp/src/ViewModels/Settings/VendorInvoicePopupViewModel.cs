/*
 * Shows one vendor purchase invoice in a popup and lets the user download it as a PDF. The
 * constructor stores the invoice id and creates two commands that both read it. The view-loaded
 * command fetches the invoice through POSDataAccess, deserializes the JSON reply, and on the UI
 * dispatcher fills VendorReceipts, computes its totals and numbers its items. The download command
 * builds a file path in the user's Downloads folder and an export URL carrying the same id, then
 * downloads the file with WebClient and opens it when done. IsBusy is set before each request and
 * cleared in its completion callback or in the catch block.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Win32;
using POSApp.Common;
using POSApp.Config;     
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Views;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Windows.Input;
using Application = System.Windows.Application;
using Path = System.IO.Path;


namespace POSApp.ViewModels.Settings
{
    [Export(typeof(VendorInvoicePopupViewModel))]
    public class VendorInvoicePopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Invoice id used both for the fetch request and as the InvoiceId query value of the PDF
        /// export URL.
        /// </summary>
        public Int64 Id;
        private String courseName;
        private String courseAddress;
        private Boolean isBusy;
        private PurchaseInvoice vendorReceipts;

        #region "public"

        public String CourseName
        {
            get { return courseName; }
            set
            {
                courseName = value;
                RaisePropertyChanged("CourseName");
            }
        }

        public String CourseAddress
        {
            get { return courseAddress; }
            set
            {
                courseAddress = value;
                RaisePropertyChanged("CourseAddress");
            }
        }

        public Boolean IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public PurchaseInvoice VendorReceipts
        {
            get { return vendorReceipts; }
            set
            {
                vendorReceipts = value;
                RaisePropertyChanged("VendorReceipts");
            }
        }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand DownloadPdfCommand { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }


        /// <summary>
        /// Id is assigned before the commands exist, so either command always sees the id given
        /// here.
        /// </summary>
        [ImportingConstructor]
        public VendorInvoicePopupViewModel(Int64 id)          
        {
            Id = id;
            InitCommand();
        }


        public void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            DownloadPdfCommand = new DelegateCommand(OnDownloadPdf);
        }

        private void OnViewLoaded()
        {
            LoadVendorReceipt();
        }

        private void LoadVendorReceipt()
        {
            // SelectedCourse and its Club are read before the try block, so they must be set
            // before the view loads.
            Data.DataModels.Record course = ApplicationData.Instance.SelectedCourse;            
            this.CourseAddress = course.Club.Address;
            this.CourseName = course.Club.ClubName;
            try
            {
                this.IsBusy = true;
                POSDataAccess.GetVendorInvoice(Id, delegate (IRestResponse restResponse)
                {
                    // Busy is cleared first, whatever the status. A 401 logs the user out and
                    // stops. Any status other than 401 or OK is dropped without a message.
                    this.IsBusy = false;
                    if (restResponse.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (restResponse.StatusCode == HttpStatusCode.OK)
                    {
                       VendorInvoiceResponseBody response = Newtonsoft.Json.JsonConvert.DeserializeObject<VendorInvoiceResponseBody>(restResponse.Content);

                        // Changes to bound properties are queued onto the UI thread through the
                        // dispatcher.
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // Starts from an empty invoice so the view still gets a blank one when
                            // the reply has no Record or no PurchaseInvoiceDetail.
                            VendorReceipts = new PurchaseInvoice();
                            if (response.Record != null && response.Record.PurchaseInvoiceDetail != null)
                            {
                                VendorReceipts = response.Record.PurchaseInvoiceDetail;
                                VendorReceipts.CalculateTotals();
                                // ReceiptTotal is copied only after CalculateTotals, so it holds
                                // the freshly computed Total.
                                VendorReceipts.ReceiptTotal = VendorReceipts.Total;
                                // Serial numbers are 1-based in list order: three items get 1, 2
                                // and 3.
                                int i = 0;
                                foreach (PurchaseOrderInvoiceItem item in VendorReceipts.Items)
                                {
                                    item.SerialNo = i + 1;
                                    i++;
                                }
                            }

                        }));
                    }
                });
            }
            catch (Exception ex)
            {
                // Catches only exceptions raised while the request is being started. The callback
                // runs separately from this try block.
                this.IsBusy = false;
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        private void OnDownloadPdf()
        {
            string pathDownload;
            try
            {
                string folderPath = Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                pathDownload = System.IO.Path.Combine(folderPath,"Downloads");
                // The timestamp is day, month, two-digit year, 12-hour hour, minutes and seconds,
                // e.g. VendorInvoiceReport_050324031522.pdf.
                pathDownload += "\\VendorInvoiceReport_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".pdf";
                string url = RestConfig.EndPoint + RestConfig.VendorInvoiceExportReport + "?InvoiceId="
                                                                                + Id;
                this.IsBusy = true;
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // Each download sends the API key, the user token and the POS version headers
                    // taken from RestConfig.
                    WebClient webClient = new WebClient()
                    {
                        Headers = { { RestConfig.ApiKey, RestConfig.ApiKeyValue }, { RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue }, { RestConfig.POSVersionKey, RestConfig.POSVersionValue } }
                    };
                    webClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler
                    ((sender, e) =>
                    {
                        this.IsBusy = false;
                        // The file is opened with its associated application only when the
                        // download neither failed nor was cancelled. Otherwise a generic error box
                        // is shown.
                        if (e.Error == null && !e.Cancelled)
                        {
                            AlertManager.ShowAlert("download complete", null, 2000);
                            System.Diagnostics.Process.Start(pathDownload);
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Something went wrong");
                        }
                    });
                    webClient.DownloadFileAsync(new Uri(url), pathDownload);
                }));
            }
            catch (Exception ex)
            {
                // Setup failures, such as a bad URI or a missing folder path, are passed to
                // HandleResponseMessage.
                this.HandleResponseMessage(ex.Message, null);
            }
        }
        #endregion
    }
}

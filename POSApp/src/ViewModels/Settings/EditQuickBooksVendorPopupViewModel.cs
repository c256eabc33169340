/*
 * Backs a popup that relinks one QuickBooks vendor row to a local vendor. The constructor copies
 * the passed row's ID, name, QuickBooks id and linked vendor id into bindable properties.
 * ViewLoadedCommand then fetches the club's vendors and preselects the one whose Id equals
 * GF_VendorId. EditVendorIdCommand posts the copied fields together with the selected vendor's Id,
 * and raises AfterEditQuickBooksVendor when the server reports success. Server callbacks can
 * arrive off the UI thread, so list and selection changes are applied through the dispatcher.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.ServiceLocation;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using POSApp.Data.DataModels;
using Newtonsoft.Json;
using POSApp.Models;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Not exported through MEF, so the imported properties stay unset unless the caller fills
    /// them.
    /// </summary>
    public class EditQuickBooksVendorPopupViewModel : ViewModelBase
    {
        POSApp.DialogWindows.Settings.EditQuickBooksVendorPopup editQuickBooksVendorPopup;
        private bool isBusy;
        private ObservableCollection<QuickBooks> quickBooksVendor;
        private int? vendorId;
        private string vendorName;
        private string vendorQBId;
        private long id;
        private long? gF_VendorId;
        private bool? isUpdate;
        /// <summary>
        /// Starts true, so the save action is enabled as soon as the popup opens.
        /// </summary>
        private bool isSaveVendorEnabled = true;
        private ObservableCollection<Vendor> vendorsList;
        private Vendor selectedVendor;
        private QuickBooks qBVendors;
        private QuickBooksVendor quickBookVendor;

        /// <summary>
        /// Raised with a null sender and null arguments after a successful save, so handlers get no
        /// data from it and must read anything they need themselves.
        /// </summary>
        public event EventHandler AfterEditQuickBooksVendor;
        public event EventHandler AfterSave;
        [Import]
        public Microsoft.Practices.Prism.Regions.IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator { get; set; }
        public bool IsEditCostReadonly { get; set; }
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        public ObservableCollection<QuickBooks> QuickBooksVendor
        {
            get { return quickBooksVendor; }
            set
            {
                quickBooksVendor = value;
                RaisePropertyChanged("QuickBooksVendor");
            }
        }
        public int? VendorId
        {
            get { return vendorId; }
            set
            {
                vendorId = value;
                RaisePropertyChanged("VendorId");
            }
        }
        public string VendorName
        {
            get { return vendorName; }
            set
            {
                vendorName = value;
                RaisePropertyChanged("VendorName");
            }
        }
        public string VendorQBId
        {
            get { return vendorQBId; }
            set
            {
                vendorQBId = value;
                RaisePropertyChanged("VendorQBId");
            }
        }
        public long ID
        {
            get { return id; }
            set
            {
                id = value;
                RaisePropertyChanged("ID");
            }
        }
        /// <summary>
        /// Read only to preselect a vendor after loading. The save request sends SelectedVendor.Id
        /// in its place, so this value stays as the row had it.
        /// </summary>
        public long? GF_VendorId
        {
            get { return gF_VendorId; }
            set
            {
                gF_VendorId = value;
                RaisePropertyChanged("GF_VendorId");
            }
        }
        public bool? IsUpdate
        {
            get { return isUpdate; }
            set
            {
                isUpdate = value;
                RaisePropertyChanged("IsUpdate");
            }
        }
        public ObservableCollection<Vendor> VendorsList
        {
            get { return vendorsList; }
            set
            {
                vendorsList = value;
                RaisePropertyChanged("VendorsList");
            }
        }
        /// <summary>
        /// Bound to the vendor choice. Its Id becomes GF_VendorId in the save request, replacing
        /// the row's current link.
        /// </summary>
        public Vendor SelectedVendor
        {
            get { return selectedVendor; }
            set
            {
                selectedVendor = value;
                RaisePropertyChanged("SelectedVendor");
            }
        }
        public QuickBooks QBVendors
        {
            get { return qBVendors; }
            set
            {
                qBVendors = value;
                RaisePropertyChanged("QBVendors");
            }
        }
        public QuickBooksVendor QuickBookVendor
        {
            get
            {

                return quickBookVendor;
            }
            set
            {
                quickBookVendor = value;
                RaisePropertyChanged("QuickBookVendor");
            }
        }
        public bool IsSaveVendorEnabled
        {
            get { return isSaveVendorEnabled; }
            set
            {
                isSaveVendorEnabled = value;
                RaisePropertyChanged("IsSaveVendorEnabled");
            }
        }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand EditVendorIdCommand { get; set; }

        /// <summary>
        /// The obj argument must be a QuickBooks row; anything else makes the cast null and
        /// LoadQBVendors throws.
        /// </summary>
        public EditQuickBooksVendorPopupViewModel(Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator, object obj)
        {
            // This local shadows the field of the same name. QBVendors is given a fresh empty
            // QuickBooks below, so the passed row lives on only through the values copied out of
            // it.
            QuickBooks qBVendors = obj as QuickBooks;

            QuickBooksVendor = new ObservableCollection<QuickBooks>();
            QBVendors = new QuickBooks();
            VendorsList = new ObservableCollection<Vendor>();
            // Both commands are created before the row is copied, so they exist even if copying
            // throws partway through.
            ViewLoadedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnViewLoaded);
            
            EditVendorIdCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnEditVendorId);
            // The row is copied into separate properties, so edits here do not touch the caller's
            // object until a save reloads it.
            LoadQBVendors(qBVendors);
            
        }

        private void OnViewLoaded()
        {
            // Vendors are fetched on every load of the view, not in the constructor.
            LoadVendors();
        }
        private void LoadQBVendors(QuickBooks quickbooks)
        {
            ID = quickbooks.ID;
            VendorName = quickbooks.VendorName;
            VendorQBId = quickbooks.VendorQBId;
            GF_VendorId = quickbooks.GF_VendorId;
        }
        /// <summary>
        /// Sets IsBusy, then asks for the vendors of the selected course's club. The callback
        /// handles three cases: Unauthorized logs out, OK with status 1 replaces the list on the UI
        /// thread, and any other HTTP status shows a generic message.
        /// </summary>
        public void LoadVendors()
        {
            try
            {
                IsBusy = true;

                // Reading the selected course's club happens here, so a missing course or club
                // throws inside the try and reaches the catch below.
                POSApp.Data.Repository.POSDataAccess.GetVendors(ApplicationData.Instance.SelectedCourse.Club.ClubId, x =>
                {
                    // Unauthorized logs out and returns without clearing IsBusy.
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // The body is parsed on the callback thread before dispatching, so only
                        // the property updates run on the UI thread.
                        VendorResponseBody res = Newtonsoft.Json.JsonConvert.DeserializeObject<VendorResponseBody>(x.Content);

                        // A status other than 1 leaves IsBusy set and the list unchanged.
                        if ((res.Status == 1))
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {

                                if (res.Record.Vendors != null)
                                {
                                    // A new collection is assigned rather than the old one being
                                    // cleared, so the VendorsList setter raises PropertyChanged
                                    // and bindings switch to the new rows.
                                    VendorsList = new ObservableCollection<Vendor>(res.Record.Vendors);
                                    // Preselects the local vendor already linked to this row; null
                                    // when none matches or none is linked.
                                    SelectedVendor = VendorsList.Where(p => p.Id == this.GF_VendorId).FirstOrDefault();

                                }
                                else
                                {
                                    // A null vendor list still replaces the collection, dropping
                                    // rows left from an earlier load.
                                    VendorsList = new ObservableCollection<Vendor>();
                                }
                                IsBusy = false;

                            }));
                        }
                    }
                    else
                    {
                        // Runs on the callback thread, not through the dispatcher.
                        MessageBox.Show("Something went wrong");
                        IsBusy = false;
                        return;
                    }
                });

            }
            catch (Exception ex)
            {
                // Only exceptions thrown while starting the request land here; errors inside the
                // callback are not caught by this block.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Builds the request from the copied row values plus the selection. Only GF_VendorId comes
        /// from the selection. For example, if the row has ID 5 and is linked to vendor 12, and the
        /// user picks vendor 30, the request sends ID 5 with GF_VendorId 30.
        /// </summary>
        public void OnEditVendorId()
        {
            
                // SelectedVendor must be set before saving; a null selection stops the save with a
                // message.
                if (SelectedVendor == null)
                {
                    System.Windows.Forms.MessageBox.Show("Please select a vendor.", "Fairway QB Sync App", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    return;
                }
                POSApp.Data.Repository.POSDataAccess.EditQuickBooksVendor(new
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    ID = this.ID,
                    VendorName = this.VendorName,
                    VendorQBId = this.VendorQBId,
                    GF_VendorId = SelectedVendor.Id

                }, x =>
                {
                    // Only an OK response is parsed. Here Status is compared as a bool, unlike the
                    // integer status in the vendor list response.
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            var res = JsonConvert.DeserializeObject<QuickBooksVendorResponseBody2>(x.Content);
                            if (res.Status == true)
                            {
                                // Raised only on success, so listeners refresh only after the
                                // server accepted the change.
                                if (AfterEditQuickBooksVendor != null)
                                {
                                    AfterEditQuickBooksVendor(null, null);
                                }
                                POSApp.Common.AlertManager.ShowAlert("Vendor saved successfully", null, 2000);
                            }
                            else
                            {
                                // A false status shows the server's own message, and the popup
                                // stays open for another attempt.
                                System.Windows.Forms.MessageBox.Show(res.Message, "Fairway QB Sync App", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                            }
                            // IsBusy is never set true by this method; this clears any state left
                            // from loading.
                            IsBusy = false;

                        }));
                    }
                    else
                    {
                        // Every non-OK status, Unauthorized included, goes to the shared handler.
                        // Unlike LoadVendors, this path has no separate logout branch.
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                });


        }
    }
}

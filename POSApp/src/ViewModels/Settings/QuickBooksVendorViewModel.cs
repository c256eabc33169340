/*
 * Shows the QuickBooks vendors of the selected club and opens a modal popup to edit one of them.
 * Loading requests the vendor list by club id. A 200 reply replaces QuickBooksVendor on the UI
 * dispatcher, a 401 logs out, and any other status shows a generic error. Editing builds a popup
 * with the event aggregator and the clicked row, then subscribes to its view model's after-edit
 * event and shows it modally. When that event fires, the popup held in the shared field is closed
 * and the list is reloaded.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows.Settings;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported to MEF under its own type so the imported services below are injected when the
    /// container composes it.
    /// </summary>
    [Export(typeof(QuickBooksVendorViewModel))]
    public class QuickBooksVendorViewModel : ViewModelBase
    {
        #region Declaration
        private bool isBusy;
        private ObservableCollection<QuickBooks> quickBooksVendor;
        private bool isSaveEnable = false;
        private long? id = null;

        /// <summary>
        /// The popup currently open; OnEditVendor replaces it with each edit, and the after-edit
        /// handler uses it to close the right window.
        /// </summary>
        EditQuickBooksVendorPopup objEditQuickBooksVendorPopup = null;
        #endregion

        #region Properties 
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }

        public ObservableCollection<QuickBooks> QuickBooksVendor
        {
            get
            {
                return quickBooksVendor;
            }
            set
            {
                quickBooksVendor = value;
                this.RaisePropertyChanged("QuickBooksVendor");

            }
        }

        public bool IsSaveEnable
        {
            get
            {
                return isSaveEnable;
            }
            set
            {
                isSaveEnable = value;
                this.RaisePropertyChanged("IsSaveEnable");
            }
        }
        public bool IsReadOnlyModeRow
        {
            get
            {
                return this.GetPropertyValue<bool>("IsReadOnlyModeRow");
            }
            set
            {
                this.SetPropertyValue<bool>(value, "IsReadOnlyModeRow");
            }
        }
        public long? Id
        {
            get { return id; }
            set
            {
                id = value;
                this.RaisePropertyChanged("Id");
            }
        }

        #endregion

        #region Command
        /// <summary>
        /// Gets the ViewLoadedCommand (Command wrapper for binding on EventToCommand TwoWayBinding) for the view. 
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        /// <summary>
        /// EditVendorCommand.
        /// </summary>
        public ICommand EditVendorCommand { get; set; }


        #endregion

        #region Interface

        /// <summary>
        /// Passed into each edit popup's constructor. It is filled only when the instance is
        /// composed by MEF.
        /// </summary>
        [Import]
        public IEventAggregator eventAggregator { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        #endregion

        #region Constructor

        public QuickBooksVendorViewModel()
        {
            IsSaveEnable = true;
            this.ViewLoadedCommand = new DelegateCommand(this.OnViewLoaded);
            this.EditVendorCommand = new DelegateCommand<object>(this.OnEditVendor);
        }
        #endregion

        #region Event Methods
        /// <summary>
        /// On View Loaded
        /// </summary>
        private void OnViewLoaded()
        {
            this.LoadQBVendorsList();
        }

        /// <summary>
        /// Load the QuickBooks vendors of the selected club
        /// </summary>
        private void LoadQBVendorsList()
        {
            // Set before the request is sent; each branch of the callback clears it again.
            this.IsBusy = true;
            try
            {
                POSApp.Data.Repository.POSDataAccess.GetQuickBooksVendor(ApplicationData.Instance.SelectedCourse.Club.ClubId,(xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        this.IsBusy = false;
                    }
                    else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // Only the OK branch hops to the WPF dispatcher, so the bound collection
                        // is replaced on the UI thread.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            QuickBooksVendorResponseBody vendorList = JsonConvert.DeserializeObject<QuickBooksVendorResponseBody>(xx.Content);
                            // A null body or null Record leaves the previous vendor list in place,
                            // but IsBusy is still cleared.
                            if (vendorList != null)
                            {
                                    if (vendorList.Record != null)
                                {
                                    // The whole collection is replaced rather than updated row by
                                    // row.
                                    QuickBooksVendor = new ObservableCollection<QuickBooks>(vendorList.Record.QuickBooksVendors);
                                }
                            }
                            this.IsBusy = false;
                        }), new object[0]);
                    }
                    else
                    {
                        this.HandleUnprocessableResponseErrorMessage(true);
                        this.IsBusy = false;
                    }
                }));
            }
            catch (Exception ex)
            {
                this.HandleResponseMessage(ex.Message);
            }
        }
        /// <summary>
        /// obj is whatever the binding passes as the command parameter, handed to the popup
        /// unchanged.
        /// </summary>
        private void OnEditVendor(object obj)
        {
            objEditQuickBooksVendorPopup = new EditQuickBooksVendorPopup(this.eventAggregator, obj);
            objEditQuickBooksVendorPopup.Owner = Application.Current.MainWindow;
            // The cast assumes the popup's DataContext is an EditQuickBooksVendorPopupViewModel.
            var vm = (objEditQuickBooksVendorPopup.DataContext as EditQuickBooksVendorPopupViewModel);
            // The handler is wired before ShowDialog because ShowDialog blocks until the popup
            // closes, and the event is raised while the popup is still open.
            vm.AfterEditQuickBooksVendor += Vm_AfterEditQuickBooksVendor;
            objEditQuickBooksVendorPopup.ShowDialog();
        }

        /// <summary>
        /// BeginInvoke queues the close and reload on the dispatcher, so they run after the popup's
        /// code that raised the event has returned, not inside it.
        /// </summary>
        private void Vm_AfterEditQuickBooksVendor(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                objEditQuickBooksVendorPopup.Close();
                // Reloading fetches the server's list so the edited vendor shows its saved values.
                this.LoadQBVendorsList();
            }), new object[0]);
        }
        #endregion
    }
}

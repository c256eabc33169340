/*
 * Loads the club's inventory audits into InventoryCount when the view fires ViewLoadedCommand. On
 * request, it loads one of four product lists for the audit held in InventoryItemObj. Each load
 * calls POSDataAccess with the selected course's club id and a callback. The callback passes the
 * reply through Read, which clears IsBusy, logs out on a 401, shows the server's error for other
 * failures and otherwise deserializes the JSON. Successful lists are built into new collections
 * and assigned on the UI dispatcher, so bindings see a replaced collection rather than added
 * items. InventoryItemObj should be set before a product list is loaded; with none selected, a
 * null id is sent.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Backs the inventory audit screen: the list of audits, and for the selected audit the
    /// counted, not counted, reconcile and loss/gain product lists.
    /// </summary>
    [Export(typeof(InventoryAuditViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class InventoryAuditViewModel : ViewModelBase
    {
        public ICommand ViewLoadedCommand { get; set; }

        public ObservableCollection<InventoryAudit> InventoryCount
        {
            get { return GetPropertyValue<ObservableCollection<InventoryAudit>>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// The audit chosen in the grid. The four product loads send its Id cast to int?, so a null
        /// selection sends null.
        /// </summary>
        public InventoryAudit InventoryItemObj
        {
            get { return GetPropertyValue<InventoryAudit>(); }
            set { SetPropertyValue(value); }
        }
        public ObservableCollection<InventoryAuditCount> CountedProducts
        {
            get { return GetPropertyValue<ObservableCollection<InventoryAuditCount>>(); }
            set { SetPropertyValue(value); }
        }
        public ObservableCollection<InventoryAuditCount> NotCountedProducts
        {
            get { return GetPropertyValue<ObservableCollection<InventoryAuditCount>>(); }
            set { SetPropertyValue(value); }
        }
        public ObservableCollection<InventoryAuditCount> ReconcileProducts
        {
            get { return GetPropertyValue<ObservableCollection<InventoryAuditCount>>(); }
            set { SetPropertyValue(value); }
        }
        public ObservableCollection<InventoryAuditCount> LossGainProducts
        {
            get { return GetPropertyValue<ObservableCollection<InventoryAuditCount>>(); }
            set { SetPropertyValue(value); }
        }
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public InventoryAuditViewModel()
        {
            // Starts empty so the grid has a collection to bind before the first reply arrives.
            InventoryCount = new ObservableCollection<InventoryAudit>();
            ViewLoadedCommand = new DelegateCommand(LoadInventoryAudits);
        }

        public void LoadInventoryAudits()
        {
            // Only this load raises IsBusy, but Read lowers it for every reply, failures included.
            IsBusy = true;
            POSDataAccess.GetInventoryAudit(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                var response = Read<InventoryAuditListResponse>(xx);
                // Null means Read has already logged out or shown the error, so the current list
                // is left as it was.
                if (response == null)
                {
                    return;
                }
                // The new collection is assigned through the dispatcher, so the bound property
                // changes on the UI thread.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A reply with no Record yields an empty list rather than null, so the grid
                    // still gets a collection.
                    InventoryCount = new ObservableCollection<InventoryAudit>(response.Record ?? new List<InventoryAudit>());
                }));
            });
        }

        /// <summary>
        /// The four product loads differ only in the data access call and in which property
        /// SetProducts fills; none of them raises IsBusy.
        /// </summary>
        public void LoadCountedProducts()
        {
            POSDataAccess.GetCountedProductsForInventoryAudit(ApplicationData.Instance.SelectedCourse.Club.ClubId, (int?)InventoryItemObj?.Id, xx => SetProducts(xx, list => CountedProducts = list));
        }

        public void LoadNotCountedProducts()
        {
            POSDataAccess.GetNotCountedProductsForInventoryAudit(ApplicationData.Instance.SelectedCourse.Club.ClubId, (int?)InventoryItemObj?.Id, xx => SetProducts(xx, list => NotCountedProducts = list));
        }

        public void LoadReconcileProducts()
        {
            POSDataAccess.GetReconcileProductsForInventoryAudit(ApplicationData.Instance.SelectedCourse.Club.ClubId, (int?)InventoryItemObj?.Id, xx => SetProducts(xx, list => ReconcileProducts = list));
        }

        public void LoadLossGainProducts()
        {
            POSDataAccess.GetLossGainProductsForInventoryAudit(ApplicationData.Instance.SelectedCourse.Club.ClubId, (int?)InventoryItemObj?.Id, xx => SetProducts(xx, list => LossGainProducts = list));
        }

        /// <summary>
        /// Shared tail of the product loads. The setter picks which of the four collections
        /// receives the new list; for example, LoadReconcileProducts passes one that assigns
        /// ReconcileProducts.
        /// </summary>
        private void SetProducts(IRestResponse xx, Action<ObservableCollection<InventoryAuditCount>> setter)
        {
            var response = Read<InventoryAuditProductListResponse>(xx);
            if (response == null)
            {
                return;
            }
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                setter(new ObservableCollection<InventoryAuditCount>(response.Record ?? new List<InventoryAuditCount>()));
            }));
        }

        /// <summary>
        /// Clears the busy flag and returns the reply, or null after a logout or a failed call.
        /// </summary>
        private T Read<T>(IRestResponse xx) where T : class
        {
            // Cleared first so the spinner stops whatever the outcome.
            IsBusy = false;
            if (xx.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return null;
            }
            // Any status other than 200 OK, including other 2xx codes, counts as a failure.
            if (xx.StatusCode != HttpStatusCode.OK)
            {
                HandleUnprocessableResponseErrorMessage(true, xx);
                return null;
            }
            return JsonConvert.DeserializeObject<T>(xx.Content);
        }
    }
}

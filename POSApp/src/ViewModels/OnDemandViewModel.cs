/*
 * Drives an on-demand orders screen. It pulls the turn and cart orders for the logged-in user and
 * the club's map orders into three bound collections, reads and saves the club's delivery status,
 * and posts accept, ready, pick-up and reject actions for an order. Nothing loads until Refresh is
 * called, which also starts a 30-second DispatcherTimer. That timer reloads the three order lists,
 * but not the delivery status, until Dispose stops it. Every order action and every timer tick
 * goes through LoadOrders, and each list is refilled in place on the UI dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.OnDemand;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Ondemand;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Windows.Controls.Map;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Backs the on-demand screen: the turn and cart orders waiting for this user, the orders on
    /// the course map, and the club's delivery status. The lists refresh every 30 seconds until
    /// the view model is disposed.
    /// </summary>
    [Export(typeof(OnDemandViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class OnDemandViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Created stopped in the constructor; Refresh starts it and Dispose stops it, and its
        /// ticks run on the UI thread.
        /// </summary>
        private readonly DispatcherTimer refreshTimer;

        /// <summary>
        /// The three order collections are never replaced, only cleared and refilled, so bindings
        /// to them stay attached to the same instances.
        /// </summary>
        public ObservableCollection<OnDemandOrder> TurnOrders { get; set; } = new ObservableCollection<OnDemandOrder>();

        public ObservableCollection<OnDemandOrder> CartOrders { get; set; } = new ObservableCollection<OnDemandOrder>();

        public ObservableCollection<OnDemandOrder> MarkerOrders { get; set; } = new ObservableCollection<OnDemandOrder>();

        public OnDemandDeliveryStatus DeliveryStatus
        {
            get { return GetPropertyValue<OnDemandDeliveryStatus>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Where the map returns to with the home button: the first order on the map, or the
        /// map's own start when there is none.
        /// </summary>
        public Location CenterLocation
        {
            get { return GetPropertyValue<Location>(); }
            set { SetPropertyValue(value); }
        }

        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public ICommand RefreshCommand { get; set; }
        public ICommand SaveDeliveryStatusCommand { get; set; }
        public ICommand OrderAcceptCommand { get; set; }
        public ICommand OrderReadyCommand { get; set; }
        public ICommand OrderPickUpCommand { get; set; }
        public ICommand OrderRejectCommand { get; set; }
        public ICommand OpenRejectionReasonCommand { get; set; }

        public OnDemandViewModel()
        {
            // Starts with an empty status object, so bindings have a value before the server's
            // copy arrives.
            DeliveryStatus = new OnDemandDeliveryStatus();
            RefreshCommand = new DelegateCommand(Refresh);
            SaveDeliveryStatusCommand = new DelegateCommand(SaveDeliveryStatus);
            // Each action command hands its data-access call to PostOrderAction, which builds the
            // same request body for all four.
            OrderAcceptCommand = new DelegateCommand<object>(x => PostOrderAction(POSDataAccess.AddOnDemandAcceptOrderData, x));
            OrderReadyCommand = new DelegateCommand<object>(x => PostOrderAction(POSDataAccess.AddOnDemandReadyOrderData, x));
            OrderPickUpCommand = new DelegateCommand<object>(x => PostOrderAction(POSDataAccess.OnDemandPickUpOrderData, x));
            OrderRejectCommand = new DelegateCommand<object>(x => PostOrderAction(POSDataAccess.AddOnDemandRejectOrderData, x));
            OpenRejectionReasonCommand = new DelegateCommand<object>(OpenRejectionReason);
            refreshTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(30) };
            refreshTimer.Tick += (s, e) => LoadOrders();
        }

        private long ClubId => ApplicationData.Instance.SelectedCourse.Club.ClubId;

        /// <summary>
        /// With no logged-in user the id converts to 0.
        /// </summary>
        private long UserId => Convert.ToInt64(DataAccess.GetLoggedInUser()?.Id);

        /// <summary>
        /// Loads everything and starts the periodic refresh of the order lists.
        /// </summary>
        public void Refresh()
        {
            LoadDeliveryStatus();
            LoadOrders();
            // The timer reloads only the order lists, so the delivery status is read once per
            // Refresh.
            refreshTimer.Start();
        }

        private void LoadOrders()
        {
            // The three requests run independently, and each callback fills only its own
            // collection.
            POSDataAccess.GetOnDemandTurnOrdersList("Turn", UserId, x => FillOrders(x, TurnOrders));
            POSDataAccess.GetOnDemandCartOrdersList("Cart", UserId, x => FillOrders(x, CartOrders));
            POSDataAccess.GetOnDemandMarkerOrdersList(ClubId, x => FillOrders(x, MarkerOrders, true));
        }

        private void FillOrders(IRestResponse x, ObservableCollection<OnDemandOrder> orders, bool isMarkerList = false)
        {
            if (x.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return;
            }
            // A failed call other than 401 leaves the list as it was.
            if (x.StatusCode != HttpStatusCode.OK)
            {
                return;
            }
            var response = JsonConvert.DeserializeObject<OnDemandOrdersResponse>(x.Content);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A reply whose Status is not 1, or that has no records, also keeps the current
                // list rather than clearing it.
                if (response?.Status != 1 || response.Record == null)
                {
                    return;
                }
                orders.Clear();
                foreach (var order in response.Record)
                {
                    orders.Add(order);
                }
                if (isMarkerList)
                {
                    // The map centre moves to the first order that has both coordinates. They are
                    // parsed with the invariant culture, so a '.' decimal separator works in any
                    // locale. With no such order, CenterLocation keeps its previous value.
                    var first = response.Record.Find(o => !string.IsNullOrEmpty(o.Latitude) && !string.IsNullOrEmpty(o.Longitude));
                    if (first != null)
                    {
                        CenterLocation = new Location(Convert.ToDouble(first.Latitude, CultureInfo.InvariantCulture), Convert.ToDouble(first.Longitude, CultureInfo.InvariantCulture));
                    }
                }
            }));
        }

        private void LoadDeliveryStatus()
        {
            POSDataAccess.GetOnDemandDeliveryStatus(ClubId, x =>
            {
                if (x.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<OnDemandDeliveryStatusResponse>(x.Content);
                if (response?.Status == 1 && response.Record != null)
                {
                    // Only a successful reply that carries a record replaces the status; otherwise
                    // the current one stays.
                    DeliveryStatus = response.Record;
                }
            });
        }

        private void SaveDeliveryStatus()
        {
            POSDataAccess.UpdateOnDemandDeliveryStatus(ClubId, DeliveryStatus, x =>
            {
                var response = x.StatusCode == HttpStatusCode.OK ? JsonConvert.DeserializeObject<OnDemandDeliveryStatusResponse>(x.Content) : null;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Status 1 confirms the save; otherwise the server's message is shown, or a
                    // generic one when there is none or the call failed.
                    AlertManager.ShowAlert(response?.Status == 1 ? "Delivery status saved" : response?.Message ?? "Delivery status not saved");
                }));
            });
        }

        private void OpenRejectionReason(object order)
        {
            // Shown modally over the main window, with this view model handed to it through its
            // viewModel field.
            new RejectionReasonPopupView(order) { Owner = Application.Current.MainWindow, viewModel = this }.ShowDialog();
        }

        /// <summary>
        /// Accept, ready, pick-up and reject each post the order (with its rejection reason) and
        /// reload the lists.
        /// </summary>
        private void PostOrderAction(Action<object, Action<IRestResponse>> action, object prm)
        {
            // A parameter that is not an OnDemandOrder is ignored, and no request is sent.
            var order = prm as OnDemandOrder;
            if (order == null)
            {
                return;
            }
            IsBusy = true;
            // The rejection reason is sent with every action, not only reject; it is whatever
            // OnDemandRejectionReason holds on the order.
            var body = new
            {
                clubId = ClubId,
                userId = UserId,
                onDemandOrderId = order.Id,
                orderId = order.OrderId,
                rejectionReason = order.OnDemandRejectionReason
            };
            action(body, x =>
            {
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                var response = x.StatusCode == HttpStatusCode.OK ? JsonConvert.DeserializeObject<OnDemandOrdersResponse>(x.Content) : null;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (response?.Status != 1)
                    {
                        AlertManager.ShowAlert(response?.Message ?? "Something went wrong");
                    }
                    // The lists are reloaded after every outcome other than 401, success or
                    // failure, so the screen picks up the server's current lists.
                    LoadOrders();
                }));
            });
        }

        public void Dispose()
        {
            // Stopping the timer ends the periodic reloads of the order lists.
            refreshTimer.Stop();
        }
    }
}

/*
 * Collects a loyalty point adjustment for one customer and posts it to the server. The constructor
 * keeps the window and customer id, selects credit and wires SaveCommand to OnSave. OnSave checks
 * the points and sends them with the course and terminal. On the UI thread it then shows the
 * server's message and, when the status is non-zero, raises AfterSave and closes the window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Members;

namespace POSApp.ViewModels.Members
{
    /// <summary>
    /// Adds or removes loyalty points of one customer.
    /// </summary>
    [Export(typeof(CustomerLoyaltyAdjustmentViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CustomerLoyaltyAdjustmentViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised after the server accepted the adjustment, so the loyalty history can reload.
        /// </summary>
        public event EventHandler AfterSave;

        readonly CustomerLoyaltyAdjustmentWindow window;
        public IEventAggregator EventAggregator { get; set; }
        public long CustomerId { get; set; }
        public ICommand SaveCommand { get; set; }

        public CustomerLoyaltyAdjustmentViewModel(CustomerLoyaltyAdjustmentWindow window, IEventAggregator eventAggregator, long customerId)
        {
            this.window = window;
            EventAggregator = eventAggregator;
            CustomerId = customerId;
            // Credit starts selected. The credit and debit flags are separate properties, and both
            // are sent as they stand.
            IsCreditChecked = true;
            SaveCommand = new DelegateCommand(OnSave);
        }

        bool isCreditChecked;
        public bool IsCreditChecked
        {
            get { return isCreditChecked; }
            set { isCreditChecked = value; RaisePropertyChanged("IsCreditChecked"); }
        }

        bool isDebitChecked;
        public bool IsDebitChecked
        {
            get { return isDebitChecked; }
            set { isDebitChecked = value; RaisePropertyChanged("IsDebitChecked"); }
        }

        decimal points;
        public decimal Points
        {
            get { return points; }
            set { points = value; RaisePropertyChanged("Points"); }
        }

        string description;
        public string Description
        {
            get { return description; }
            set { description = value; RaisePropertyChanged("Description"); }
        }

        public void OnSave()
        {
            // Zero or negative points stop here, so only a positive number is ever posted, with
            // both flags beside it.
            if (Points <= 0)
            {
                AlertManager.ShowAlert("Please enter the points");
                return;
            }
            var adjustment = new
            {
                CustomerId,
                Points,
                Description,
                IsCreditChecked,
                IsDebitChecked,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                NodeId = ApplicationData.Instance.TerminalId,
            };
            POSDataAccess.CustomerLoyaltyAdjustment(adjustment, x =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<ObjectResponseBody>(x.Content);
                        // The message is shown whether the server accepted or refused; a reply
                        // that deserializes to null shows the fallback text.
                        AlertManager.ShowAlert(result?.Message ?? "Something went wrong");
                        // Status 0 counts as a refusal: the window stays open and AfterSave is not
                        // raised.
                        if (result != null && result.Status != 0)
                        {
                            AfterSave?.Invoke(this, EventArgs.Empty);
                            window.Close();
                        }
                    }
                    else
                    {
                        // Any other HTTP status goes to the shared handler with the raw response.
                        HandleResponseMessage(null, x);
                    }
                }));
            });
        }
    }
}

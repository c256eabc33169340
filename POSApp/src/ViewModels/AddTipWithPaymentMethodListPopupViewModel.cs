/*
 * Adds a tip to a finished order by picking one of its payments and an employee, then posting the
 * tip to the server. The constructor wires AddTipCommand and starts two independent requests. One
 * loads the order's details and keeps the tip-eligible payments; the other loads the course users
 * of the selected course's club. Each request fills its list on the UI dispatcher and preselects
 * the first entry. OnAddTip checks the amount and both selections and disables the add button
 * while its request runs. On a status of 1 it sets Issuccess, shows an alert and closes the popup
 * window whose viewModel is this instance. A 401 on any of the three requests calls
 * LogoutonUnAuthorizedAccess.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using POSApp.Common;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Adds a tip to a closed order: the tip goes on one of the order's payments and is credited to
    /// the chosen employee.
    /// </summary>
    [Export(typeof(AddTipWithPaymentMethodListPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddTipWithPaymentMethodListPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Fixed at construction; its ID keys both the order-details request and the posted tip.
        /// </summary>
        private readonly CustomerOrder customerOrder;

        public IEventAggregator EventAggregator { get; set; }
        public ICommand AddTipCommand { get; set; }

        /// <summary>
        /// The raw amount from the view, null until entered. OnAddTip rejects null, zero and
        /// negative values and rounds the rest to two places before sending.
        /// </summary>
        private decimal? tip;
        public decimal? Tip
        {
            get { return tip; }
            set { tip = value; RaisePropertyChanged("Tip"); }
        }

        private string errorMessage;
        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; RaisePropertyChanged("ErrorMessage"); }
        }

        private string notes;
        public string Notes
        {
            get { return notes; }
            set { notes = value; RaisePropertyChanged("Notes"); }
        }

        /// <summary>
        /// Starts true. OnAddTip sets it false just before posting, and the dispatched response
        /// handler sets it back on every outcome, so the bound button stays off while a post is
        /// pending.
        /// </summary>
        private bool isAddEnable = true;
        public bool IsAddEnable
        {
            get { return isAddEnable; }
            set { isAddEnable = value; RaisePropertyChanged("IsAddEnable"); }
        }

        private bool issuccess;
        public bool Issuccess
        {
            get { return issuccess; }
            set { issuccess = value; RaisePropertyChanged("Issuccess"); }
        }

        /// <summary>
        /// Starts empty so the view has a list before the details response arrives.
        /// LoadPaymentMethods replaces the whole collection rather than adding to it.
        /// </summary>
        private ObservableCollection<OriginalPaymentMethods> originalPaymentMethods = new ObservableCollection<OriginalPaymentMethods>();
        public ObservableCollection<OriginalPaymentMethods> OriginalPaymentMethods
        {
            get { return originalPaymentMethods; }
            set { originalPaymentMethods = value; RaisePropertyChanged("OriginalPaymentMethods"); }
        }

        /// <summary>
        /// Set to the first eligible payment once details load. It stays null when no payment
        /// qualifies, and OnAddTip then stops with "Please select a payment method".
        /// </summary>
        private OriginalPaymentMethods selectedPaymentMethodForTip;
        public OriginalPaymentMethods SelectedPaymentMethodForTip
        {
            get { return selectedPaymentMethodForTip; }
            set { selectedPaymentMethodForTip = value; RaisePropertyChanged("SelectedPaymentMethodForTip"); }
        }

        /// <summary>
        /// Stays null until LoadAllUsers gets a status of 1. On a non-OK response the list and
        /// SelectedUserForTip both stay null, and no message is shown.
        /// </summary>
        private ObservableCollection<CourseUser> courseUserList;
        public ObservableCollection<CourseUser> CourseUserList
        {
            get { return courseUserList; }
            set { courseUserList = value; RaisePropertyChanged("CourseUserList"); }
        }

        private CourseUser selectedUserForTip;
        public CourseUser SelectedUserForTip
        {
            get { return selectedUserForTip; }
            set { selectedUserForTip = value; RaisePropertyChanged("SelectedUserForTip"); }
        }

        public AddTipWithPaymentMethodListPopupViewModel(CustomerOrder customerOrder, IEventAggregator eventAggregator)
        {
            this.customerOrder = customerOrder;
            this.EventAggregator = eventAggregator;
            // Both loads only start here and their results arrive later, so pressing Add before
            // they finish meets the null-selection checks in OnAddTip.
            this.AddTipCommand = new DelegateCommand(OnAddTip);
            LoadPaymentMethods();
            LoadAllUsers();
        }

        /// <summary>
        /// Lists the order's successful payments that take a tip.
        /// </summary>
        private void LoadPaymentMethods()
        {
            POSDataAccess.GetOrderDetails2(customerOrder.ID.ToString(), response =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Deserializing and assigning run inside the dispatcher call, so the bound
                    // collections and ErrorMessage change on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        OrderDetailResponseBody orderResponse = JsonConvert.DeserializeObject<OrderDetailResponseBody>(response.Content);
                        var payments = orderResponse?.Record?.Order?.PaymentMethods2;
                        if (orderResponse?.Status == 1 && payments != null)
                        {
                            // Keeps only payments whose Status is Success and whose
                            // IsTipApplicable() returns true. Each one is copied with its Payment
                            // object serialized into JsonResponse; a failed payment is dropped.
                            OriginalPaymentMethods = new ObservableCollection<OriginalPaymentMethods>(payments
                                .Where(x => x.Status == Common.CommonConstants.PaymentMethodStatus.Success && x.IsTipApplicable())
                                .Select(x => new OriginalPaymentMethods { Id = x.Id, Type = x.Type, Amount = x.Amount, JsonResponse = JsonConvert.SerializeObject(x.Payment) }));
                            SelectedPaymentMethodForTip = OriginalPaymentMethods.FirstOrDefault();
                        }
                        else
                        {
                            // Also runs when the body does not parse. A null Message then clears
                            // any earlier error text.
                            ErrorMessage = orderResponse?.Message;
                        }
                    }));
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        HandleUnprocessableResponseErrorMessage(true, response);
                    }));
                }
            });
        }

        private void LoadAllUsers()
        {
            // Reads SelectedCourse.Club.ClubId with no null checks, so a selected course and its
            // club must exist when the popup is built.
            DataAccess.GetCourseUsers(ApplicationData.Instance.SelectedCourse.Club.ClubId, response =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                // Unlike LoadPaymentMethods, this deserializes on the callback's thread; only the
                // collection assignment and the selection go through the dispatcher.
                CourseUsersResponse courseUsersResponse = JsonConvert.DeserializeObject<CourseUsersResponse>(response.Content);
                if (courseUsersResponse?.Status == 1)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        CourseUserList = new ObservableCollection<CourseUser>(courseUsersResponse.Record);
                        SelectedUserForTip = CourseUserList.FirstOrDefault();
                    }));
                }
            });
        }

        /// <summary>
        /// Sends the tip for the selected payment and employee; the popup closes itself once
        /// Issuccess is set.
        /// </summary>
        private void OnAddTip()
        {
            // For example, 0 and -5 are rejected here. 12.345 passes and is sent as 12.34, because
            // decimal.Round defaults to rounding halves to even.
            if (Tip == null || Tip <= 0)
            {
                ErrorMessage = "Please enter valid tip amount";
                return;
            }
            if (SelectedPaymentMethodForTip == null)
            {
                ErrorMessage = "Please select a payment method";
                return;
            }
            if (SelectedUserForTip == null)
            {
                ErrorMessage = "Please select an employee";
                return;
            }
            ErrorMessage = null;
            IsAddEnable = false;
            // TerminalId is null when no terminal is current. Notes is sent as typed, including
            // null.
            var _tip = new { OrderId = customerOrder.ID, Amount = decimal.Round(Convert.ToDecimal(Tip), 2), TerminalId = ApplicationData.Instance.CurrentTerminal?.Id, AddedById = SelectedUserForTip.ID, SelectedPaymentMethodId = SelectedPaymentMethodForTip.Id, Notes = Notes };
            POSDataAccess.AddTip(_tip, response =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Re-enabled before the status is checked, so the button comes back on
                    // success, error and logout alike.
                    IsAddEnable = true;
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // Only Status and Message are read from the reply.
                        VoidOrderResponseBody tipResponse = JsonConvert.DeserializeObject<VoidOrderResponseBody>(response.Content);
                        if (tipResponse?.Status == 1)
                        {
                            Issuccess = true;
                            AlertManager.ShowAlert("Tip added successfully", null, 2000);
                            // Matches on viewModel == this, so only this popup closes; if no
                            // window matches, nothing closes even though Issuccess is already
                            // true.
                            Application.Current.Windows.OfType<DialogWindows.AddTipWithPaymentMethodListPopup>().FirstOrDefault(w => w.viewModel == this)?.Close();
                        }
                        else
                        {
                            ErrorMessage = tipResponse?.Message;
                        }
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true, response);
                    }
                }));
            });
        }
    }
}

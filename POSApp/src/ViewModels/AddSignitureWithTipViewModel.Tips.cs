/*
 * Drives the tip and signature part of the sign-and-tip screen for a customer order. AddAssociate
 * validates the chosen associate, deactivates unselected recent payments and calls
 * ProceedSaveSignandTip, which triggers AddTip and then AddSignature. AddTip and DeleteTip send
 * their server calls from a BackgroundWorker and apply the results through the UI dispatcher. They
 * publish tip events, reload users and order details, and set HasTipSaved. AddSignature deletes
 * the two local signature files after making them writable. Validation results reach the view
 * through ErrorMessage, and IsBusy, IsAddEnable and IsSaveEnable gate the screen while requests
 * run.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Events;
using POSApp.Views;
using RestSharp;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;
using System.Threading.Tasks;
using System.Windows;

namespace POSApp.ViewModels
{
    public partial class AddSignitureWithTipViewModel : ViewModelBase
    {
        long tipOrderId;
        /// <summary>
        /// Sent with every add-tip request, and set back to false once a tip is deleted
        /// successfully.
        /// </summary>
        bool IsBackDateOrderAllow;
        /// <summary>
        /// Reset to 0 by AddAssociate before each save sequence starts.
        /// </summary>
        int requestCount;
        /// <summary>
        /// Paths of the two signature files that AddSignature deletes; both must be non-blank for
        /// any deletion to happen.
        /// </summary>
        string SignatureFilePath { get; set; }
        string SignatureImage { get; set; }

        /// <summary>
        /// Adds the current Tip to the order, or removes an existing tip when Tip is null or
        /// negative. When shouldFinalizeAfterTip is true, a successful save calls OnFinalize, but
        /// only if the signature is already marked saved.
        /// </summary>
        void AddTip(bool shouldFinalizeAfterTip = false)
        {
            try
            {
                // Nothing happens without a saved order (ID above 0), apart from the finally block
                // clearing IsBusy.
                if (this.customerOrder != null && this.customerOrder.ID > 0)
                {
                    if (Tip != null && Tip > 0)
                    {
                        //Tip less than order total
                        decimal orderTotal;
                        // The tip cap is TotalPaid when it is positive, otherwise GrandTotal. For
                        // example, TotalPaid 0 and GrandTotal 40 give a cap of 40, so a tip of 15
                        // is sent and a tip of 45 is rejected.
                        if (this.customerOrder.TotalPaid != null && this.customerOrder.TotalPaid > 0)
                            orderTotal = (decimal)this.customerOrder.TotalPaid;
                        else
                            orderTotal = (decimal)this.customerOrder.GrandTotal;

                        // A tip equal to the cap is allowed, because the comparison is inclusive.
                        if (Tip <= orderTotal)
                        {
                            IsBusy = true;
                            // The request runs off the UI thread, so every view-bound update
                            // inside the callback goes back through the dispatcher.
                            BackgroundWorker _bgWorker = new BackgroundWorker();
                            _bgWorker.DoWork += (s, e) =>
                            {

                                // With no network interface available, the worker ends without
                                // sending the request and without any message.
                                if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
                                {
                                    // The anonymous object is the request payload. AddedById is
                                    // null when no user is logged in, because of the
                                    // null-conditional access.
                                    POSDataAccess.AddTip(new { OrderId = this.customerOrder.ID, Amount = Convert.ToDecimal(Tip), AddedById = ApplicationData.Instance.CurrentUser?.Id, IsBackDateOrderAllow }, restResponse =>
                                    {

                                    // The busy flag is cleared at the start of the callback,
                                    // whatever the status code turns out to be.
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        IsBusy = false;
                                    }));

                                    ApplicationLogger.Info("AddSignatureAndTip AddTip Content : " + restResponse?.Content);
                                    
                                    // A 401 response ends the session through
                                    // LogoutonUnAuthorizedAccess instead of showing an error.
                                    if (restResponse.StatusCode == HttpStatusCode.Unauthorized)
                                    {
                                        LogoutonUnAuthorizedAccess();
                                    }
                                    else if (restResponse.StatusCode == HttpStatusCode.OK)
                                    {
                                        VoidOrderResponseBody response = JsonConvert.DeserializeObject<VoidOrderResponseBody>(restResponse.Content);
                                        // On a 200 response, the server's Status field still
                                        // decides the outcome: 1 means success, and any other
                                        // value shows the server's message as ErrorMessage.
                                        if (response.Status == 1)
                                        {
                                            ApplicationLogger.Info("AddSignatureAndTip AddTip Application.Current.Dispatcher.BeginInvoke 1");
                                            // The success work needs the UI thread, because it
                                            // changes bound properties, shows alerts and reloads
                                            // the order.
                                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                ApplicationLogger.Info("AddSignatureAndTip AddTip Application.Current.Dispatcher.BeginInvoke 2");

                                                if (response.Record != null)
                                                {
                                                    ApplicationLogger.Info("AddSignatureAndTip this.EventAggregator.GetEvent");
                                                    // TipOrder holds the returned tip record. Later
                                                    // calls use it to decide whether a tip can be
                                                    // deleted, and DeleteTip uses its ID.
                                                    TipOrder = response.Record;
                                                    if (this.EventAggregator != null)
                                                    {
                                                        ApplicationLogger.Info("AddSignatureAndTip this.EventAggregator.GetEvent 1");
                                                        this.EventAggregator.GetEvent<TipUpdatedOrderEvent>().Publish(TipOrder);
                                                        ApplicationLogger.Info("AddSignatureAndTip this.EventAggregator.GetEvent 2");
                                                    }
                                                    ApplicationLogger.Info("AddSignatureAndTip this.EventAggregator.GetEvent 3");
                                                }


                                                AlertManager.ShowAlert(response.Message);
                                                ApplicationLogger.Info(response.Message);

                                                ApplicationLogger.Info("AddSignatureAndTip LoadAllUsers 1");
                                                LoadAllUsers();
                                                ApplicationLogger.Info("AddSignatureAndTip LoadAllUsers 2");

                                                ApplicationLogger.Info("AddSignatureAndTip GetOrderDetails2 1");
                                                // The order details are reloaded so the totals on
                                                // screen include the new tip.
                                                GetOrderDetails2(customerOrder);
                                                ApplicationLogger.Info("AddSignatureAndTip GetOrderDetails2 2");

                                                // Tip is cleared only after the order refresh has
                                                // been dispatched, so a repeat click cannot resend
                                                // the same amount.
                                                Tip = null;
                                                ApplicationLogger.Info("AddSignatureAndTip shouldFinalizeAfterTip : " + shouldFinalizeAfterTip.ToString());
                                                ApplicationData.Instance.UpdatePOSOrder(customerOrder);
                                                HasTipSaved = true;

                                                if (shouldFinalizeAfterTip)
                                                {
                                                    // HasTipSaved was set just above, so in practice
                                                    // this check depends only on HasSignSaved.
                                                    if (HasSignSaved && HasTipSaved)
                                                    {
                                                        ApplicationLogger.Info("AddSignatureAndTip OnFinalize 1");
                                                        OnFinalize();
                                                        ApplicationLogger.Info("AddSignatureAndTip OnFinalize 2");
                                                    }
                                                }
                                            }));
                                        }
                                        else
                                        {
                                            ErrorMessage = response.Message;
                                            ApplicationLogger.Info(ErrorMessage);
                                        }
                                        // The Add button is enabled again for any 200 response,
                                        // whether the server reported success or failure.
                                        IsAddEnable = true;
                                    }
                                    else 
                                    {
                                        ApplicationLogger.Info("AddSignatureAndTip POSDataAccess.AddTip xx.StatusCode: " + restResponse?.StatusCode);
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>{
                                            IsBusy = false;
                                        }));
                                        // Any status other than 200 or 401 goes to the shared
                                        // unprocessable-response handler, which enables both
                                        // buttons again.
                                        HandleUnprocessableResponseErrorMessage();
                                        IsSaveEnable = true;
                                        IsAddEnable = true;
                                    }
                                    });
                                }
                            };
                            _bgWorker.RunWorkerAsync();
                        }
                        else
                        {
                            // The tip is cleared after this alert, so the user has to enter it
                            // again.
                            AlertManager.ShowAlert("Tip amount should be less than order total.");
                            Tip = null;
                        }
                    }
                    else if ((Tip == null || Tip < 0) && TipOrder != null)
                    {
                        // Reached when Tip is null or negative and a tip record exists. A tip of
                        // exactly 0 does not come here; it falls through to the "greater than 0"
                        // alert below.
                        DeleteTip();
                    }
                    else
                    {
                        AlertManager.ShowAlert("Tip amount should be greater than 0.");
                        IsAddEnable = true;
                        Tip = null;
                    }
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Removes the saved tip after a Yes/No confirmation. It does nothing when TipOrder is
        /// null, and a No answer only enables the Add button again.
        /// </summary>
        void DeleteTip()
        {
            if (TipOrder != null)
            {
                var dltTipConfirmation = MessageBox.Show("This tip amount will be removed from the sales. Do you wish to continue?", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (dltTipConfirmation == MessageBoxResult.Yes)
                {
                    IsBusy = true;
                    BackgroundWorker _bgWorker = new BackgroundWorker();
                    _bgWorker.DoWork += (s, e) =>
                    {
                        // Unlike AddTip, this request is sent without first checking that a
                        // network is available.
                        POSDataAccess.DeleteTip(TipOrder.ID, ApplicationData.Instance.CurrentUser?.Id, restResponse =>
                        {

                        if (restResponse.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (restResponse.StatusCode == HttpStatusCode.OK)
                        {

                            VoidOrderResponseBody response = JsonConvert.DeserializeObject<VoidOrderResponseBody>(restResponse.Content);
                            if (response.Status == 1)
                            {
                                // This flag is set on the worker thread, outside the dispatcher
                                // call that follows.
                                IsBackDateOrderAllow = false;
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    TipOrder = null;
                                    if (this.EventAggregator != null)
                                    {
                                        // Both events are published with null, so listeners of the
                                        // update event also learn that the order no longer has a
                                        // tip.
                                        this.EventAggregator.GetEvent<TipDeletedOrderEvent>().Publish(null);
                                        this.EventAggregator.GetEvent<TipUpdatedOrderEvent>().Publish(null);
                                    }
                                    AlertManager.ShowAlert(response.Message);
                                    ApplicationLogger.Info(response.Message);

                                    LoadAllUsers();
                                    GetOrderDetails2(customerOrder);

                                    Tip = null;
                                    ApplicationData.Instance.UpdatePOSOrder(customerOrder);
                                    // HasTipSaved is true after a deletion, so a pending finalize
                                    // check treats the tip step as done.
                                    HasTipSaved = true;
                                }));
                            }
                            else
                            {
                                ErrorMessage = response.Message;
                                ApplicationLogger.Info(ErrorMessage);
                                IsSaveEnable = true;
                            }
                            IsAddEnable = true;
                        }
                        else
                        {
                            ApplicationLogger.Info("AddSignatureAndTip POSDataAccess.DeleteTip xx.StatusCode: " + restResponse?.StatusCode);
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                IsBusy = false;
                            }));
                            HandleUnprocessableResponseErrorMessage();
                            IsSaveEnable = true;
                            IsAddEnable = true;
                        }
                        });
                    };
                    _bgWorker.RunWorkerAsync();
                }
                else
                {
                    IsAddEnable = true;
                }
            }
        }

        /// <summary>
        /// Checks that the selected associate's ID and password match an entry in the application's
        /// CourseUserList. A null selection returns false without setting a message. No match, or a
        /// null list, sets the credentials error.
        /// </summary>
        bool IsValidUserPasswordForSignSign()
        {
            CourseUser appPasaswords = null;
            
            if (SelectedUserForTip != null)
            {
                // The password comparison is an exact string match against the cached user list;
                // no server call is made here.
                appPasaswords = ApplicationData.Instance.CourseUserList?.FirstOrDefault(u => u.ID == SelectedUserForTip.ID && u.Password == SelectedUserForTip.Password);
            }

            if (SelectedUserForTip == null)
            {
                return false;
            }

            if (appPasaswords == null)
            {
                ErrorMessage = "Please enter valid Credentials.";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Resets both saved flags, then starts the tip step and the signature step.
        /// </summary>
        void ProceedSaveSignandTip()
        {
            IsBusy = true;
            // Clearing both flags first means a finalize can only follow once this run has marked
            // both steps saved again.
            HasSignSaved = false;
            HasTipSaved = false;

            // Either value of ShouldSignAndTipOnSinglePayment leads to the same calls in the same
            // order.
            if (ShouldSignAndTipOnSinglePayment == true)
            {
                if (Tip != null)
                {
                    ApplicationLogger.Info("AddSignatureAndTip AddTip ProceedSaveSignandTip 1");
                    // AddTip returns once its worker has started, so AddSignature below runs
                    // before the tip response arrives. This call uses the default of no finalize.
                    AddTip();
                    ApplicationLogger.Info("AddSignatureAndTip AddTip ProceedSaveSignandTip 2");
                }

                // The signature step runs only when the order is not signed yet.
                if (!IsSigned)
                {
                    ApplicationLogger.Info("AddSignatureAndTip AddSignature ProceedSaveSignandTip 1");
                    AddSignature();
                    ApplicationLogger.Info("AddSignatureAndTip AddSignature ProceedSaveSignandTip 2");
                }
            }
            else
            {
                if (Tip != null)
                {
                    ApplicationLogger.Info("AddSignatureAndTip AddOrderTip ProceedSaveSignandTip 1");
                    AddTip();
                    ApplicationLogger.Info("AddSignatureAndTip AddOrderTip ProceedSaveSignandTip 2");
                }

                if (!IsSigned)
                {
                    ApplicationLogger.Info("AddSignatureAndTip AddSignature ProceedSaveSignandTip 1");
                    AddSignature();
                    ApplicationLogger.Info("AddSignatureAndTip AddSignature ProceedSaveSignandTip 2");
                }
            }
        }
        /// <summary>
        /// Checks run in order and stop at the first failure, each leaving its own ErrorMessage.
        /// The password check sets its own message, or none when no associate is selected.
        /// </summary>
        bool IsValid()
        {
            if (SelectedUserForTip == null)
            {
                ErrorMessage = "Please select an associate";
                return false;
            }

            // An associate who needs authentication must be ticked in the list before the password
            // check is reached.
            if (SelectedUserForTip.IsAuthentication == true && SelectedUserForTip.IsSelected == false)
            {
                ErrorMessage = "Please check Associate Signature With Password.";
                return false;
            }
            else if (this.IsValidUserPasswordForSignSign() == false)
            {
                return false;
            }
            else if (this.IsDateTimeAutoFieldInValid())
            {
                ErrorMessage = "Invalid Date/Time";
                return false;
            }
            else
            {
                // Clearing ErrorMessage on success removes any earlier validation text from the
                // view.
                ErrorMessage = null;
                return true;
            }
        }

        /// <summary>
        /// Entry point for saving: requires a saved order and a valid associate, adjusts
        /// RecentPayments, then starts the tip and signature steps.
        /// </summary>
        void AddAssociate()
        {
            try
            {
                IsBusy = true;
                if (customerOrder != null && customerOrder.ID > 0 && IsValid())
                {
                    if (CourseUserList != null)
                    {
                        // Collects the IDs of the ticked course users, cast to long so they can be
                        // compared with payment Ids.
                        var lst = CourseUserList.Where(x => x.IsSelected).Select(a => (long)a.ID).ToList();
                        // Any recent payment whose Id is not among the ticked users is
                        // deactivated. For example, with users 3 and 7 ticked, payments with Id 3
                        // and 5 leave only 5 marked inactive.
                        var disabledlist = RecentPayments.Where(x => !lst.Contains(x.Id)).ToList();
                        foreach (var item in disabledlist)
                        {
                            item.IsActive = false;
                        }
                    }
                    // The request counter starts from zero for each save sequence.
                    requestCount = 0;
                    ApplicationLogger.Info("AddSignatureAndTip AddAssociate ProceedSaveSignandTip 1");
                    ProceedSaveSignandTip();
                    ApplicationLogger.Info("AddSignatureAndTip AddAssociate ProceedSaveSignandTip 2");
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Deletes the local signature files when the order is not yet signed and both paths are
        /// set. Because the method is async void, the caller does not wait for the delay or the
        /// deletions.
        /// </summary>
        async void AddSignature()
        {
            try
            {
                IsBusy = true;
                if (!this.IsSigned)
                {
                    ApplicationLogger.Info("AddSignatureAndTip this.CanAddSignature : " + !this.IsSigned);

                    // If either path is blank, neither file is deleted.
                    if (!string.IsNullOrWhiteSpace(this.SignatureFilePath) && !string.IsNullOrWhiteSpace(this.SignatureImage))
                    {
                        ApplicationLogger.Info("AddSignatureAndTip !string.IsNullOrWhiteSpace(this.SignatureFilePath) && !string.IsNullOrWhiteSpace(this.SignatureImage) : " + (!string.IsNullOrWhiteSpace(this.SignatureFilePath) && !string.IsNullOrWhiteSpace(this.SignatureImage)));

                        // Clears the read-only attribute first; File.Delete on a read-only file
                        // throws UnauthorizedAccessException, which is not an IOException and
                        // would not be caught below.
                        ChangeFilePermissionSignatureFilePath();
                        // Waits three seconds before deleting, and keeps IsBusy true during the
                        // wait.
                        await Task.Delay(3000);
                        // File.Delete does not throw when the file is already gone, so a missing
                        // file is not an error here.
                        File.Delete(this.SignatureFilePath);
                        File.Delete(this.SignatureImage);

                        ApplicationLogger.Info("AddSignatureAndTip File.Delete(this.SignatureFilePath) : " + this.SignatureFilePath);
                        ApplicationLogger.Info("AddSignatureAndTip File.Delete(this.SignatureImage) : " + this.SignatureImage);
                    }
                }
            }
            catch (IOException ex)
            {
                // Only IOException is logged and ignored; other exceptions leave the method, with
                // IsBusy still cleared by the finally block.
                ApplicationLogger.Info("AddSignatureAndTip File.Delete failed : " + ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Read-only signature files would make File.Delete throw, so they are made writable first.
        /// </summary>
        void ChangeFilePermissionSignatureFilePath()
        {
            // A path is reset to normal attributes only when the file exists, so missing files are
            // skipped.
            foreach (var path in new[] { SignatureFilePath, SignatureImage })
            {
                if (File.Exists(path))
                {
                    File.SetAttributes(path, FileAttributes.Normal);
                }
            }
        }

        /// <summary>
        /// This screen has no date/time entry of its own, so there is nothing to be invalid.
        /// </summary>
        bool IsDateTimeAutoFieldInValid()
        {
            // With a constant false, the date/time check in IsValid never blocks a save.
            return false;
        }
    }
}

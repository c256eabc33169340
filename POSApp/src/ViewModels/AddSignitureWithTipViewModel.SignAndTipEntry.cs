/*
 * Collects a tip and a signature for one payment method of an order and submits them. The tip and
 * signature come from a Clover device, a CardConnect device or the on-screen ink canvas. The flow
 * runs in order: validate the selection, read a tip from the device, read a signature, validate
 * what was gathered, hand the signature to AddSigniture, then send the tip through the PAX path or
 * POSDataAccess.AddTip. HasSignSaved and HasTipSaved are cleared at the start and later set by the
 * signature save and the tip callback. They gate OnFinalize together with shouldFinalizeAfterTip.
 * The method is async void, so callers cannot await it or observe its completion.
 */
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.DataAccessHelper;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Net;
using System.Windows;
using System.Configuration;

namespace POSApp.ViewModels
{
    public partial class AddSignitureWithTipViewModel : ViewModelBase
    {
        /// <summary>
        /// Runs on the UI thread up to each await, showing message boxes and returning early on any
        /// validation failure. Device reads come before the checks so that a tip or signature
        /// captured on the device can satisfy them.
        /// </summary>
        public async void AddSignatureAndTip()
        {
            #region SKU
            // Stays empty when the CardConnect path is used, or when the Clover payment is already
            // signed, because neither branch below assigns it then.
            string signatureType = "";
            // Both flags are reset on every run so that a finalize decision from an earlier
            // attempt cannot carry over into this one.
            HasSignSaved = false;
            HasTipSaved = false;
            // An Id of 0 is treated the same as having no payment method selected.
            if (SelectedPaymentMethodForTip == null || SelectedPaymentMethodForTip.Id == 0)
            {
                MessageBox.Show("Please select a payment method for signature and tip", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // For a Clover payment already finalized during capture, the pending Tip is cleared
            // before the message so that it cannot be submitted later.
            if (FinalizePaymentswhileCapturing == true && Tip != null)
            {
                Tip = null;
                MessageBox.Show("This clover payment is already finalized. Tip cannot be applied.", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // Stays true while the devices are prompted and is reset once the signature step is
            // over.
            SignAndTipIsProcessingOnExternalMachine = true;
            ApplicationModules.Logging.ApplicationLogger.Info($"ShouldSignAndTipOnCloverMachine : {ShouldSignAndTipOnCloverMachine}");
            ApplicationModules.Logging.ApplicationLogger.Info($"ShouldSignAndTipOnCardConnectMachine : {ShouldSignAndTipOnCardConnectMachine}");
            ApplicationModules.Logging.ApplicationLogger.Info($"IsTipApplied : {IsTipApplied}");
            CloverConnectDataAccess cloverConnectDataAccess = new CloverConnectDataAccess();
            CardConnectDataAccess cardConnectDataAccess = new CardConnectDataAccess();

            // A tip is read from the Clover device only when none has been applied yet and the
            // payment was not finalized during capture.
            if (ShouldSignAndTipOnCloverMachine && IsTipApplied == false)
            {
                if (FinalizePaymentswhileCapturing != true)
                {
                    List<TipSuggestions> tipSuggestions = new List<TipSuggestions>();
                    if (TipSuggestions != null)
                    {
                        // Skips the no-tip, custom and "1 %" choices and any zero suggestion, so
                        // that only real presets are shown on the device.
                        foreach (var tipSuggestion in TipSuggestions.Where(x => x.VisualSuggestion != "No Tip" && x.VisualSuggestion != "Custom" && x.VisualSuggestion != "1 %" && x.Suggestion != "0.00" && x.Suggestion != "0"))
                        {
                            if (tipSuggestion.VisualSuggestion != null)
                            {
                                // A suggestion without '%' is a fixed amount and is sent in cents,
                                // so "2.50" becomes "250". A percentage suggestion is sent as a
                                // whole number with no decimals.
                                var index = tipSuggestion.VisualSuggestion.IndexOf('%');
                                if (decimal.TryParse(tipSuggestion.Suggestion, out decimal amount))
                                {
                                    if (index < 0)
                                    {
                                        tipSuggestions.Add(new TipSuggestions { name = tipSuggestion.VisualSuggestion, amount = Convert.ToString((Convert.ToDecimal(tipSuggestion.Suggestion) * 100M).ToString("F0")) });
                                    }
                                    else
                                    {
                                        tipSuggestions.Add(new TipSuggestions { name = tipSuggestion.VisualSuggestion, percentage = Convert.ToString(Convert.ToDecimal(tipSuggestion.Suggestion).ToString("F0")) });
                                    }
                                }
                            }
                        }
                    }
                    ApplicationModules.Logging.ApplicationLogger.Info($"TipSuggestions Count : {TipSuggestions?.Count()}");
                    // The device prompts against the selected payment's amount as the base.
                    var readTipResponse = await cloverConnectDataAccess.ReadTipAsync(new ReadTipRequest { BaseAmount = SelectedPaymentMethodForTip?.Amount, tipSuggestions = tipSuggestions });
                    ApplicationModules.Logging.ApplicationLogger.Info($"AddSignatureAndTip IsSuccess : {readTipResponse?.IsSuccess}");
                    if (readTipResponse?.IsSuccess == true)
                    {
                        var str_tip = readTipResponse.ReadTipResponse?.response;
                        // The device reports the tip in cents, so "350" becomes 3.50 after the
                        // division below. If the text does not parse, nUmerictip is 0 and Tip
                        // keeps its previous value. A reply of "0" sets Tip to 0 rather than null.
                        if (decimal.TryParse(str_tip, out decimal nUmerictip))
                        {
                            Tip = Convert.ToDecimal(str_tip);
                        }
                        if (nUmerictip > 0)
                        {
                            Tip = Tip / 100;
                        }
                    }
                }
            }
            else if (ShouldSignAndTipOnCardConnectMachine && IsTipApplied == false)
            {
                // CardConnect presets are sent as plain integers. Entries whose TipType is "Fixed
                // $" are dropped by the check below.
                List<long> tips = new List<long>();
                if (TipSuggestions != null)
                {
                    foreach (var tipSuggestion in TipSuggestions.Where(x => x.VisualSuggestion != "No Tip" && x.VisualSuggestion != "Custom" && x.VisualSuggestion != "1 %" && x.Suggestion != "0.00" && x.Suggestion != "0"))
                    {
                        if (tipSuggestion.VisualSuggestion != null && tipSuggestion.TipType != "Fixed $")
                        {
                            var index = tipSuggestion.VisualSuggestion.IndexOf('%');
                            if (decimal.TryParse(tipSuggestion.Suggestion, out decimal amount))
                            {
                                if (index < 0)
                                {
                                    // Suggestions without '%' that pass the TipType check are
                                    // still scaled to cents, as in the Clover branch.
                                    tips.Add(Convert.ToInt64(Convert.ToString((Convert.ToDecimal(tipSuggestion.Suggestion) * 100M).ToString("F0"))));
                                }
                                else
                                {
                                    tips.Add(Convert.ToInt64(Convert.ToString(Convert.ToDecimal(tipSuggestion.Suggestion).ToString("F0"))));
                                }
                            }
                        }
                    }
                }
                ApplicationModules.Logging.ApplicationLogger.Info($"TipSuggestions Count : {TipSuggestions?.Count()}");
                // The base amount is sent as text, or as null when no amount is set.
                var readTipResponse = await cardConnectDataAccess.ReadTipFromDeviceAsync(new CCReadTipRequest { amount = SelectedPaymentMethodForTip?.Amount?.ToString() ?? null, tipPercentPresets = tips });
                ApplicationModules.Logging.ApplicationLogger.Info($"AddSignatureAndTip IsSuccess : {readTipResponse?.IsSuccess}");
                if (readTipResponse?.IsSuccess == true)
                {
                    // The same cents-to-currency conversion as the Clover branch: "500" becomes
                    // 5.00.
                    var str_tip = readTipResponse.tipResponse?.tip;
                    if (decimal.TryParse(str_tip, out decimal nUmerictip))
                    {
                        Tip = Convert.ToDecimal(str_tip);
                    }
                    if (nUmerictip > 0)
                    {
                        Tip = Tip / 100;
                    }
                }
            }
            ApplicationModules.Logging.ApplicationLogger.Info($"AddSignatureAndTip Tip : {Tip}");
            ApplicationModules.Logging.ApplicationLogger.Info($"AddSignatureAndTip ShouldSignAndTipOnCloverMachine : {ShouldSignAndTipOnCloverMachine}");
            ApplicationModules.Logging.ApplicationLogger.Info($"AddSignatureAndTip ShouldSignAndTipOnCardConnectMachine : {ShouldSignAndTipOnCardConnectMachine}");

            // Stays null on the CardConnect path, because no signature is read from that device
            // here.
            string signature = null;
            if (ShouldSignAndTipOnCloverMachine)
            {
                ApplicationModules.Logging.ApplicationLogger.Info($"AddSignatureAndTip IsSigned : {IsSigned}");
                // A Clover payment that is already signed is not prompted again, so signature
                // stays null for it.
                if (IsSigned == false)
                {
                    // The signature is requested as an uncompressed PNG. Only the data string of
                    // the reply is kept.
                    var readSignatureResponse = await cloverConnectDataAccess.ReadSignatureAsync(new SignatureRequest { signatureFormat = "PNG", gzip = false });
                    ApplicationModules.Logging.ApplicationLogger.Info($"AddSignatureAndTip ShouldSignAndTipOnCloverMachine IsSuccess : {readSignatureResponse?.IsSuccess}");
                    if (readSignatureResponse?.IsSuccess == true)
                    {
                        var signatureResponse = readSignatureResponse?.SignatureResponse?.signature?.data;
                        signature = signatureResponse;
                    }
                    signatureType = "CloverMachine";
                }
            }
            else if (!ShouldSignAndTipOnCardConnectMachine)
            {
                signature = addSignitureWithTip.Signature();
                signatureType = "Microsoft.Toolkit.Wpf.UI.Controls.InkCanvas";
            }

            SignAndTipIsProcessingOnExternalMachine = false;
            ApplicationModules.Logging.ApplicationLogger.Info($"AddSignatureAndTip Tip : {Tip}");
            
            // At least one of the two must be present. A tip of 0 counts as present here.
            if (signature == null && Tip == null)
            {
                MessageBox.Show("Please add signature or tip", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // A tip must be credited to an employee, and an ID of 0 counts as none.
            if (Tip != null && (SelectedUserForTip is null || SelectedUserForTip.ID == 0))
            {
                MessageBox.Show("Please select employee for the intended tip", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            bool shouldFinalizeAfterTip = false;
            // With a single original payment, the order can finalize after this step. Whichever
            // part is absent is marked as already saved, so the other part alone can meet the
            // finalize condition.
            if (OriginalPaymentMethods.Count == 1)
            {
                shouldFinalizeAfterTip = true;
                if (Tip == null)
                {
                    HasTipSaved = true;
                }
                if (signature == null)
                {
                    HasSignSaved = true;
                }
            }
            ApplicationModules.Logging.ApplicationLogger.Info($"AddSignatureAndTip SignatureType : {signatureType}");

            // Called on every path that reaches this point, even when signature is null. It
            // receives the finalize flag and the capture source.
            AddSigniture(signature, shouldFinalizeAfterTip, signatureType);
            if (Tip != null)
            {
                // Counts the digits after '.' in the tip's text: 3.505 gives 3 and is rejected,
                // 3.5 gives 1, and 3 has no '.' and gives 0. AddSigniture has already run before
                // this check.
                int decimalDigits = Convert.ToString(Tip).Split('.').Count() < 2 ? 0 : Convert.ToString(Tip).Split('.')[1].Length;
                if (decimalDigits > 2)
                {
                    MessageBox.Show("Please enter valid tip amount", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // Stops when PresentAmountWarning returns false.
                if (!PresentAmountWarning())
                {
                   return;
                }
                ErrorMessage = null;
                // The request body carries the order, the tip rounded to 2 decimals, the terminal,
                // the crediting employee and the payment method.
                var _tip = new { OrderId = customerOrder.ID, Amount = decimal.Round(Convert.ToDecimal(Tip), 2), TerminalId = ApplicationData.Instance.CurrentTerminal?.Id, AddedById = SelectedUserForTip.ID , SelectedPaymentMethodId = SelectedPaymentMethodForTip.Id };
                ApplicationModules.Logging.ApplicationLogger.Info($"Tip attempted : Type={SelectedPaymentMethodForTip?.Type}, Order ID={_tip.OrderId}, Amount={_tip.Amount}, Terminal={_tip.TerminalId}");
                // Add is disabled and the busy indicator is raised through the dispatcher until
                // the request completes.
                IsAddEnable = false;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = true;
                }));

                // POSLink payments are tipped through AddTipPax, using the payment's stored JSON
                // response, instead of the server call below.
                if (SelectedPaymentMethodForTip?.Type == "poslinkpayments")
                {
                    ApplicationModules.Logging.ApplicationLogger.Info("POSLink Attempt AddTip");
                    AddTipPax(SelectedPaymentMethodForTip?.JsonResponse, shouldFinalizeAfterTip);
                }
                else
                {
                    ApplicationModules.Logging.ApplicationLogger.Info("AddSignatureAndTip POSDataAccess.AddTip");
                    // The callback clears the busy state first, whatever status comes back.
                    POSDataAccess.AddTip(_tip, response =>
                    {

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                        }));

                        // A 401 reply logs the user out, and no tip state is changed.
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (response.StatusCode == HttpStatusCode.OK)
                        {
                            // Save is re-enabled on any OK reply, but the tip is marked saved only
                            // when a record is returned with Status 1.
                            var pm_response = JsonConvert.DeserializeObject<PaymentMethodSignatureResponce>(response.Content);
                            IsSaveEnable = true;
                            if (pm_response.Record != null)
                            {
                                try
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        if (pm_response.Status == 1)
                                        {
                                            // Records the payment method as signed. Distinct then
                                            // removes the duplicate if it was already listed.
                                            SignedForOriginalPaymentMethodIds.Add(SelectedPaymentMethodForTip.Id);
                                            SignedForOriginalPaymentMethodIds = SignedForOriginalPaymentMethodIds.Distinct().ToList();
                                            // These state updates run on the dispatcher because
                                            // the callback may arrive on another thread.
                                            ShowSignatureOnCanvas(pm_response);
                                            IsSigned = true;
                                            AlertManager.ShowAlert("Successfully Saved",null, 2000);
                                            HasTipSaved = true;
                                            // OnFinalize runs only for a single-payment order once
                                            // both the signature and tip flags are set; the
                                            // signature save sets HasSignSaved.
                                            if (shouldFinalizeAfterTip && HasSignSaved && HasTipSaved)
                                            {
                                                OnFinalize();
                                            }
                                        }
                                    }));
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.ToString());
                                }
                            }
                        }
                        else
                        {

                            // Any status other than 401 or OK clears the busy state and hands the
                            // error message handling to HandleUnprocessableResponseErrorMessage.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                IsBusy = false;
                            }));
                            HandleUnprocessableResponseErrorMessage(true, null);
                        }
                    });
                }

                // Returns as soon as the tip request has been issued. Its result arrives later
                // through the callback.
                return;
            }
            #endregion
        }
    }
}

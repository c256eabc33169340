/*
 * A view-model base class that deletes vouchers and punch cards behind a settings-driven
 * permission gate, and opens an exported tab-delimited file in Excel. A delete request from
 * RemoveVoucherCommand goes to HandleRemoveVourcherIntention, which may block it, asks for
 * confirmation, and then deletes directly or through VoucherDeletionRequiresManagerOverride. That
 * method either finds an override already held by the session or shows a PIN dialog that the
 * server checks before deleting. Server callbacks from POSDataAccess report the outcome, and a
 * successful deletion ends in the virtual OnClearSearch hook.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Office.Interop.Excel;
using POSApp.Common;
using POSApp.DialogWindows;
using POSApp.Views;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.ComponentModel.Composition;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using Telerik.Windows.Controls;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using RestSharp;
using POSApp.Models;
using System.Net;

namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// Exported to MEF under its own type so it can be imported as VouchersViewModelBase.
    /// </summary>
    [Export(typeof(VouchersViewModelBase))]
    public class VouchersViewModelBase : ViewModelBase
    {
        public ICommand BulkImportVouchersCommand { get; set; }
        public ICommand BulkExportVouchersCommand { get; set; }

      
        /// <summary>
        /// Bound to the remove action; its command parameter is passed unchanged down to the delete
        /// methods, so it must be a Voucher.
        /// </summary>
        public ICommand RemoveVoucherCommand { get; set; }

        #region Initializers

        /// <summary>
        /// MEF builds the instance through this parameterless constructor.
        /// </summary>
        [ImportingConstructor]
        public VouchersViewModelBase()
        {
            // Created without a can-execute delegate, so the command is always enabled.
            RemoveVoucherCommand = new DelegateCommand<object>(OnDeleteVoucher);
        }
        #endregion


        /// <summary>
        /// Passes a null source, so the item always takes the voucher path and never the punch card
        /// path.
        /// </summary>
        public void OnDeleteVoucher(object parameter)
        {
            HandleRemoveVourcherIntention(parameter, null);

        }


        /// <summary>
        /// Loads a delimited text file into a hidden Excel instance and shows it only after the
        /// load.
        /// </summary>
        protected void OpenVouchersBulkExportInExcel(string filePath)
        {

            // A new Excel process is started on each call, with alerts suppressed so the import
            // runs without prompts.
            Microsoft.Office.Interop.Excel.Application xlApp = new Microsoft.Office.Interop.Excel.Application();
            xlApp.Visible = false;
            xlApp.DisplayAlerts = false;

            System.Reflection.Missing fileMissing = System.Reflection.Missing.Value;

            // Column data type 2 is Excel's text format, so the listed columns keep their values
            // as text and are not converted to numbers or dates.
            int fieldCount = 2;
            // Each row pairs a column number with the text format, for twelve entries numbered 0
            // to 11.
            int[,] FieldInfo = { { 0, fieldCount }, { 1, fieldCount }, { 2, fieldCount }, 
                                    { 3, fieldCount }, { 4, fieldCount }, { 5, fieldCount }, 
                                    { 6, fieldCount }, { 7, fieldCount }, { 8, fieldCount }, 
                                    { 9, fieldCount }, { 10, fieldCount }, { 11, fieldCount }
                                  };

            // Code page 437 and start row 1; delimited with no text qualifier. Of the delimiter
            // flags, only Tab is true, so the file is split on tabs, and consecutive tabs yield
            // empty cells.
            xlApp.Workbooks.OpenText(
                filePath
            , 437, 1
            , XlTextParsingType.xlDelimited
            , XlTextQualifier.xlTextQualifierNone
            , false, true
            , false, false, false
            , false
            , fileMissing, FieldInfo
            , fileMissing, fileMissing, fileMissing, fileMissing, fileMissing
                );
            // The instance is shown after the workbook has loaded and is left open for the user.
            xlApp.Visible = true;

        }
        /// <summary>
        /// Gate for every deletion. It compares the VoucherDeletionBehaviour setting to exact,
        /// case-sensitive strings. "Can Not Be Deleted" stops before any prompt. "Delete Normally"
        /// deletes right after confirmation. Any other value, including null or empty, needs a
        /// manager override. A source of "Punchcard" selects punch card deletion, and any other
        /// source, null included, selects voucher deletion.
        /// </summary>
        protected void HandleRemoveVourcherIntention(object prm, string source = null)
        {
            var SettingsModel = ApplicationData.Instance.Settings;

            if (!String.IsNullOrEmpty(SettingsModel.VoucherDeletionBehaviour) && SettingsModel.VoucherDeletionBehaviour == "Can Not Be Deleted")
            {
                // A desktop alert at the bottom centre of the screen, shown for 3000 ms, replaces
                // the confirmation, and the method returns.
                Telerik.Windows.Controls.RadDesktopAlertManager manager = new Telerik.Windows.Controls.RadDesktopAlertManager(Telerik.Windows.Controls.AlertScreenPosition.BottomCenter);
                Telerik.Windows.Controls.RadDesktopAlert alert = new Telerik.Windows.Controls.RadDesktopAlert()
                {
                    Content = "Unauthorised Deletion",
                    ShowDuration = 3000
                };
                manager.ShowAlert(alert, true);
                return;
            }

            // Any answer other than Yes ends the request with no action.
            var response = System.Windows.Forms.MessageBox.Show("Are you sure, you want to Delete Order Item ?", "Fairway Desk", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
            if (response == System.Windows.Forms.DialogResult.Yes)
            {
                if (!String.IsNullOrEmpty(SettingsModel.VoucherDeletionBehaviour) && SettingsModel.VoucherDeletionBehaviour == "Delete Normally")
                {
                      if (source == "Punchcard")
                      {
                          OnDeletePunchCard(prm);
                      }
                      else
                      {
                          OnDelete(prm);
                      }
                    
                }
                else if (!String.IsNullOrEmpty(SettingsModel.VoucherDeletionBehaviour) && SettingsModel.VoucherDeletionBehaviour == "Always Requires Manager Override")
                {
                      VoucherDeletionRequiresManagerOverride(prm,source);
                }
                else
                {
                        // An unrecognised, null or empty setting falls back to the same override
                        // path as "Always Requires Manager Override".
                        VoucherDeletionRequiresManagerOverride(prm,source);
                }
            }
        }

        /// <summary>
        /// Decides whether the session already holds override rights. With a terminal lock screen,
        /// it asks the lock-screen user, and a missing user counts as no override. Without one, it
        /// converts CanOrderDelete to a bool. If there is no override, a modal PIN dialog is shown
        /// and deletion waits on the server's PIN check.
        /// </summary>
        private void VoucherDeletionRequiresManagerOverride(object prm,string source)
        {
            bool IsManagerOverridden = false;
            if (ApplicationData.Instance.CurrentTerminal.LockScreen.GetValueOrDefault())
            {
                IsManagerOverridden = ApplicationData.Instance.LockScreenUser?.HasManagerOvrride() == true;
            }
            else
            {
                IsManagerOverridden = Convert.ToBoolean(ApplicationData.Instance.CanOrderDelete);
            }


            if (!IsManagerOverridden)
            {
                // A fresh dialog is made for each request, so one handler is attached per dialog.
                var pinview = new CustomerPinPopupView();
                pinview.EditSubmit.IsEnabled = true;

                pinview.EditSubmit.Click += (s, ewg) =>
                {
                    // Disabled while the request runs so the PIN cannot be sent twice. Each
                    // failure branch below turns it back on so the user can retry.
                    pinview.EditSubmit.IsEnabled = false;
                    #region Check Manager PIN

                    var DefaultClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                    // The password box text is sent as the PIN argument.
                    var courseId = pinview.PasswordBoxPassword.Password;
                    try
                    {
                        // UI work in this callback is posted through the application dispatcher.
                        POSDataAccess.GetUserPin(DefaultClubId, courseId, xx =>
                        {
                            string jsonresult = xx.Content;

                            var Model = JsonConvert.DeserializeObject<PinModel>(jsonresult);

                            // A status of 1 means the PIN was checked, and record.Valid gives the
                            // verdict. A null model or any other status falls through to the HTTP
                            // status checks.
                            if (Model != null && Model.Status == 1)
                            {
                                if (Model.record.Valid)
                                {

                                    // Deletes the item and closes the dialog, which ends
                                    // ShowDialog.
                                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        if (source == "Punchcard")
                                        {
                                            OnDeletePunchCard(prm);
                                        }
                                        else
                                        {
                                            OnDelete(prm);
                                        }
                                        pinview.Close();
                                    }));
                                    return;
                                }
                                else
                                {
                                    // On a rejected PIN, shows the server's message and keeps the
                                    // dialog open for another try.
                                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        pinview.EditSubmit.IsEnabled = true;
                                        System.Windows.Forms.MessageBox.Show(Model.Message, ConfigurationManager.AppSettings["AppDisplayName"], System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);

                                    }));
                                    return;
                                }
                            }
                            // An OK response that was not a status-1 PinModel is parsed again as
                            // AppSettingsResponse, only for its Message.
                            if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {

                                    System.Windows.MessageBox.Show(Newtonsoft.Json.JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content).Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Asterisk);

                                    pinview.EditSubmit.IsEnabled = true;
                                }));
                            }
                            else
                            {
                                // Any status other than OK gets a generic message.
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    System.Windows.MessageBox.Show("Something went wrong", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Asterisk);

                                    pinview.EditSubmit.IsEnabled = true;
                                }));
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        // Shows the exception message and re-enables submit so another PIN can be
                        // tried.
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        pinview.EditSubmit.IsEnabled = true;
                    }
                    #endregion
                };
                // Owned by the main window, so the dialog stays above it.
                pinview.Owner = System.Windows.Application.Current.MainWindow;
                // Blocks until the dialog closes, either after a valid PIN or when the user closes
                // it.
                pinview.ShowDialog();
            }
            else
            {
                // An override is already held, so the item is deleted without asking for a PIN.
                if (source == "Punchcard")
                {
                    OnDeletePunchCard(prm);
                }
                else
                {
                    OnDelete(prm);
                }
            }

        }
        /// <summary>
        /// Requires a Voucher; any other object or null fails at the Id access. A 401 logs the user
        /// out. An OK response with Status 1 counts as success. Other OK responses show the server
        /// message, and any other status shows a generic message.
        /// </summary>
        private void OnDelete(object voucher)
        {
            POSDataAccess.DeleteVoucher((voucher as Voucher).Id,
                                            xx =>
                                            {
                                                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                                                {
                                                    LogoutonUnAuthorizedAccess();
                                                }
                                                else if (xx.StatusCode == HttpStatusCode.OK)
                                                {
                                                    // RootObject carries the server's Status and Message
                                                    // for the delete request.
                                                    var Model = JsonConvert.DeserializeObject<RootObject>(xx.Content);
                                                    if (Model.Status == 1)
                                                    {
                                                        HandleSuccefulDeletion();
                                                    }
                                                    else
                                                    {
                                                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                        {
                                                            // The server's message, prefixed with "Error: ", is
                                                            // shown in a Telerik alert.
                                                            Telerik.Windows.Controls.RadWindow.Alert("Error: " + Model.Message);
                                                        }));
                                                    }
                                                }
                                                else
                                                {
                                                    System.Windows.MessageBox.Show("Something went wrong");
                                                }
                                            }
                                           );
        }

        /// <summary>
        /// Shows a fixed success message, and only an OK result runs the OnClearSearch hook.
        /// </summary>
        public void HandleSuccefulDeletion()
        {

            var r = System.Windows.Forms.MessageBox.Show("Voucher Deleted sucessfully !!", "Fairway Desk", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Question);

            if (r == System.Windows.Forms.DialogResult.OK)
            {

                OnClearSearch();
            }
        }
        /// <summary>
        /// Delete Punch Card
        /// </summary>
        /// <param name="punchCard"></param>
        public void OnDeletePunchCard(object punchCard)
        {
            // Follows the same status handling as OnDelete, but it requires a PunchCard, and on
            // success it shows the server's message instead of a fixed text.
            POSDataAccess.DeletePunchCard((punchCard as PunchCard).Id,
                                            xx =>
                                            {
                                                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                                                {
                                                    LogoutonUnAuthorizedAccess();
                                                }
                                                else if (xx.StatusCode == HttpStatusCode.OK)
                                                {
                                                    var Model = JsonConvert.DeserializeObject<RootObject>(xx.Content);
                                                    if (Model.Status == 1)
                                                    {
                                                        // The caption comes from the AppDisplayName app
                                                        // setting, and only an OK result runs OnClearSearch.
                                                        var r = System.Windows.Forms.MessageBox.Show(Model.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                                                        if (r == System.Windows.Forms.DialogResult.OK)
                                                        {

                                                            OnClearSearch();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                        {
                                                            Telerik.Windows.Controls.RadWindow.Alert("Error: " + Model.Message);
                                                        }));
                                                    }
                                                }
                                                else
                                                {
                                                    System.Windows.MessageBox.Show("Something went wrong");
                                                }
                                            }
                                           );
        }

        /// <summary>
        /// Runs after each successful deletion. It is empty here, so derived classes must override
        /// it for anything to happen.
        /// </summary>
        protected virtual void OnClearSearch()
        {
          
        }
    }
}

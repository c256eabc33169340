/*
 * Shows an invoice's email delivery status in a message box. The status object is turned into
 * dynamic JSON, and its Found flag picks one of two reports: a detailed information report, or a
 * shorter warning report with optional message and error lines. Any exception while building or
 * showing the report produces an error box instead of being thrown.
 */
using System;
using System.Windows;
using System.ComponentModel.Composition;
using POSApp.Models;
using MahApps.Metro.SimpleChildWindow;
using log4net;

namespace POSApp.ViewModels.CRM
{
    public partial class AddCustomerPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        private void ShowEmailStatusMessage(object emailStatusData)
        {
            try
            {
                // Serializing and then deserializing lets any object shape, such as an anonymous
                // type or a dictionary, be read by member name at runtime.
                dynamic statusData = Newtonsoft.Json.JsonConvert.DeserializeObject(
                    Newtonsoft.Json.JsonConvert.SerializeObject(emailStatusData));

                string statusMessage;
                // If SelectedInvoice is null, this throws, and the catch below shows the error box
                // instead.
                string messageTitle = $"Email Status for Invoice #{SelectedInvoice.Id}";

                if (statusData.Found == true)
                {
                    statusMessage = string.Format(
                        "Invoice ID: {0}\n" +
                        "Email Address: {1}\n" +
                        "Status: {2}\n" +
                        "Description: {3}\n" +
                        "Sent Date: {4}\n",
                        statusData.InvoiceId,
                        statusData.EmailAddress,
                        statusData.Status,
                        statusData.StatusDescription,
                        statusData.SentDate
                    );

                    // The null-conditional ToString turns a null EventReason into null, which
                    // IsNullOrEmpty treats as empty, so the Reason line appears only when a value
                    // is present.
                    if (!string.IsNullOrEmpty(statusData.EventReason?.ToString()))
                    {
                        statusMessage += string.Format(
                            "Reason: {0}\n",
                            statusData.EventReason);
                    }

                    MessageBox.Show(statusMessage, messageTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    // The fallback report leaves out the description and sent date and adds
                    // whichever of Message and Error are non-empty.
                    statusMessage = string.Format(
                        "Invoice ID: {0}\n" +
                        "Email Address: {1}\n" +
                        "Status: {2}\n",
                        statusData.InvoiceId,
                        statusData.EmailAddress,
						statusData.Status
                    );

                    if (!string.IsNullOrEmpty(statusData.Message?.ToString()))
                    {
                        statusMessage += string.Format(
                            "Message: {0}\n",
                            statusData.Message);
                    }

                    if (!string.IsNullOrEmpty(statusData.Error?.ToString()))
                    {
                        statusMessage += string.Format(
                            "Error: {0}\n",
                            statusData.Error);
                    }

                    MessageBox.Show(statusMessage, messageTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception ex)
            {
                // Only the exception text is shown, so a missing member or a bad binding on the
                // dynamic data ends here.
                MessageBox.Show(
                    "Error displaying email status: " + ex.Message, 
                    "Error", 
                    MessageBoxButton.OK, 
                    MessageBoxImage.Error);
            }
        }
    }
}

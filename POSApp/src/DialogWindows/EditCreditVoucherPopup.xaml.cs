/*
 * Sends the voucher's edited expiry date and notes to the server and copies them back onto the
 * Voucher only when the reply reports Status 1. Both controls start from the voucher's current
 * values. Result and Close follow the server's answer, not the button alone.
 */
using System;
using System.Net;
using System.Windows;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Edits a credit voucher's expiry date and notes. Result is OK once the server saved the change,
    /// None when the window was closed without saving.
    /// </summary>
    public partial class EditCreditVoucherPopup : Window
    {
        public EditCreditVoucherPopup(Voucher voucher)
        {
            InitializeComponent();
            VoucherData = voucher;
            DataContext = voucher;
            Result = MessageBoxResult.None;
            ExpirationDate.SelectedDate = voucher?.ValidityEndDate;
            NotesBox.Text = voucher?.Notes;
        }

        public Voucher VoucherData { get; set; }

        public MessageBoxResult Result { get; set; }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only the id, the chosen date and the notes are sent. The voucher object is left
            // unchanged unless the save succeeds.
            var body = new
            {
                Id = VoucherData.Id,
                ValidityEndDate = ExpirationDate.SelectedDate,
                Notes = NotesBox.Text,
            };
            // Save stays disabled while the request is pending and is re-enabled for every reply,
            // so one click sends one request.
            SaveBtn.IsEnabled = false;
            POSDataAccess.EditVoucher(body, xx =>
            {
                // The reply is handled on the WPF dispatcher because it touches controls and the
                // Voucher bound to the window.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    SaveBtn.IsEnabled = true;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<BaseResponseBody>(xx.Content);
                        // The server's message is shown for any 200 reply. When Status is not 1,
                        // the window stays open for another try.
                        AlertManager.ShowAlert(response?.Message);
                        if (response != null && response.Status == 1)
                        {
                            VoucherData.ValidityEndDate = ExpirationDate.SelectedDate;
                            VoucherData.Notes = NotesBox.Text;
                            Result = MessageBoxResult.OK;
                            Close();
                        }
                    }
                    else
                    {
                        // A non-200 reply shows a generic alert and keeps the edit open.
                        AlertManager.ShowAlert("Something went wrong");
                    }
                }));
            });
        }
    }
}

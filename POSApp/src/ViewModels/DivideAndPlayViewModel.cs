/*
 * Splits what is due on an order into equal shares, one per player or per the typed number of
 * ways, and pays one share at a time with the chosen tender. The constructor stores the order and
 * window and then calls LoadPlayers, which computes the rows and hands them straight to the
 * window's BanquetManager grid. Each tender command either calls PayShare at once or first opens a
 * dialog (voucher, card swipe, manual card) and passes PayShare a callback that adds that dialog's
 * details. PayShare checks the selected row, fills DividedPayment and then calls the register's
 * DivideMoney, so DividedPayment holds the share being paid at that call. DivideCommand reruns
 * LoadPlayers with the current Ways.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows;
using POSApp.ViewModels.Payment;
using POSApp.ViewModels.SplitPayment;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using POSApp.Data.DataModels.Sales;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Divides what is due on an order equally between its players; each player's share is paid
    /// on its own with the tender chosen in the window, through the register's DivideMoney.
    /// </summary>
    [Export(typeof(DivideAndPlayViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DivideAndPlayViewModel : PaymentBaseViewModelV1
    {
        /// <summary>
        /// One player's share in the window's grid.
        /// </summary>
        public class ReserVationDividePlayers : ViewModelBase
        {
            private decimal rate;
            private bool isPaid;
            public string Name { get; set; }
            /// <summary>
            /// The amount PayShare charges when this row is selected; it raises a change notice so
            /// the grid shows a new value.
            /// </summary>
            public decimal Rate { get { return rate; } set { rate = value; RaisePropertyChanged("Rate"); } }
            /// <summary>
            /// PayShare refuses rows marked paid. In this class the flag is set only when
            /// LoadPlayers builds the rows.
            /// </summary>
            public bool IsPaid { get { return isPaid; } set { isPaid = value; RaisePropertyChanged("IsPaid"); } }
        }

        /// <summary>
        /// The same window as PaymentWindow. Its grid selection, card radio buttons and print
        /// choices are read directly from here, so it must be set before LoadPlayers runs.
        /// </summary>
        private readonly DivideAndPayWindow divideAndPayWindow;
        /// <summary>
        /// Passed unchanged to both manual card windows.
        /// </summary>
        private readonly int? registerTabNumber;
        /// <summary>
        /// Stays null when no custom payment types are configured, because CustomPaymentTypeSetup
        /// only assigns it when at least one exists.
        /// </summary>
        private List<CustomPaymentTypesRadioButtonList> customPaymentTypeRadioButtonList;

        public ObservableCollection<ReserVationDividePlayers> Players { get; set; }
        /// <summary>
        /// Copied into every DividedPayment that PayShare builds.
        /// </summary>
        public bool IsselectedCardWithoutConvFee { get; set; }
        public List<CustomPaymentTypesRadioButtonList> CustomPaymentTypeRadioButtonList { get { return customPaymentTypeRadioButtonList; } set { customPaymentTypeRadioButtonList = value; RaisePropertyChanged("CustomPaymentTypeRadioButtonList"); } }
        /// <summary>
        /// Its Id goes into the share only for custom payments; when nothing is selected, the id is
        /// null.
        /// </summary>
        public CustomPaymentTypes SelectedCustomPaymentType { get; set; }

        /// <summary>
        /// The share being paid and how; DivideAndPayWindow.DivideAndPay sends it.
        /// </summary>
        public DividedPayment DividedPayment { get; private set; }

        /// <summary>
        /// Cash, check, membership, event charge and custom commands pay at once. Gift voucher,
        /// card swipe and manual card commands open a dialog first.
        /// </summary>
        public ICommand AddCashCommand { get; set; }
        public ICommand AddMembershipIdCommand { get; set; }
        public ICommand AddEventChargeCommand { get; set; }
        public ICommand AddCheckCommand { get; set; }
        public ICommand AddCardSwipeCommand { get; set; }
        public ICommand AddManualCardCommand { get; set; }
        public ICommand AddManualCardCommandCardConnect { get; set; }
        public ICommand AddGiftVoucherCommand { get; set; }
        public ICommand AddCustomCommand { get; set; }
        /// <summary>
        /// Rebuilds every row, so any rows or selection shown before are replaced.
        /// </summary>
        public ICommand DivideCommand { get; set; }

        /// <summary>
        /// The number of equal shares typed in the window; 0 divides by the order's players.
        /// </summary>
        public int Ways { get; set; }

        /// <summary>
        /// The window's Partial Payment choice: the shares paid are saved for later rather than
        /// finishing the order.
        /// </summary>
        public bool IsPartialPayment { get; set; }

        /// <summary>
        /// Order matters: divideAndPayWindow is assigned before LoadPlayers, because LoadPlayers
        /// writes the grid's ItemsSource through it.
        /// </summary>
        public DivideAndPlayViewModel(POSOrder order, decimal pendingAmount, DivideAndPayWindow window, int? aRegisterTabNumber, IEventAggregator eventAggregator)
        {
            POSOrder = order;
            PendingAmount = pendingAmount;
            PaymentWindow = window;
            divideAndPayWindow = window;
            registerTabNumber = aRegisterTabNumber;
            EventAggregator = eventAggregator;
            applicationData = ApplicationData.Instance;
            // A separate list built from the order's applied payments; it is empty when the order
            // has none.
            AlreadyAppliedPayments = order.PaymentMethods2?.ToList() ?? new List<PaymentMethods2>();

            LoadPlayers();
            CustomPaymentTypeSetup();

            AddCashCommand = new DelegateCommand(() => PayShare(CommonConstants.PaymentMethod.CashPayment));
            AddCheckCommand = new DelegateCommand(() => PayShare(CommonConstants.PaymentMethod.CheckPayment));
            AddMembershipIdCommand = new DelegateCommand(() => PayShare(CommonConstants.PaymentMethod.MembershipPayment));
            AddEventChargeCommand = new DelegateCommand(() => PayShare(CommonConstants.PaymentMethod.EventIdPayment));
            AddGiftVoucherCommand = new DelegateCommand(OnAddGiftVoucher);
            AddCardSwipeCommand = new DelegateCommand(OnAddCardSwipe);
            AddManualCardCommand = new DelegateCommand(() => OnAddManualCard(false));
            AddManualCardCommandCardConnect = new DelegateCommand(() => OnAddManualCard(true));
            AddCustomCommand = new DelegateCommand(() => PayShare(CommonConstants.PaymentMethod.CustomPayment));
            DivideCommand = new DelegateCommand(LoadPlayers);
        }

        /// <summary>
        /// One row per player of the order's tee bookings (one row when it has none). The total
        /// is split in equal shares, the last share taking the rounding; as many shares as the
        /// amount already paid covers show as paid.
        /// </summary>
        private void LoadPlayers()
        {
            // Ways wins when it is positive. Otherwise the group members of all tee bookings are
            // counted, with a minimum of 1. For example, bookings of 3 and 1 members give 4; no
            // tee bookings, or bookings with no member list, give 1.
            int count = Ways > 0 ? Ways : Math.Max(1, POSOrder.TeeBookings?.Sum(t => t.TeeBookingGroupMember?.Count ?? 0) ?? 0);
            // Falls back to the pending amount when the order has no grand total.
            decimal total = POSOrder.GrandTotal ?? PendingAmount;
            // Math.Round with no mode rounds halves to even. For example, 100 / 3 = 33.333… gives
            // a share of 33.33.
            decimal share = Math.Round(total / count, 2);
            // Counts how many whole shares the amount already paid covers. For example, total 100,
            // pending 40 and share 33.33 give 60 / 33.33 = 1.8, which floors to 1, so only Player
            // 1 shows as paid. A share of 0 skips the division.
            int paidCount = share > 0 ? (int)Math.Floor((total - PendingAmount) / share) : 0;

            // A new collection on each run. Players raises no change notice, so the rows reach the
            // grid through the ItemsSource assignment at the end.
            Players = new ObservableCollection<ReserVationDividePlayers>();
            for (int i = 1; i <= count; i++)
            {
                Players.Add(new ReserVationDividePlayers
                {
                    Name = "Player " + i,
                    Rate = i < count ? share : total - share * (count - 1),
                    IsPaid = i <= paidCount
                });
            }
            divideAndPayWindow.BanquetManager.ItemsSource = Players;
        }

        private void CustomPaymentTypeSetup()
        {
            var customTypes = ApplicationData.Instance.CustomPaymentTypes;
            if (customTypes != null && customTypes.Count > 0)
            {
                // Deleted custom payment types are left out. Every radio button starts unchecked.
                CustomPaymentTypeRadioButtonList = customTypes.Where(x => x.IsDeleted == false).Select(item => new CustomPaymentTypesRadioButtonList
                {
                    Id = item.Id,
                    Name = item.Name,
                    IsChecked = false
                }).ToList();
            }
        }

        private ReserVationDividePlayers SelectedPlayer
        {
            // Null when no grid row is selected.
            get { return divideAndPayWindow.BanquetManager.SelectedItem as ReserVationDividePlayers; }
        }

        private void OnAddGiftVoucher()
        {
            // On Ok, the number typed in the voucher window is put into the share's VoucherNumber
            // before DivideMoney runs.
            var voucherWindow = new CreditVoucherKeyboardModeSwipeWindow();
            voucherWindow.ShowDialog();
            if (voucherWindow.Result == CardSwipeDialogResult.Ok)
            {
                PayShare(CommonConstants.PaymentMethod.CreditVoucherPayment, d => d.VoucherNumber = voucherWindow.VoucherNumber);
            }
        }

        private void OnAddCardSwipe()
        {
            // The Clover Connect and CardConnect options take the card on their own terminal;
            // only the FirstPay option reads it with the swipe reader here.
            if (divideAndPayWindow.RadioButtonCloverConnectCredit.IsChecked == true || divideAndPayWindow.RadioButtonCloverConnectDebit.IsChecked == true)
            {
                PayShare(CommonConstants.PaymentMethod.CloverConnectPayment);
                return;
            }
            if (divideAndPayWindow.RadioButtonCardConnectCredit.IsChecked == true || divideAndPayWindow.RadioButtonCardConnectDebit.IsChecked == true)
            {
                PayShare(CommonConstants.PaymentMethod.CardConnectPayment);
                return;
            }
            // The swipe dialog is owned by the payment window. On Ok, the reader's KSN and mag
            // data are copied into the share.
            var cardSwipeWindow = new CardSwipeWindow(PaymentDialogResult.FirstPayKSNMagtek);
            cardSwipeWindow.Owner = divideAndPayWindow;
            cardSwipeWindow.ShowDialog();
            if (cardSwipeWindow.Result == CardSwipeDialogResult.Ok)
            {
                PayShare(CommonConstants.PaymentMethod.FirstPayPayment, d =>
                {
                    d.KSN = cardSwipeWindow.CardData.KSN;
                    d.MagDataForKSN = cardSwipeWindow.CardData.MagDataForKSN;
                });
            }
        }

        /// <summary>
        /// The card is entered in the gateway's window; the share is sent only when that window
        /// ends with Ok and its card details.
        /// </summary>
        private void OnAddManualCard(bool cardConnect)
        {
            CardSwipeDialogResult result;
            Models.CCInformation card;
            if (cardConnect)
            {
                var cardWindow = new ManualCardWindowCardConnectIFrame(POSOrder.Customer, registerTabNumber, POSOrder);
                cardWindow.ShowDialog();
                result = cardWindow.Result;
                card = cardWindow.CCInformation;
            }
            else
            {
                var cardWindow = new ManualCardWindowCardConnect(POSOrder.Customer, registerTabNumber, POSOrder);
                cardWindow.ShowDialog();
                result = cardWindow.Result;
                card = cardWindow.CCInformation;
            }
            if (result == CardSwipeDialogResult.Ok && card != null)
            {
                PayShare(cardConnect ? CommonConstants.PaymentMethod.CardConnectPayment : CommonConstants.PaymentMethod.FirstPayPayment, d => d.CCInformation = card);
            }
        }

        /// <summary>
        /// Pays the selected unpaid player's share with the given tender through the register.
        /// </summary>
        private void PayShare(string paymentType, Action<DividedPayment> fillTender = null)
        {
            // A missing selection and a paid row get the same message and leave DividedPayment as
            // it was.
            var player = SelectedPlayer;
            if (player == null || player.IsPaid)
            {
                MessageBox.Show("Please select a player whose share is not paid yet.");
                return;
            }

            // A fresh object on every call. The membership id prefers MembershipId and falls back
            // to MemberShipID; the custom type id is set only for CustomPayment.
            DividedPayment = new DividedPayment
            {
                OrderId = POSOrder.ID,
                NumberOfPlayers = Players.Count,
                Amount = player.Rate,
                PaymentType = paymentType,
                MemberShipID = POSOrder.MembershipId ?? POSOrder.MemberShipID,
                EventId = POSOrder.TrackWithEventId,
                CustomPaymentTypeId = paymentType == CommonConstants.PaymentMethod.CustomPayment ? SelectedCustomPaymentType?.Id : null,
                IsSelectedCardWithoutConvenienceFees = IsselectedCardWithoutConvFee
            };
            // Runs after the common fields are set, so the dialog's voucher, swipe or card details
            // end up in the same object that DivideMoney follows.
            fillTender?.Invoke(DividedPayment);

            // The share is not an argument here; it is left in DividedPayment. Only the window's
            // three print choices and the partial payment flag are passed.
            applicationData.OrderViewModel.DivideMoney(divideAndPayWindow.ShouldPrintReciept, divideAndPayWindow.ShouldPrintMerchantReceipt, divideAndPayWindow.ShouldPrintCustomerReceipt, IsPartialPayment);
        }
    }
}

/*
 * Holds the multi-refund popup view model's bindable screen state, the setup of the refund-payment
 * list, the gift card lookup and claim, and the command objects the view binds to. Most properties
 * store a backing field and then call RaisePropertyChanged with their own name.
 * ReloadRefundPayCollection rebuilds RefundPaysCollection from a payment list and derives
 * IsRefundByMultiplePayments from it. The gift card search fills GiftCardBalance from a request
 * callback, and a claim builds line items and hands them to OnCreditVoucher. Each command is
 * created on the first read of its property and reused after that.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;
using RestSharp.Serialization.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using DataModels = POSApp.Data.DataModels;
using Newtonsoft.Json;

namespace POSApp.ViewModels
{
    public partial class MultiRefundOrderPopupViewModel : ViewModelBase
    {
        #region Local variables

        /// <summary>
        /// This public field starts as null, so readers must check for null before using it.
        /// </summary>
        public List<AlreadyRefundItemsForMultiPay> alreadyRefundOrderDetails = null;

        /// <summary>
        /// Starts as an empty list rather than null, so callers can add to it directly; it raises
        /// no change notification.
        /// </summary>
        public List<MultiOrderedItemDetails> NotAvailableMenuItemsForRefund { get; set; } = new List<MultiOrderedItemDetails>();

        /// <summary>
        /// Plain auto-property: unlike the bindable properties below, setting it raises no
        /// notification.
        /// </summary>
        public bool HasNotAvailableMenuItemsForRefund { get; set; } = false;

        #endregion Local variables

        #region Properties

        #region OrderTotal

        /// <summary>
        /// Nullable, so an order with no total yet can be told apart from one whose total is zero.
        /// </summary>
        private decimal? _OrderTotal;

        /// <summary>
        /// OrderTotal
        /// </summary>
        public decimal? OrderTotal
        {
            get
            {
                return _OrderTotal;
            }
            set
            {
                _OrderTotal = value;
                RaisePropertyChanged("OrderTotal");
            }
        }

        #endregion

        #region RefundPaysCollection

        /// <summary>
        /// This collection is rebuilt wholesale by ReloadRefundPayCollection rather than edited in
        /// place.
        /// </summary>
        private ObservableCollection<RefundHistoryPayment2> _RefundPaysCollection;

        /// <summary>
        /// RefundPaysCollection
        /// </summary>
        public ObservableCollection<RefundHistoryPayment2> RefundPaysCollection
        {
            get
            {
                return _RefundPaysCollection;
            }
            set
            {
                _RefundPaysCollection = value;
                RaisePropertyChanged("RefundPaysCollection");
            }
        }

        #endregion

        #region IsRefundByMultiplePayments

        /// <summary>
        /// Defaults to true. ReloadRefundPayCollection sets it to false when it falls back to a
        /// single cash entry, and to true when it finds more than one payment that is neither
        /// credit card nor bank check.
        /// </summary>
        private bool _IsRefundByMultiplePayments = true;

        /// <summary>
        /// IsRefundByMultiplePayments
        /// </summary>
        public bool IsRefundByMultiplePayments
        {
            get
            {
                return _IsRefundByMultiplePayments;
            }
            set
            {
                _IsRefundByMultiplePayments = value;
                RaisePropertyChanged("IsRefundByMultiplePayments");
            }
        }

        #endregion

        #region IsTypeSelected

        private bool _IsTypeSelected;

        /// <summary>
        /// IsTypeSelected
        /// </summary>
        public bool IsTypeSelected
        {
            get
            {
                return _IsTypeSelected;
            }
            set
            {
                _IsTypeSelected = value;
                RaisePropertyChanged("IsTypeSelected");
            }
        }

        #endregion

        #region OrderedItemDetailList

        /// <summary>
        /// Item rows of the order shown for refund selection; replacing the collection notifies,
        /// and changes within a row notify through that MultiOrderedItemDetails.
        /// </summary>
        private ObservableCollection<MultiOrderedItemDetails> _OrderedItemDetailList;

        /// <summary>
        /// OrderedItemDetailList
        /// </summary>
        public ObservableCollection<MultiOrderedItemDetails> OrderedItemDetailList
        {
            get
            {
                return _OrderedItemDetailList;
            }
            set
            {
                _OrderedItemDetailList = value;
                RaisePropertyChanged("OrderedItemDetailList");
            }
        }

        #endregion

        #region reloadOrderedItemDetailList

        private ObservableCollection<MultiOrderedItemDetails> _reloadOrderedItemDetailListActual;
        /// <summary>
        /// Public field behind ReloadOrderedItemDetailList; writing to it directly skips the change
        /// notification that the property raises.
        /// </summary>
        public ObservableCollection<MultiOrderedItemDetails> _reloadOrderedItemDetailList;

        /// <summary>
        /// reloadOrderedItemDetailList
        /// </summary>
        public ObservableCollection<MultiOrderedItemDetails> ReloadOrderedItemDetailList
        {
            get
            {
                return _reloadOrderedItemDetailList;
            }
            set
            {
                _reloadOrderedItemDetailList = value;
                RaisePropertyChanged("ReloadOrderedItemDetailList");
            }
        }
        #endregion

        #region SelectedRefundPayment

        /// <summary>
        /// Held as a string, so matching it against payment names is a string comparison.
        /// </summary>
        private string _SelectedRefundPayment;

        /// <summary>
        /// SelectedRefundPayment
        /// </summary>
        public string SelectedRefundPayment
        {
            get
            {
                return _SelectedRefundPayment;
            }
            set
            {
                _SelectedRefundPayment = value;
                RaisePropertyChanged("SelectedRefundPayment");
            }
        }

        #endregion

        #region IsPoPVisibleForPaymentType

        private bool _IsPoPVisibleForPaymentType;

        /// <summary>
        /// IsPoPVisibleForPaymentType
        /// </summary>
        public bool IsPoPVisibleForPaymentType
        {
            get
            {
                return _IsPoPVisibleForPaymentType;
            }
            set
            {
                _IsPoPVisibleForPaymentType = value;
                RaisePropertyChanged("IsPoPVisibleForPaymentType");
            }
        }

        #endregion

        #region UnClaimedBalenceOfGiftCard

        /// <summary>
        /// Balance values here are strings; GiftCardBalance receives the voucher balance's ToString
        /// text, or null when no voucher is found.
        /// </summary>
        private string _UnClaimedBalenceOfGiftCard;

        /// <summary>
        /// UnClaimedBalenceOfGiftCard
        /// </summary>
        public string UnClaimedBalenceOfGiftCard
        {
            get
            {
                return _UnClaimedBalenceOfGiftCard;
            }
            set
            {
                _UnClaimedBalenceOfGiftCard = value;
                RaisePropertyChanged("UnClaimedBalenceOfGiftCard");
            }
        }

        #endregion

        #region GiftCardBalance

        private string _GiftCardBalance;

        /// <summary>
        /// GiftCardBalance
        /// </summary>
        public string GiftCardBalance
        {
            get
            {
                return _GiftCardBalance;
            }
            set
            {
                _GiftCardBalance = value;
                RaisePropertyChanged("GiftCardBalance");
            }
        }

        #endregion
        #region IsCreditCardVoidOrSttlVisible

        private bool _IsCreditCardVoidOrSttlVisible;

        /// <summary>
        /// IsCreditCardVoidOrSttlVisible
        /// </summary>
        public bool IsCreditCardVoidOrSttlVisible
        {
            get
            {
                return _IsCreditCardVoidOrSttlVisible;
            }
            set
            {
                _IsCreditCardVoidOrSttlVisible = value;
                RaisePropertyChanged("IsCreditCardVoidOrSttlVisible");
            }
        }

        #endregion
        #region TotalRefundedAmount

        /// <summary>
        /// Non-nullable, so it reads 0 until it is set.
        /// </summary>
        private decimal _TotalRefundedAmount;

        /// <summary>
        /// TotalRefundedAmount
        /// </summary>
        public decimal TotalRefundedAmount
        {
            get
            {
                return _TotalRefundedAmount;
            }
            set
            {
                _TotalRefundedAmount = value;
                RaisePropertyChanged("TotalRefundedAmount");
            }
        }

        #endregion
        #region IsSelectAllUsed

        private bool _IsSelectAllUsed;

        /// <summary>
        /// IsSelectAllUsed
        /// </summary>
        public bool IsSelectAllUsed
        {
            get
            {
                return _IsSelectAllUsed;
            }
            set
            {
                _IsSelectAllUsed = value;
                RaisePropertyChanged("IsSelectAllUsed");
            }
        }

        #endregion
        private bool _IsOrderRefundable;
        /// <summary>
        /// True while the order's approved refunds fall short of its total.
        /// </summary>
        public bool IsOrderRefundable
        {
            get { return _IsOrderRefundable; }
            set { _IsOrderRefundable = value; RaisePropertyChanged("IsOrderRefundable"); }
        }

        #endregion

        #region Common Functions
        /// <summary>
        /// Rebuilds RefundPaysCollection from the given payments and decides
        /// IsRefundByMultiplePayments. A null or empty list yields exactly one enabled Cash entry
        /// and turns the flag off. Otherwise the flag turns on only when more than one entry is
        /// neither CreditCard nor BankCheck; with one or none, the flag keeps whatever value it
        /// already had. Example: Cash, Cash, CreditCard counts 2, so the flag becomes true; Cash
        /// plus CreditCard counts 1, so the flag is left unchanged.
        /// </summary>
        private void ReloadRefundPayCollection(List<RefundHistoryPayment2> refundPays)
        {
            // Copies the payments into a new ObservableCollection and assigns the property, so the
            // view gets one replacement notification rather than one per item.
            RefundPaysCollection = new ObservableCollection<RefundHistoryPayment2>(refundPays ?? new List<RefundHistoryPayment2>());

            // The collection is empty here only when refundPays was null or had no entries.
            if (!RefundPaysCollection.Any())
            {
                IsRefundByMultiplePayments = false;
                if (refundPays != null && refundPays.Any())
                {
                    RefundPaysCollection.Add(refundPays.FirstOrDefault());
                }
                else
                {
                    // Fallback entry whose payment type is the Cash enum name as text, marked
                    // enabled.
                    RefundPaysCollection.Add(new RefundHistoryPayment2(RefundHistoryPaymentType.Cash.ToString())
                    {
                        IsEnabled = true
                    });
                }
            }
            else
            {
                // PaymentType_ is compared with enum names as strings, so a value that differs in
                // case or spelling counts as a different type.
                if (RefundPaysCollection.Where(rpc => rpc.PaymentType_ != RefundHistoryPaymentType.CreditCard.ToString()
                    && rpc.PaymentType_ != RefundHistoryPaymentType.BankCheck.ToString()).Count() > 1)
                {
                    IsRefundByMultiplePayments = true;
                }
            }
        }
        #endregion
        #region GiftCard

        /// <summary>
        /// Looks the typed gift card number up like the voucher screens do and shows its balance.
        /// </summary>
        private void OnSearchGoftCard()
        {
            // Busy is turned on here and is turned off on the dispatcher once a reply other than
            // Unauthorized arrives.
            IsBusy = true;
            // Searches by the typed CreditVoucherNumber within the selected course's club, asking
            // for the first page of up to 10 records; only the first record returned is used.
            POSDataAccess.GetCreditVoucherListData(new
            {
                VCNo = CreditVoucherNumber,
                ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                PageNo = 1,
                PageSize = 10
            }, xx =>
            {
                // An Unauthorized reply logs the user out and returns at once, before any UI
                // update.
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                // Any status other than OK yields no result, so a server error shows the same
                // not-found message as an empty search.
                var result = xx.StatusCode == System.Net.HttpStatusCode.OK ? JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content) : null;
                var voucher = result?.Record?.FirstOrDefault();
                // The UI-bound properties are set through the application dispatcher rather than
                // directly inside the callback.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsBusy = false;
                    // This is set even when nothing is found, so a previous balance is cleared to
                    // null.
                    GiftCardBalance = voucher?.VoucherBalance?.ToString();
                    if (voucher == null)
                    {
                        // The message goes through HandleResponseMessage after the balance has
                        // been cleared.
                        HandleResponseMessage("Voucher Not found");
                    }
                }));
            });
        }

        /// <summary>
        /// Refunds the selected items onto the searched gift card.
        /// </summary>
        private void OnClaimGiftCard()
        {
            // LoadLineItems decides what gets refunded; a null or empty result is reported as
            // already refunded, and no voucher call is made.
            var lineItems = LoadLineItems();
            if (lineItems != null && lineItems.Count > 0)
            {
                OnCreditVoucher(lineItems);
            }
            else
            {
                MessageBox.Show("Selected items are already refunded");
            }
        }

        #endregion
        #region DelegateCommands
        /// <summary>
        /// Each command below is built on the first read of its property and cached in its field,
        /// so the view always gets the same instance; the DelegateCommand&lt;object&gt; variants
        /// pass the bound command parameter on to their handler unchanged.
        /// </summary>
        private DelegateCommand<object> refundPaymentTypeSelected;
        public ICommand RefundPaymentTypeSelected
        {
            get
            {
                if (refundPaymentTypeSelected == null)
                {
                    refundPaymentTypeSelected =
                        new DelegateCommand<object>((p) => OnRefundPaymentTypeSelected(p));
                }
                return refundPaymentTypeSelected;
            }
        }
        private DelegateCommand<object> itemChecked_;
        public ICommand ItemChecked_
        {
            get
            {
                if (itemChecked_ == null)
                {
                    itemChecked_ =
                        new DelegateCommand<object>((p) => OnItemChecked_(p));
                }
                return itemChecked_;
            }
        }
        private DelegateCommand<object> itemUnChecked_;
        public ICommand ItemUnChecked_
        {
            get
            {
                if (itemUnChecked_ == null)
                {
                    itemUnChecked_ =
                        new DelegateCommand<object>((p) => OnItemUnChecked_(p));
                }
                return itemUnChecked_;
            }
        }
        /// <summary>
        /// RelayCommand handlers take no parameter; the gift card search reads CreditVoucherNumber
        /// from the view model instead.
        /// </summary>
        private RelayCommand searchGiftCard_;
        public ICommand SearchGiftCard_
        {
            get
            {
                if (searchGiftCard_ == null)
                {
                    searchGiftCard_ = new RelayCommand(() => OnSearchGoftCard());
                }
                return searchGiftCard_;
            }
        }
        /// <summary>
        /// The claim runs on its own, and nothing in it requires a search to have been run first.
        /// </summary>
        private RelayCommand claimGiftCard_;
        public ICommand ClaimGiftCard_
        {
            get
            {
                if (claimGiftCard_ == null)
                {
                    claimGiftCard_ = new RelayCommand(() => OnClaimGiftCard());
                }
                return claimGiftCard_;
            }
        }
        private DelegateCommand<object> qtyDecreaseCommand_;
        public ICommand QtyDecreaseCommand_
        {
            get
            {
                if (qtyDecreaseCommand_ == null)
                {
                    qtyDecreaseCommand_ =
                        new DelegateCommand<object>((p) => OnQtyDecreaseCommand(p));
                }
                return qtyDecreaseCommand_;
            }
        }
        private DelegateCommand<object> qtyIncreaseCommand_;
        public ICommand QtyIncreaseCommand_
        {
            get
            {
                if (qtyIncreaseCommand_ == null)
                {
                    qtyIncreaseCommand_ =
                        new DelegateCommand<object>((p) => OnQtyIncreaseCommand(p));
                }
                return qtyIncreaseCommand_;
            }
        }


        #endregion
    }
}

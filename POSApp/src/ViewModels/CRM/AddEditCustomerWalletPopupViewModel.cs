/*
 * Holds the editable state of one saved customer wallet card for a popup. When its command runs,
 * it publishes the chosen debit-or-credit setting and default flag as a SavedWalletRefresh event.
 * Every constructor first calls InitCommand to fill the option list and create the command. The
 * three-argument constructor then copies the id, default flag, card type, customer and club from
 * the given record. The command reads SelectedWalletId, SelectedDebitOrCreditOption and IsDefault
 * when it runs, so any edits made in the popup after construction are what gets published.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using POSApp.DialogWindows.Customers;
using POSApp.Events;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using POSApp.Data;
using POSApp.Data.DataModels.Spreedly;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.CRM
{
    [Export(typeof(AddEditCustomerWalletPopupViewModel))]
    public class AddEditCustomerWalletPopupViewModel : ViewModelBase
    {
        String _ModalTitle; 
        /// <summary>
        /// Starts as "Credit", which matches the second item PopulateCombox adds, so a record with
        /// no CreditOrDebit value shows Credit selected.
        /// </summary>
        string selectedDebitOrCreditOption = "Credit";
        ObservableCollection<string> debitOrCredit;
        string cardType;
        int selectedWalletId;
        bool isDefault;
        ObservableCollection<CustomerWalletDetails> customerWallets;
        public ICommand SetCreditOrDebitOnSavedCardCommand { get; set; }

        /// <summary>
        /// Filled by MEF when the parameterless constructor is used, or set directly by the other
        /// two constructors. The command publishes through it.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        [ImportingConstructor]
        public AddEditCustomerWalletPopupViewModel()
        {
            InitCommand();
        }

        public AddEditCustomerWalletPopupViewModel(AddEditCustomerWalletPopup addCustomerWalletPopUp, IEventAggregator eventAggregator)
        {
            InitCommand();
            EventAggregator = eventAggregator;
        }
        /// <summary>
        /// Only this constructor copies the wallet record; the other two build the command and the
        /// option list, and the two-argument one also keeps the event aggregator.
        /// </summary>
        public AddEditCustomerWalletPopupViewModel(AddEditCustomerWalletPopup addCustomerWalletPopUp, CustomerWalletDetails obj, IEventAggregator eventAggregator)
        {
            InitCommand();
            // A null CreditOrDebit keeps the "Credit" default. Any other value is taken as is,
            // even one that is neither Debit nor Credit.
            if (obj.CreditOrDebit != null)
            {
                this.SelectedDebitOrCreditOption = obj.CreditOrDebit;
            }
            EventAggregator = eventAggregator;
            SelectedWalletId = obj.Id;
            IsDefault = obj.IsDefault;
            CardType = obj.CardType;
            CustomerId = obj.CustomerId;
            // Convert.ToInt32 turns a null ClubId into 0.
            ClubId = Convert.ToInt32(obj.ClubId);
        }

        private void InitCommand()
        {
            PopulateCombox();
            SetCreditOrDebitOnSavedCardCommand = new DelegateCommand(OnSavedCardSetCreditOrDebit);
        }
        public string ModalTitle
        {
            get { return _ModalTitle; }
            set
            {
                this._ModalTitle = value;
                RaisePropertyChanged("ModalTitle");
            }
        }
        public ObservableCollection<string> DebitOrCredit
        {
            get
            {
                return debitOrCredit;
            }
            set
            {
                debitOrCredit = value;
                    RaisePropertyChanged("DebitOrCredit");
            }
        }
        public string SelectedDebitOrCreditOption
        {
            get
            {
                return selectedDebitOrCreditOption;
            }
            set
            {
                selectedDebitOrCreditOption = value;
                RaisePropertyChanged("SelectedDebitOrCreditOption");
            }
        }

        public string CardType
        {
            get
            {
                return cardType;
            }
            set
            {
                cardType = value;
                RaisePropertyChanged("CardType");
            }
        }

        public int SelectedWalletId
        {
            get
            {
                return selectedWalletId;
            }
            set
            {
                selectedWalletId = value;
                RaisePropertyChanged("SelectedWalletId");
            }
        }

        /// <summary>
        /// CustomerId and ClubId are plain properties: they are set only from the wallet record and
        /// raise no change notification.
        /// </summary>
        public string CustomerId { get; set; }


        public int ClubId { get; set; }

        public bool IsDefault
        {
            get
            {
                return isDefault;
            }
            set
            {
                isDefault = value;
                RaisePropertyChanged("IsDefault");
            }
        }

        public ObservableCollection<CustomerWalletDetails> CustomerWallets
        {
            get
            {
                return customerWallets;
            }
            set
            {
                customerWallets = value;
                RaisePropertyChanged("CustomerWallets");
            }
        }

        public void OnSavedCardSetCreditOrDebit()
        {
            try
            {
                // Only a CardType of exactly "Bank" is skipped, because the comparison is
                // case-sensitive. A null CardType passes this test and publishes.
                if (CardType != "Bank")
                {
                    // The published record carries only Id, CreditOrDebit and IsDefault. CardType,
                    // CustomerId and ClubId are left at their defaults.
                    CustomerWalletDetails obj = new CustomerWalletDetails();
                    obj.Id = SelectedWalletId;
                    obj.CreditOrDebit = SelectedDebitOrCreditOption;
                    obj.IsDefault = IsDefault;
                    // pubsub for publish to wallet refresh
                    this.EventAggregator.GetEvent<SavedWalletRefresh>().Publish(obj);
                }

            }
            catch (Exception ex)
            {
                // Any exception is passed to HandleResponseMessage with its message instead of
                // escaping the command.
                this.HandleResponseMessage(ex.Message, null);
            }
        }
        void PopulateCombox()
        {
            // Goes through the property setter so bindings see the new list. The combo shows the
            // items in the order Debit, Credit.
            DebitOrCredit = new ObservableCollection<string>();
            DebitOrCredit.Add("Debit");
            DebitOrCredit.Add("Credit");
        }
    }
}

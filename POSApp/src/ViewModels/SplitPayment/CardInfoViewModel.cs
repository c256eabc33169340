/*
 * Holds the card details and amount entered for one card payment, raising a change notification
 * through the Telerik ViewModelBase whenever a notifying property is assigned so bound controls
 * refresh. CloverConnectViewModel replaces the whole instance with a new, empty one after each
 * successful payment.
 */
using System;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels.SplitPayment
{
    public class CardInfoViewModel: ViewModelBase
    {
        private Decimal? amount;
        private String firstName;
        private String lastName;
        private String fullName;
        private String cardNumber;
        private String expiredMonth;
        private RadComboBoxItem expiredMonthComboBox;
        RadComboBoxItem expiredYearComboBox;
        private String expiredYear;
        private Int32? cvvNo;
        private bool isEnterCardDetails;
        String cardType;
        private RadComboBoxItem selectedCardType;
        /// <summary>
        /// Plain auto-property: assigning it raises no change notification.
        /// </summary>
        public String TransactionId { get; set; }

        public String FirstName
        {
            get => firstName; set
            {
                firstName = value; RaisePropertyChanged("FirstName");
            }
        }
        public String LastName
        {
            get => lastName; set
            {
                lastName = value; RaisePropertyChanged("LastName");
            }
        }
        public String FullName
        {
            get => fullName; set
            {
                fullName = value; RaisePropertyChanged("FullName");
            }
        }

        public String CardNumber
        {
            get => cardNumber; set
            {
                cardNumber = value; RaisePropertyChanged("CardNumber");
            }
        }

        public String ExpiredMonth
        {
            get => expiredMonth; set
            {
                expiredMonth = value; RaisePropertyChanged("ExpiredMonth");
            }
        }
        public String ExpiredYear
        {
            get => expiredYear; set
            {
                expiredYear = value; RaisePropertyChanged("ExpiredYear");
            }
        }

        /// <summary>
        /// A null value means no CVV has been entered; stored as Int32, leading zeros are not kept,
        /// so "012" becomes 12.
        /// </summary>
        public Int32? CvvNo
        {
            get => cvvNo; set
            {
                cvvNo = value; RaisePropertyChanged("CvvNo");
            }
        }

        /// <summary>
        /// Nullable so an empty entry can be told apart from zero; CloverConnectViewModel checks
        /// for null before using Value.
        /// </summary>
        public Decimal? Amount { get => amount; set { amount = value; RaisePropertyChanged("Amount"); } }

        public bool IsEnterCardDetails { get => isEnterCardDetails; set
            {
                isEnterCardDetails = value; RaisePropertyChanged("IsEnterCardDetails");
            }
        }

        public string CardType { get => cardType; set { cardType = value; RaisePropertyChanged("CardType"); } }
        /// <summary>
        /// These two combo-box items only assign the field and raise no notification, so bindings
        /// do not see changes made in code.
        /// </summary>
        public RadComboBoxItem ExpiredMonthComboBox { get => expiredMonthComboBox; set => expiredMonthComboBox = value; }
        public RadComboBoxItem ExpiredYearComboBox { get => expiredYearComboBox; set => expiredYearComboBox = value; }
        /// <summary>
        /// Kept separately from the CardType string; nothing here keeps the two in step.
        /// </summary>
        public RadComboBoxItem SelectedCardType 
        { 
            get => selectedCardType; 
            set 
            {
                selectedCardType = value; RaisePropertyChanged("SelectedCardType"); 
            }
        }
    }
}

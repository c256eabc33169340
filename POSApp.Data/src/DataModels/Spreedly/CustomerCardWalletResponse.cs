/*
 * Shapes for a single saved wallet entry and the text a card or bank row shows.
 * CustomerCardWalletResponse wraps one CustomerWalletResponse, which holds a wallet entry and an
 * export copy of the same type. CustomerWalletDetails stores card, bank and address fields as
 * loaded. Its computed, unmapped properties turn AccountType, CardType and the name fields into
 * labels, masks and icon paths. Most of them rest on IsChecking and IsSavings: any entry that is
 * neither counts as a credit card.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Windows;

namespace POSApp.Data.DataModels.Spreedly
{
    public class CustomerCardWalletResponse : BaseResponseBody
    {
        public CustomerWalletResponse Record { get; set; }
    }

    public class CustomerWalletResponse
    {
        public CustomerWalletDetails CustomerWallet { get; set; }
        public CustomerWalletDetails CustomerWalletExport { get; set; }
    }

    public class CustomerWalletDetails
    {
        private string creditOrDebit;
        private string lblCreditOrDebit;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null-conditional call makes this a no-op when nothing has subscribed.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public int Id { get; set; }
        public string CCName { get; set; }
        public string CCNumber { get; set; }
        public string ExpMonth { get; set; }
        public string ExpYear { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CustomerId { get; set; }
        public string MembershipID { get; set; }
        public string CardStore { get; set; }
        public string CardSafeToken { get; set; }
        public string CVVNumber { get; set; }
        public string Status { get; set; }
        public string CardType { get; set; }
        public string RoutingNumber { get; set; }
        public string AccountNumber { get; set; }
        public string AccountType { get; set; }
        public string AccountHolderType { get; set; }
        public string SpreedlyToken { get; set; }
        public string OrderId { get; set; }
        public long? ClubId { get; set; }
        /// <summary>
        /// Setting CreditOrDebit raises a change for CreditOrDebit only.
        /// </summary>
        public string CreditOrDebit { get => creditOrDebit;
            set
            {
                creditOrDebit = value;
                RaisePropertyChanged("CreditOrDebit");
            }
        }
        /// <summary>
        /// Derived from the credit/debit backing field, with a case-sensitive match. "Credit" gives
        /// "Credit Card  " and "Debit" gives "Debit Card  ", both with two trailing spaces. Null
        /// gives "". Any other non-null value leaves the backing field as it was, so the getter
        /// returns whatever the setter or an earlier read last stored there.
        /// </summary>
        public string LblCreditOrDebit { get {
                if (creditOrDebit != null)
                {
                    if (creditOrDebit == "Credit")
                    {
                        lblCreditOrDebit = "Credit Card  ";
                    }
                    else if (creditOrDebit == "Debit")
                    {
                        lblCreditOrDebit = "Debit Card  ";
                    }

                }
                else
                {
                    lblCreditOrDebit = ""; 
                }
                 return lblCreditOrDebit;
            }
            set
            {
                lblCreditOrDebit = value;
                RaisePropertyChanged("LblCreditOrDebit");
            }
        }


        [NotMapped]
        public bool IsChecking
        {
            // The value is trimmed and lowercased, so " Checking " matches. A null AccountType
            // compares null with "checking" and yields false.
            get { return AccountType?.Trim().ToLower() == "checking"; }
        }

        [NotMapped]
        public bool IsSavings
        {
            get { return AccountType?.Trim().ToLower() == "savings"; }
        }

        [NotMapped]
        public bool IsBusiness
        {
            get { return AccountHolderType?.Trim().ToLower() == "business"; }
        }

        [NotMapped]
        public bool IsCreditCard
        {
            // True for any entry that is neither checking nor savings. That includes a null or
            // unrecognized AccountType, so such rows get card masking and expiry text.
            get { return !this.IsChecking && !this.IsSavings; }
        }

        public bool IsDefault { get; set; }
        public DateTime CreatedOn { get; set; }
        [NotMapped]
        public string CreatedDate
        {
            // CreatedOn is converted with TimeZone.CurrentTimeZone.ToLocalTime. A value already of
            // Local kind is returned unchanged; other kinds are treated as UTC. The result is
            // formatted as a two-digit day, the abbreviated month name in the current culture, a
            // comma and a four-digit year.
            get { return TimeZone.CurrentTimeZone.ToLocalTime(this.CreatedOn).ToString("dd MMM, yyyy"); }
        }

        [NotMapped]
        public string PaymentType
        {
            // Bank rows report their account type. Every other row returns CardType exactly as
            // stored, which can be null.
            get
            {
                if (IsChecking)
                    return "Checking";
                if (IsSavings)
                    return "Savings";

                return CardType;
            }
        }

        [NotMapped]
        public string PaymentIcon
        {
            get
            {
                string PaymentIconUri = "/Images/Payments/";
                // CardType is lowercased before matching, and a null CardType falls to the default
                // icon. Several aliases share one icon: "mc", "master" and "mastercard" all map to
                // mastercard.png. Carnet is the only .jpg. The result is an application-relative
                // path, for example "/Images/Payments/visa.png".
                switch (CardType?.ToLower())
                {
                    case "visa":
                        PaymentIconUri += "visa.png";
                        break;
                    case "mc":
                    case "master":
                    case "mastercard":
                        PaymentIconUri += "mastercard.png";
                        break;
                    case "maestro":
                        PaymentIconUri += "maestro.png";
                        break;
                    case "discover":
                        PaymentIconUri += "discover.png";
                        break;
                    case "amex":
                    case "american_express":
                        PaymentIconUri += "american_express.png";
                        break;
                    case "dankort":
                        PaymentIconUri += "dankort.png";
                        break;
                    case "jcb":
                        PaymentIconUri += "jcb.png";
                        break;
                    case "diners_club":
                        PaymentIconUri += "diners_club.png";
                        break;
                    case "carnet":
                        PaymentIconUri += "carnet.jpg";
                        break;
                    case "bank":
                        PaymentIconUri += "bank_transfer.png";
                        break;
                    default:
                        PaymentIconUri += "default_payment_icon.png";
                        break;

                }
                return PaymentIconUri;
            }
        }

        /// <summary>
        /// Bank rows show "Checking" or "Savings". Card rows show the expiry from the stored
        /// strings without padding: ExpMonth "7" and ExpYear "30" give "Expires 7/30".
        /// </summary>
        public string AdditionalInfo
        {
            get
            {
                if (!IsCreditCard)
                    return DisplayAccountType;

                return $"Expires {ExpMonth}/{ExpYear}";
            }
        }


        [NotMapped]
        public List<string> CreditOrDebitTypeList
        {
            // A new two-item list is built on every read, so edits to a returned list are not
            // kept.
            get
            {
                return new List<string> { "Credit", "Debit"
                };
            }
        }

        [NotMapped]
        public string DisplayAccount
        {
            // CCNumber is appended as stored after a fixed three-group mask: "1111" gives "****
            // **** **** 1111". For bank rows AccountNumber follows five asterisks.
            get
            {
                string display;
                if (IsCreditCard)
                    display = "**** **** **** " + CCNumber;
                else
                    display = "*****" + AccountNumber;
                return display;
            }
        }

        [NotMapped]
        public string DisplayName
        {
            get
            {
                // Bank rows use the account holder's first and last name. Card rows use the name
                // on the card.
                if (!IsCreditCard)
                    return $"{FirstName} {LastName}";
                else
                    return CCName;
            }
        }

        [NotMapped]
        public string DisplayAccountType
        {
            get
            {
                // Any entry that is not savings reads "Checking", credit cards included.
                // AdditionalInfo calls this only for non-card rows.
                return !IsSavings ? "Checking" : "Savings";
            }
        }
        [NotMapped]
        public string CustFirstName { get; set; }
        [NotMapped]
        public string CustLastName { get; set; }
        [NotMapped]
        public string CustomerName { get { if (CustFirstName != null) { return $"{CustFirstName} {CustLastName}"; } else { return CCName; } } }
        public string PaymentServiceProvider { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Country { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string Zipcode { get; set; }
    }
}

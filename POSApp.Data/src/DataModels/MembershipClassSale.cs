/*
 * Bindable sale record for selling a membership class to a customer, exchanged as snake_case JSON
 * through Newtonsoft and shown in a WPF view. The customer fields, the dates, the selected class
 * and Total live in private backing fields whose setters raise PropertyChanged through
 * RaisePropertyChanged. The remaining pricing, tax and id members are plain auto-properties.
 * Choosing a class drives the price: the SelectedClass setter copies the class amount into Total,
 * which raises its own notification. TaxGroupModel and TaxesModel describe the tax group attached
 * to the sale and its individual tax percentages.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using POSApp.Data.DataModels.Report;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace POSApp.Data.DataModels
{
    public class MembershipClassSale : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name, and the null-conditional call makes it a
        /// no-op when no view is subscribed. Callers pass the property name as a string literal, so
        /// renaming a property means updating that string too.
        /// </summary>
        public void RaisePropertyChanged(string prop)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        /// <summary>
        /// Has no JsonProperty, so under default Newtonsoft settings it is written under its C#
        /// name rather than a snake_case key.
        /// </summary>
        public long ID { get; set; }

        [JsonProperty("club_id", NullValueHandling = NullValueHandling.Ignore)]
        public long? ClubId { get; set; }

        [JsonProperty("customer_id", NullValueHandling = NullValueHandling.Ignore)]
        public long? CustomerId { get; set; }

        /// <summary>
        /// The JsonProperty sits on the private field, which Newtonsoft reads and writes directly.
        /// Deserializing therefore fills customerName without going through the setter, so no
        /// PropertyChanged is raised for values loaded from JSON. The same pattern holds for every
        /// attributed backing field below.
        /// </summary>
        [JsonProperty("customer_name", NullValueHandling = NullValueHandling.Ignore)]
        private string customerName;
        public string CustomerName
        {
            get
            {
                return customerName;
            }
            set
            {
                customerName = value;
                this.RaisePropertyChanged("CustomerName");
            }
        }


        [JsonProperty("first_name", NullValueHandling = NullValueHandling.Ignore)]
        private string firstName;
        public string FirstName
        {
            get
            {
                return firstName;
            }
            set
            {
                firstName = value;
                this.RaisePropertyChanged("FirstName");
            }
        }

        [JsonProperty("last_name", NullValueHandling = NullValueHandling.Ignore)]
        private string lastName;
        public string LastName
        {
            get
            {
                return lastName;
            }
            set
            {
                lastName = value;
                this.RaisePropertyChanged("LastName");
            }
        }

        [JsonProperty("mobile_no", NullValueHandling = NullValueHandling.Ignore)]
        private string mobileNo;
        public string MobileNo
        {
            get
            {
                return mobileNo;
            }
            set
            {
                mobileNo = value;
                this.RaisePropertyChanged("MobileNo");
            }
        }

        [JsonProperty("email", NullValueHandling = NullValueHandling.Ignore)]
        private string email;
        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                email = value;
                this.RaisePropertyChanged("Email");
            }
        }

        [JsonProperty("address", NullValueHandling = NullValueHandling.Ignore)]
        private string address;
        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
                this.RaisePropertyChanged("Address");
            }
        }

        [JsonProperty("membership_id", NullValueHandling = NullValueHandling.Ignore)]
        private string membershipId;
        public string MembershipId
        {
            get
            {
                return membershipId;
            }
            set
            {
                membershipId = value;
                this.RaisePropertyChanged("MembershipId");
            }
        }

        [JsonProperty("effective_date", NullValueHandling = NullValueHandling.Ignore)]
        private DateTime? effectiveDate;
        public DateTime? EffectiveDate
        {
            get
            {
                return effectiveDate;
            }
            set
            {
                effectiveDate = value;
                this.RaisePropertyChanged("EffectiveDate");
            }
        }

        [JsonProperty("expired_date", NullValueHandling = NullValueHandling.Ignore)]
        private DateTime? expiredDate;
        public DateTime? ExpiredDate
        {
            get
            {
                return expiredDate;
            }
            set
            {
                expiredDate = value;
                this.RaisePropertyChanged("ExpiredDate");
            }
        }

        [JsonProperty("billed_till_date", NullValueHandling = NullValueHandling.Ignore)]
        private DateTime? billedTillDate;
        public DateTime? BilledTillDate
        {
            get
            {
                return billedTillDate;
            }
            set
            {
                billedTillDate = value;
                this.RaisePropertyChanged("BilledTillDate");
            }
        }

        [JsonProperty("selected_class", NullValueHandling = NullValueHandling.Ignore)]
        private CustomerClassTypeModel selectedClass;
        public CustomerClassTypeModel SelectedClass
        {
            get
            {
                return selectedClass;
            }
            set
            {
                selectedClass = value;
                // Order matters here: Total is assigned first, which raises Total, and then
                // SelectedClass is raised. A null class sets Total to 0 rather than null. For
                // example, picking a class with Amount 45.00 makes Total 45.00, and clearing it
                // makes Total 0. Any Total set earlier is overwritten. Because JSON writes
                // selectedClass directly, loading a sale does not recompute Total, so the stored
                // total is kept.
                Total = selectedClass?.Amount ?? 0;
                this.RaisePropertyChanged("SelectedClass");
            }
        }

        /// <summary>
        /// Stored separately from SelectedClass; setting the class updates neither this id nor
        /// ClassTypeName.
        /// </summary>
        [JsonProperty("class_type_id", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<long> ClassTypeId { get; set; }

        [JsonProperty("order_id", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<long> OrderId { get; set; }

        [JsonProperty("sale_strategy_id", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<long> SaleStrategyId { get; set; }

        [JsonProperty("tax_group_id", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<long> TaxGroupID { get; set; }

        [JsonProperty("tax_group", NullValueHandling = NullValueHandling.Ignore)]
       public TaxGroupModel TaxGroup { get; set; }

        [JsonProperty("class_type_name", NullValueHandling = NullValueHandling.Ignore)]
        public string ClassTypeName { get; set; }

        [JsonProperty("process_fee_amount", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? ProcessFeeAmount { get; set; }

        /// <summary>
        /// Computed for the view: Visible only when ProcessFeeAmount is above zero, while a null, 0
        /// or negative fee gives Collapsed. ProcessFeeAmount raises no notification, so a bound
        /// view does not refresh this when the fee changes after binding.
        /// </summary>
        public Visibility ProcessFeeVisible
        {
            get
            {
                if (ProcessFeeAmount.GetValueOrDefault() > 0)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        [JsonProperty("amount", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? Amount { get; set; }

        [JsonProperty("discount", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? Discount { get; set; }

        [JsonProperty("tax_amount", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? TaxAmount { get; set; }

        /// <summary>
        /// Nothing in this class derives Total from Amount, Discount, TaxAmount or TaxRate; only
        /// SelectedClass and direct assignment change it.
        /// </summary>
        [JsonProperty("total", NullValueHandling = NullValueHandling.Ignore)]
        private Nullable<decimal> total;
        public Nullable<decimal> Total
        {
            get
            {
                return total;
            }
            set
            {
                total = value;
                this.RaisePropertyChanged("Total");
            }
        }

        [JsonProperty("tax_rate", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? TaxRate { get; set; }


    }

    /// <summary>
    /// Tax group returned with a sale. Taxes starts as an empty list, so a newly constructed group
    /// can be enumerated without a null check.
    /// </summary>
    public class TaxGroupModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("club_id")]
        public Nullable<long> ClubId { get; set; }

        [JsonProperty("taxes")]
        public List<TaxesModel> Taxes { get; set; } = new List<TaxesModel>();
    }

    /// <summary>
    /// One tax within a group. Percentage is nullable, so code summing rates must handle a missing
    /// value.
    /// </summary>
    public class TaxesModel
    {
        [JsonProperty("id")]
        public Nullable<long> Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("percentage")]
        public Nullable<decimal> Percentage { get; set; }

        [JsonProperty("club_id")]
        public Nullable<long> ClubId { get; set; }
    }
}

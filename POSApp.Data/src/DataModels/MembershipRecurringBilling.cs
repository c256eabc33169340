/*
 * Defines the recurring membership billing types: response bodies that wrap either one billing
 * item or an observable list of them, a per-month amount schedule, and the bindable billing item
 * itself. The billing item computes DiscountAmount, TaxAmount and GrandTotal fresh on every read
 * from Amount, Discount, ProcessFeeAmount and the selected class type's tax rate, so no stored
 * total can go stale. The Amount, Discount, ProcessFeeAmount and SelectedClassType setters also
 * raise notifications for TaxAmount and GrandTotal, which keeps bound views showing current
 * totals.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
namespace POSApp.Data.DataModels
{
    public class MembershipRecurringBilling
    {
        /// <summary>
        /// Response body whose Record wraps exactly one billing item.
        /// </summary>
        public class MemberRepeatBillingResponseBody : BaseResponseBody
        { 
		      public MemberRepeatBilling Record{ get; set;  }
        }
        public class MemberRepeatBilling
		{ 
		      public RecurringBillingResponse RecurringBillingItem{ get; set;  }
		}
        public class RecurringBillingListResponseBody : BaseResponseBody
        { 
		      public RecurringBillingList Record{ get; set;  }
        }
        public class RecurringBillingList
		{ 
		      /// <summary>
		      /// ObservableCollection lets bound lists react when items are added or removed.
		      /// </summary>
		      public ObservableCollection<RecurringBillingResponse> RecurringBillingItems{ get; set;  }
		}
        
        /// <summary>
        /// One nullable amount per calendar month for a club and optional class type; a null month
        /// carries no amount.
        /// </summary>
        public class BillingSchedule
        {
            public long ClubId { get; set; }
            public long? CustomerClassTypeId { get; set; }
            public decimal? Jan { get; set; }
            public decimal? Feb { get; set; }
            public decimal? Mar { get; set; }
            public decimal? Apr { get; set; }
            public decimal? May { get; set; }
            public decimal? Jun { get; set; }
            public decimal? Jul { get; set; }
            public decimal? Aug { get; set; }
            public decimal? Sep { get; set; }
            public decimal? Oct { get; set; }
            public decimal? Nov { get; set; }
            public decimal? Dec { get; set; }
        }

        public class RecurringBillingResponse : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Does nothing when no handler is attached.
            /// </summary>
            public void RaisePropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }

  		    public long membershipId { get; set; }
		    public long ID { get; set;  }

		    public long ClubId { get; set;  }

            private string title;
		    public string Title { get { return title; } set { title = value;RaisePropertyChanged("Title"); } }
		    
            private decimal amount;
		    /// <summary>
		    /// TaxAmount and GrandTotal are derived from Amount, so their change notifications are
		    /// raised here too.
		    /// </summary>
		    public decimal Amount { get { return amount; } set { amount = value;RaisePropertyChanged("Amount");RaisePropertyChanged("TaxAmount");RaisePropertyChanged("GrandTotal"); } }


		    private decimal discount;
		    public decimal Discount { get { return discount; } set { discount = value;RaisePropertyChanged("Discount"); RaisePropertyChanged("TaxAmount"); RaisePropertyChanged("GrandTotal"); } }


		    /// <summary>
		    /// Starts at 0 rather than null; the totals read it through GetValueOrDefault, so a
		    /// null fee counts as 0.
		    /// </summary>
		    private decimal? processFeeAmount = 0;
            public decimal? ProcessFeeAmount { get { return processFeeAmount; } set { processFeeAmount = value; RaisePropertyChanged("ProcessFeeAmount"); RaisePropertyChanged("TaxAmount"); RaisePropertyChanged("GrandTotal"); } }
            public int Frequency { get; set; }
		    private string frequencyType;
		    public string FrequencyType { get { return frequencyType; } set { frequencyType = value;RaisePropertyChanged("FrequencyType"); } }

		    private string strategy;
		    public string Strategy { get { return strategy; } set { strategy = value; RaisePropertyChanged("Strategy"); } }

            private int? submemberLimit;
		    public  int? SubMemberLimit { get { return submemberLimit; } set { submemberLimit = value;RaisePropertyChanged("SubMemberLimit"); } }
            
            private string notes;
            public string Notes { get { return notes; } set { notes = value;RaisePropertyChanged("Notes"); } }
            public DateTime CreatedAt { get; set;  }

		    public DateTime UpdatedAt { get; set;  }
            private bool isEditableMode;
            public bool IsEditableMode { get { return isEditableMode; } set { isEditableMode = value; RaisePropertyChanged("IsEditableMode"); } }
            public CustomerClassTypeModel selectedClassType;
            /// <summary>
            /// The class type supplies the tax rate, so a new selection re-announces the amount and
            /// both derived totals.
            /// </summary>
            public CustomerClassTypeModel SelectedClassType { get { return selectedClassType; } set { selectedClassType = value; RaisePropertyChanged("SelectedClassType");RaisePropertyChanged("Amount");RaisePropertyChanged("TaxAmount"); RaisePropertyChanged("GrandTotal"); } }


            private decimal taxAmount;
            /// <summary>
            /// Tax is the rate applied to the discounted amount, plus the rate applied to the
            /// processing fee when EnableTaxableMembershipProcessingFee is set. Because ?? binds
            /// looser than *, a missing class type makes each product null, and that product falls
            /// back to 0. Example: Amount 100, Discount 10, fee 5, rate 8 gives (90 × 8)/100 =
            /// 7.20, or 7.20 + (5 × 8)/100 = 7.60 with the flag on. Math.Round with two places uses
            /// banker's rounding here.
            /// </summary>
            public decimal TaxAmount
            {
                get
                {
                    if (EnableTaxableMembershipProcessingFee)
                    {
                        return Math.Round((((Amount - DiscountAmount) * SelectedClassType?.TaxRate ?? 0) / 100) + ((ProcessFeeAmount.GetValueOrDefault()* SelectedClassType?.TaxRate ?? 0) / 100),2);
                    }
                    return Math.Round(((Amount - DiscountAmount) * SelectedClassType?.TaxRate ?? 0) / 100,2);
                }
                set { taxAmount = value;RaisePropertyChanged("TaxAmount"); RaisePropertyChanged("GrandTotal"); }
            }

            private decimal discountAmount;
            public decimal DiscountAmount
            {
                
                get
                {
                    // Discount is a percentage of Amount: Amount 200 with Discount 15 gives 30.00,
                    // rounded to two places.
                    return Math.Round(this.Amount * this.Discount / 100, 2);
                }
            }

            private decimal grandTotal;
            public decimal GrandTotal
            {
                get
                {
                    // Amount less discount, plus the processing fee, plus tax. Continuing the
                    // TaxAmount example: 100 − 10 + 5 + 7.60 = 102.60.
                    return Amount - DiscountAmount + ProcessFeeAmount.GetValueOrDefault() + TaxAmount;
                }
                set
                {
                    this.grandTotal = value;
                    RaisePropertyChanged("GrandTotal");
                }
            }
            /// <summary>
            /// When true, tax is charged on the processing fee as well as on the discounted amount.
            /// </summary>
            public bool EnableTaxableMembershipProcessingFee { get; set; }

            /// <summary>
            /// Excluded from JSON serialization.
            /// </summary>
            [JsonIgnore]
            public RecurringBillingResponse CloneRecurringBillingItem { get; set; }
        }
    }
}

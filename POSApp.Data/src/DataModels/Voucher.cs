/*
 * Credit voucher model used in bindable views, holding amounts, validity, owner and department
 * data. It also has a synchronous REST lookup of one voucher's details and an awaitable wrapper
 * that runs that lookup on the thread pool. The other types are request and reply shapes for
 * voucher availability, customer gift cards and punch cards, and merging vouchers. Id,
 * VoucherAmount, the names, Customers, SelectedClubVoucherType, Total and VoucherNumber notify
 * bindings; other properties change silently. GetPercentageDiscount and ResetPrice both work from
 * VoucherAmount, and refund vouchers keep their current Total.
 */
using Newtonsoft.Json;
using POSApp.Config;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;

namespace POSApp.Data.DataModels

{
    public class Voucher : INotifyPropertyChanged
    {

        /// <summary>
        /// Public backing field, so writing it directly skips the Id change notification.
        /// </summary>
        public long _Id;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Passes the name to subscribers; with none attached, nothing happens.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

            }
        }


        public long Id
        {
            get
            {
                return _Id;
            }
            set
            {
                _Id = value;
                RaisePropertyChanged("Id");
            }
        }

        public long? ClubVoucherNumber { get; set; }

        public String VoucherType { get; set; }

        /// <summary>
        /// Starts at 0 rather than null, so a new voucher reports an amount of zero until one is
        /// set.
        /// </summary>
        private Nullable<decimal> _voucherAmount = new decimal();
        public Nullable<decimal> VoucherAmount
        {
            get
            {
                return _voucherAmount;
            }
            set
            {
                _voucherAmount = value;
                RaisePropertyChanged("VoucherAmount");

            }
        }

        public String RedemptionStatus { get; set; }

        public decimal RedeemedAmount { get; set; }

        public Nullable<DateTime> ValidityStartDate { get; set; }

        public Nullable<DateTime> ValidityEndDate { get; set; }

        public Nullable<long> ClubId { get; set; }

        public Nullable<long> CourseId { get; set; }

        public Nullable<long> CustomerId { get; set; }

        public Nullable<long> GolferId { get; set; }

        /// <summary>
        /// Public like the other backing fields here, so direct writes bypass the FirstName
        /// notification.
        /// </summary>
        public String firstName;

        public String FirstName
        {
            get
            {
                return firstName;
            }

            set
            {
                firstName = value;
                RaisePropertyChanged("FirstName");

            }
        }

        public String lastName;

        public String LastName
        {
            get
            {
                return lastName;
            }

            set
            {
                lastName = value;
                RaisePropertyChanged("LastName");

            }
        }

        public DateTime CreatedAt { get; set; }

        public String Notes { get; set; }

        public Nullable<long> OrderId { get; set; }

        public Nullable<long> RefundOrderId { get; set; }

        public Nullable<decimal> Tax { get; set; }

        public Nullable<long> ClubVoucherTypeId { get; set; }

        public string ClubVoucherType { get; set; }

        /// <summary>
        /// Departments linked to the voucher, each identified only by DepartmentId.
        /// </summary>
        public List<VoucherDepartment> VoucherDepartments { get; set; }

        private POSApp.Data.DataModels.EventManager.GF_Customer customers;

        public POSApp.Data.DataModels.EventManager.GF_Customer Customers
        {
            get
            {
                return customers;
            }

            set
            {
                customers = value;
                RaisePropertyChanged("Customers");

            }
        }
        [JsonIgnore]
        private ClubVoucherTypeValues _SelectedClubVoucherType;
        public ClubVoucherTypeValues SelectedClubVoucherType
        {
            get
            {
                return _SelectedClubVoucherType;
            }
            set
            {
                _SelectedClubVoucherType = value;
                RaisePropertyChanged("SelectedClubVoucherType");

            }
        }

        /// <summary>
        /// Total starts as null; ResetPrice fills it from VoucherAmount for non-refund vouchers.
        /// </summary>
        private Nullable<decimal> _total;
        public Nullable<decimal> Total
        {
            get
            {
                return _total;
            }
            set
            {
                _total = value;
                RaisePropertyChanged("Total");

            }
        }

        public System.Windows.Visibility DiscountabilitySettingVisibility { get; set; }

        public decimal GetPercentageDiscount(decimal discountPercentage)
        {
            // A null VoucherAmount counts as 0. For example, 25.00 at 12.5 percent gives 3.125,
            // which rounds away from zero to 3.13.
            return Math.Round((VoucherAmount.GetValueOrDefault() * discountPercentage) / 100, 2, MidpointRounding.AwayFromZero);
        }

        public void ResetPrice()
        {
            // Exact, case-sensitive match on "Refund".
            if (this.VoucherType == "Refund")
            {
                // Refund vouchers keep their current Total; assigning it to itself still raises
                // the Total notification.
                Total = Total;
            }
            else
            {
                // Any other type, including a null VoucherType, resets Total to VoucherAmount.
                Total = this.VoucherAmount;
            }
        }
        public Nullable<decimal> DiscountAmount { get; set; }

        public String Status { get; set; }

        public Nullable<decimal> VoucherBalance { get; set; }

        public string voucherNumber;
        public string VoucherNumber
        {
            get
            {
                return voucherNumber;

            }
            set
            {
                voucherNumber = value;
                RaisePropertyChanged("VoucherNumber");
            }

        }
        public string VoucherNumberType { get; set; }

        public string SelectedDiscoutToBeApplied { get; set; }
        public string SelectedDiscoutToBeShown { get; set; }

        public Nullable<decimal> VoucherCurrentBalance { get; set; }
        /// <summary>
        /// Excluded from Json.NET serialization.
        /// </summary>
        [JsonIgnore]
        public long SeqNo { get; set; }
        /// <summary>
        /// Fetches one voucher by id from the service and returns the reply's Record, or null.
        /// </summary>
        public static Voucher Details(long Id)
        {


            // Builds a GET request to the voucher-details endpoint with the id as a parameter,
            // plus the API key, user token and POS version headers from RestConfig.
            var request = new RestRequest(RestConfig.CreditVoucherDetails, Method.GET);

            request.AddParameter("Id", Id);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader("Content-Type", "application/json");
            // Runs synchronously on the calling thread, blocking it until the reply arrives.
            IRestResponse response = new RestClient(RestConfig.EndPoint).Execute(request);
            // An empty body yields null; a non-empty body that is not valid JSON makes
            // DeserializeObject throw.
            VoucherDetails result = string.IsNullOrEmpty(response.Content) ? null : JsonConvert.DeserializeObject<VoucherDetails>(response.Content);
            return result != null ? result.Record : null;

        }

        /// <summary>
        /// Runs Details on the thread pool so the awaiting caller is not blocked by the HTTP call;
        /// its exceptions surface at the await.
        /// </summary>
        public static async Task<Voucher> DetailsAsync(long Id)
        {
            return await Task.Run(() => Details(Id));
        }

    }
    public class VoucherDepartment
    {
        public long DepartmentId { get; set; }

    }
    public class VoucherNumberTypeValues
    {
        public string SelectedVoucherNumberType { get; set; }
        /// <summary>
        /// Constant "Auto" value for the voucher number type.
        /// </summary>
        public static string Auto
        {
            get
            {
                return "Auto";
            }
        }
    }
    public class ClubVoucherTypeValues
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }

    public class CreditVoucherAvailabilityResponse : BaseResponseBody
    {
        public CreditVoucherAvailabilityRecord Record { get; set; }
    }

    /// <summary>
    /// Availability reply: a flag, a balance, and a list of credit vouchers.
    /// </summary>
    public class CreditVoucherAvailabilityRecord 
    {
        public bool Availabilty { get; set; } 
        public decimal VoucherBalance { get; set; }  
        public List<CreditVoucher> creditVouchers { get; set; }

    }

    /// <summary>
    /// Variant whose Record is the voucher list itself rather than a wrapper record.
    /// </summary>
    public class CreditVoucherAvailabilityResponse2 : BaseResponseBody
    {
        public List<CreditVoucher> Record { get; set; }
    }
    public class VoucherDetails : BaseResponseBody
    {
        public Voucher Record { get; set; }
    }
    /// <summary>
    /// Summary of a credit voucher with amounts as double, unlike Voucher and CustomerGiftCards,
    /// which use decimal.
    /// </summary>
    public class CreditVoucher
    {
        public long Id { get; set; }

        public string Club { get; set; }

        public string Course { get; set; }

        public string Customer { get; set; }

        public double VoucherAmount { get; set; }

        public double RedeemedAmount { get; set; }

        
        public DateTime? ExpirationDate { get; set; }

        public string VoucherNumber { get; set; }

        public string VoucherType { get; set; }

        public double VoucherBalance { get; set; }
    }

    public class CustomerGiftCardsResponse : BaseResponseBody
    {
        public List<CustomerGiftCards> Record { get; set; }
    }
    public class CustomerPunchcardResponse : BaseResponseBody
    {
        public List<PunchCard> Record { get; set; }
    }
    /// <summary>
    /// Gift card row for a customer; ClubVoucherNumber is a string here, while Voucher keeps it as
    /// a nullable long.
    /// </summary>
    public class CustomerGiftCards
    {
        public long Id { get; set; }
        public long? CourseId { get; set; }
        public long? ClubId { get; set; }
        public long? OrderId { get; set; }
        public string ClubVoucherNumber { get; set; }
        public string FirstName { get; set; }
        public string Name { get; set; }
        public long? GolferId { get; set; }
        public string LastName { get; set; }
        public string Notes { get; set; }
        public string ClubVoucherType { get; set; }
        public decimal RedeemedAmount { get; set; }
        public string RedemptionStatus { get; set; }
        public string Status { get; set; }
        public long? RefundOrderId { get; set; }
        public DateTime? ValidityEndDate { get; set; }
        public DateTime? ValidityStartDate { get; set; }
        public decimal VoucherAmount { get; set; }
        public string VoucherType { get; set; }
        public long? CustomerId { get; set; }
        public DateTime? CreatedAt { get; set; }
        public decimal? Tax { get; set; }
        public decimal? Total { get; set; }
        public string VoucherNumber { get; set; }
        public string VoucherNumberType { get; set; }
        public decimal VoucherBalance { get; set; }

    }

    /// <summary>
    /// CreditVoucher plus its redemption status, as returned in a merge reply.
    /// </summary>
    public class CreditVoucherInfo : CreditVoucher
    {
        public string RedemptionStatus { get; set; }
    }
    public class MergeCreditVoucherResponse : BaseResponseBody
    {
        public CreditVoucherInfo Record { get; set; }
    }

    /// <summary>
    /// Merge request listing the voucher ids, an optional target voucher id, the club and course,
    /// and an optional expiration date and terminal id.
    /// </summary>
    public class MergeCreditVoucher
    {
        public List<long> voucherIds { get; set; }
        public long? mergeToId { get; set; }
        public long clubId { get; set; }
        public long courseId { get; set; }
        public DateTime? expirationDate { get; set; }
        public int? terminalId { get; set; }
    }
}

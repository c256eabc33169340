/*
 * Defines the client models for editing a golf league: the event returned by the edit call, the
 * golfer-detail record with its fee types, and the rack and class rates a fee type can be priced
 * from. GolfleagueFeeType is the only type that computes values. Setting its golfer count, price,
 * cart flag, cart price, days or tax-exempt flag reruns CalculateTotalAmountPerFeeType, which
 * rewrites TotalPrice. Choosing a rack rate or a class rate copies that rate's price and cart rule
 * into the fee type and clears the other choice, so at most one rate source is selected at a time.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace POSApp.Data.DataModels.EventManager
{
    #region ==================Get League/Get leage golfers detail API web responses=================

    /// <summary>
    /// Acts only as a container. The league types are nested inside it, so outside code names them
    /// as GolfLeagueEditResponse.TypeName.
    /// </summary>
    public class GolfLeagueEditResponse
    {
        public GolfLeagueEditData Record { get; set; }
        /// <summary>
        /// Inner wrapper that makes the JSON nest the event as Record.Event.
        /// </summary>
        public class GolfLeagueEditData
        {
            public GolfLeaguEvent Event { get; set; }
        }


        /// <summary>
        /// Only ID, Title, StartDate and Customers raise PropertyChanged. Every other property is
        /// an auto-property that changes silently.
        /// </summary>
        public class GolfLeaguEvent : INotifyPropertyChanged
        {
            #region Constructor
            #endregion
            #region Property Changed Define
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// The null check makes raising with no subscribers a no-op. Setters call this after
            /// storing the value, even when the value is unchanged.
            /// </summary>
            public void RaisePropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
            #endregion
            #region Data Members
            private long iD;
            private string title;
            private DateTime? startDate;
            private List<GF_Customer> customers;
            #endregion
            public long CourseId { get; set; }
            public long ID
            {
                get { return iD; }
                set { iD = value; RaisePropertyChanged("ID"); }
            }

            public string Title
            {
                get { return title; }
                set { title = value; RaisePropertyChanged("Title"); }
            }

            public DateTime? StartDate
            {
                get { return startDate; }
                set { startDate = value; RaisePropertyChanged("StartDate"); }
            }

            public DateTime? EndDate { get; set; }

            public TimeSpan? StartTime { get; set; }

            public TimeSpan? EndTime { get; set; }

            public string GolflerEventType { get; set; }

            public bool IsTaxExempt { get; set; }

            public string TaxExemptReason { get; set; }

            /// <summary>
            /// The event fires only when a new list is assigned. Adding to or removing from the
            /// List raises nothing, because List&lt;T&gt; has no change events.
            /// </summary>
            public List<GF_Customer> Customers
            {
                get { return customers; }
                set { customers = value; RaisePropertyChanged("Customers"); }
            }

            public GF_EventBanquetProfile BanquetProfile { get; set; }

            public GolfLeagueEventProfile GolfLeagueProfile { get; set; }
        }

        /// <summary>
        /// Holds the league's hole-group rotation choices. Every field except RotateFrontAndBack is
        /// a plain string, and nothing here parses them.
        /// </summary>
        public class GolfLeagueEventProfile
        {
            public string FirstWeekHoleGroup { get; set; }

            public bool RotateFrontAndBack { get; set; }

            public string WeeklyOccurrence { get; set; }

            public string RotateHoleGroup { get; set; }

            public string FirstInstanceSelectedCourses { get; set; }

            public string RotatationSelectedCourses { get; set; }
        }


        /// <summary>
        /// Represents one fee line of a league: price per golfer, optional cart price, tax
        /// percentage and day count combine into TotalPrice. The setters of TotalGolfers,
        /// PricePerGolfer, IncludeCart, PricePerCart, TotalDays and IsTaxExempt recalculate before
        /// raising their own notification, so listeners see TotalPrice change first.
        /// </summary>
        public class GolfleagueFeeType : INotifyPropertyChanged
        {
            #region Constructor
            #endregion
            #region Property Changed Define
            public event PropertyChangedEventHandler PropertyChanged;
            public void RaisePropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
            #endregion
            #region Data Members
            private string title;
            private int? totalGolfers;
            private decimal? pricePerGolfer;
            /// <summary>
            /// Several backing fields are public, this one included. Assigning them directly
            /// bypasses the property setter, so neither recalculation nor notification happens.
            /// </summary>
            public bool includeCart;
            private int? totalCarts;
            private decimal? pricePerCart;
            /// <summary>
            /// taxExempt and isTaxExempt start false and totalDays starts at 0; the calculation
            /// treats a TotalDays of 0 as one day.
            /// </summary>
            public bool? taxExempt = false;
            private decimal? taxPerGolfer;
            private decimal? taxPercentage;
            public bool gratuityAmountGolfer;
            private decimal? totalPrice;
            public bool? availableOnline;
            public int totalDays = 0;
            public bool isTaxExempt = false;
            public long? rackRateId;
            [JsonIgnore]
            private RACKRate _SelectedRackLeagueRates;
            public long? classRuleId;
            [JsonIgnore]
            private ClassRuleInfo _SelectedClassRateItem;
            /// <summary>
            /// Starts true. Within this class it is only ever set to false, when a chosen rack or
            /// class rate has IsCart false.
            /// </summary>
            private bool isIncludeCartEnabled = true;
            #endregion
            public int SeqNo { get; set; }

            public long Id { get; set; }

            public string Title
            {
                get { return title; }
                set { title = value; RaisePropertyChanged("Title"); }
            }

            public int? TotalGolfers
            {
                get { return totalGolfers; }
                set
                {
                    totalGolfers = value;
                    CalculateTotalAmountPerFeeType();
                    RaisePropertyChanged("TotalGolfers");
                }
            }

            public decimal? PricePerGolfer
            {
                get { return pricePerGolfer; }
                set
                {
                    pricePerGolfer = value;
                    CalculateTotalAmountPerFeeType();
                    RaisePropertyChanged("PricePerGolfer");
                }
            }

            public bool IncludeCart
            {
                get { return includeCart; }
                set
                {
                    includeCart = value;
                    CalculateTotalAmountPerFeeType();
                    RaisePropertyChanged("IncludeCart");
                }
            }

            /// <summary>
            /// The calculation does not read TotalCarts, so this setter only notifies.
            /// </summary>
            public int? TotalCarts
            {
                get { return totalCarts; }
                set { totalCarts = value; RaisePropertyChanged("TotalCarts"); }
            }


            public decimal? PricePerCart
            {
                get { return pricePerCart; }
                set
                {
                    pricePerCart = value;
                    CalculateTotalAmountPerFeeType();
                    RaisePropertyChanged("PricePerCart");
                }
            }

            /// <summary>
            /// Only stored and notified. The calculation derives tax from TaxPercentage through
            /// GetTaxPerGolfer and never reads this property.
            /// </summary>
            public decimal? TaxPerGolfer
            {
                get { return taxPerGolfer; }
                set { taxPerGolfer = value; RaisePropertyChanged("TaxPerGolfer"); }
            }

            public decimal? TaxPercentage
            {
                get { return taxPercentage; }
                set { taxPercentage = value; RaisePropertyChanged("TaxPercentage"); }
            }

            public bool GratuityAmountGolfer
            {
                get { return gratuityAmountGolfer; }
                set { gratuityAmountGolfer = value; RaisePropertyChanged("GratuityAmountGolfer"); }
            }

            /// <summary>
            /// CalculateTotalAmountPerFeeType writes this value. Anything assigned here directly is
            /// replaced the next time a recalculating setter runs.
            /// </summary>
            public decimal? TotalPrice
            {
                get { return totalPrice; }
                set { totalPrice = value; RaisePropertyChanged("TotalPrice"); }
            }

            public bool? AvailableOnline
            {
                get { return availableOnline; }
                set { availableOnline = value; RaisePropertyChanged("AvailableOnline"); }
            }

            public int TotalDays
            {
                get { return totalDays; }
                set
                {
                    totalDays = value;
                    CalculateTotalAmountPerFeeType();
                    RaisePropertyChanged("TotalDays");
                }
            }

            public bool IsTaxExempt
            {
                get { return isTaxExempt; }
                set
                {
                    isTaxExempt = value;
                    CalculateTotalAmountPerFeeType();
                    RaisePropertyChanged("IsTaxExempt");
                }
            }

            /// <summary>
            /// Only IsTaxExempt affects the calculation. This nullable TaxExempt is stored and
            /// notified without zeroing the tax.
            /// </summary>
            public bool? TaxExempt
            {
                get { return taxExempt; }
                set { taxExempt = value; RaisePropertyChanged("TaxExempt"); }
            }

            /// <summary>
            /// Holds only the id. Selecting a rate object through SelectedRackLeagueRates does not
            /// change it, and setting it does not select a rate.
            /// </summary>
            public long? RackRateId
            {
                get { return rackRateId; }
                set
                {
                    rackRateId = value;
                    RaisePropertyChanged("RackRateId");
                }
            }

            public bool IsIncludeCartEnabled
            {
                get
                {
                    return isIncludeCartEnabled;
                }
                set
                {
                    isIncludeCartEnabled = value;
                    RaisePropertyChanged("IsIncludeCartEnabled");
                }
            }
            /// <summary>
            /// Choosing a rate copies its Rate into PricePerGolfer and its IsCart into IncludeCart,
            /// and a non-cart rate also disables the cart toggle. For example, a rate with Rate 40
            /// and IsCart false gives PricePerGolfer 40, IncludeCart false and IsIncludeCartEnabled
            /// false, and clears SelectedClassRateItem. A cart rate sets IncludeCart true but does
            /// not re-enable the toggle.
            /// </summary>
            public RACKRate SelectedRackLeagueRates
            {
                get
                {
                    return _SelectedRackLeagueRates;
                }
                set
                {
                    _SelectedRackLeagueRates = value;
                    RaisePropertyChanged("SelectedRackLeagueRates");
                    // Setting null keeps the earlier price and cart flags and only recalculates.
                    if (SelectedRackLeagueRates != null)
                    {
                        PricePerGolfer = SelectedRackLeagueRates.Rate;

                        if (SelectedRackLeagueRates.IsCart)
                            IncludeCart = true;
                        else
                        {
                            IncludeCart = false;
                            IsIncludeCartEnabled = false;
                        }
                        // This calls the class-rate setter with null, which does not touch the
                        // rack rate, so the two setters do not recurse into each other endlessly.
                        SelectedClassRateItem = null;
                    }
                    // Each earlier assignment already recalculated. This last call also covers the
                    // null case, where no other setter ran.
                    CalculateTotalAmountPerFeeType();
                }

            }

            public long? ClassRuleId
            {
                get
                {
                    return classRuleId;
                }
                set
                {
                    classRuleId = value;
                    RaisePropertyChanged("ClassRuleId");
                }
            }
            /// <summary>
            /// Mirrors SelectedRackLeagueRates: a non-null class rate supplies the price and cart
            /// rule and clears the rack rate. ClassRuleId is left unchanged.
            /// </summary>
            public ClassRuleInfo SelectedClassRateItem
            {
                get
                {
                    return _SelectedClassRateItem;
                }
                set
                {
                    _SelectedClassRateItem = value;
                    RaisePropertyChanged("SelectedClassRateItem");
                    if (SelectedClassRateItem != null)
                    {
                        PricePerGolfer = SelectedClassRateItem.Rate;
                        if (SelectedClassRateItem.IsCart)
                            IncludeCart = true;
                        else
                        {
                            IncludeCart = false;
                            IsIncludeCartEnabled = false;
                        }
                        SelectedRackLeagueRates = null;
                    }
                    CalculateTotalAmountPerFeeType();
                }
            }

            #region solid calculate amount
            /// <summary>
            /// Tax is rounded per golfer before it is multiplied by the golfer count, and the day
            /// count multiplies the combined amount. Example: PricePerGolfer 50, IncludeCart true,
            /// PricePerCart 20, TaxPercentage 8.25, TotalGolfers 4 and TotalDays 0. That gives a
            /// price per golfer of 70 and a tax per golfer of 5.775, rounded away from zero to
            /// 5.78. The subtotal is 280, the tax 23.12 and the day count 1, so TotalPrice is
            /// 303.12. A null TotalGolfers makes both parts 0, so TotalPrice becomes 0.
            /// </summary>
            public void CalculateTotalAmountPerFeeType()
            {
                // A zero or negative TotalDays counts as one day, so a fee type with no days set
                // still shows a one-day price.
                int getTotalDays = TotalDays > 0 ? TotalDays : 1;

                decimal subtototal = 0;
                decimal tax = 0;

                // The combined golfer-plus-cart price is the base for both the subtotal and the
                // tax.
                var totalPg = GetPricePerGolfer();
                //subtotal
                subtototal = totalPg * (TotalGolfers ?? 0);

                totalPg = GetTaxPerGolfer();
                tax = Math.Round(totalPg * (TotalGolfers ?? 0), 2, MidpointRounding.AwayFromZero);

                // Exemption drops the tax after it is computed and leaves the subtotal unchanged.
                if (IsTaxExempt)
                    tax = 0;

                TotalPrice = Math.Round((subtototal + tax) * getTotalDays, 2, MidpointRounding.AwayFromZero);
            }




            /// <summary>
            /// Tax calculationb per fee type.
            /// </summary>
            /// <returns></returns>
            public decimal GetTaxPerGolfer()
            {
                // TaxPercentage is a percent, so 8.25 means 8.25%, and a null percentage gives
                // zero tax. The base is GetPricePerGolfer, so the cart price is taxed whenever
                // IncludeCart is true.
                return Math.Round(GetPricePerGolfer() * ((TaxPercentage ?? 0) / 100), 2, MidpointRounding.AwayFromZero);
            }

            public decimal GetPricePerGolfer()
            {
                // Null prices count as 0, and the cart price is added only when IncludeCart is
                // true.
                decimal totalPg = PricePerGolfer ?? 0;
                if (IncludeCart)
                {
                    totalPg += (PricePerCart ?? 0);
                }
                // This uses Math.Round's default to-even midpoint rule, unlike the away-from-zero
                // rounding used for the tax and the total.
                return Math.Round(totalPg, 2);
            }
            #endregion


        }


        /// <summary>
        /// Holds a league's golfer detail. The schedule counts, totals and remarks notify on
        /// change, while Id, EventId and both fee-type lists are plain auto-properties. Subtotal,
        /// Tax and the gratuity totals are strings, and nothing in this class computes them or
        /// TotalLeagueFee from the fee types.
        /// </summary>
        public class GolferDetailRootObject : INotifyPropertyChanged
        {
            #region Constructor
            #endregion
            #region Property Changed Define
            public event PropertyChangedEventHandler PropertyChanged;
            public void RaisePropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
            #endregion
            #region Data Members
            private string remarks;
            private int? numberOfWeeks;
            private int? daysPerWeek;
            private decimal? totalLeagueFee;
            private int? golfersPerWeek;
            private int? golfersPerWeek_v2;
            private int? daysPerSchedule;
            private string subtotal;
            private string tax;
            private string totalGratuityAmountGolfer;
            private string totalGratuityTaxAmountGolfer;
            #endregion
            public long Id { get; set; }

            public long EventId { get; set; }

            public string Remarks
            {
                get { return remarks; }
                set { remarks = value; RaisePropertyChanged("Remarks"); }
            }

            public int? NumberOfWeeks
            {
                get { return numberOfWeeks; }
                set { numberOfWeeks = value; RaisePropertyChanged("NumberOfWeeks"); }
            }

            public int? DaysPerWeek
            {
                get { return daysPerWeek; }
                set { daysPerWeek = value; RaisePropertyChanged("DaysPerWeek"); }
            }

            public decimal? TotalLeagueFee
            {
                get { return totalLeagueFee; }
                set { totalLeagueFee = value; RaisePropertyChanged("TotalLeagueFee"); }
            }

            public int? GolfersPerWeek
            {
                get { return golfersPerWeek; }
                set { golfersPerWeek = value; RaisePropertyChanged("GolfersPerWeek"); }
            }


            public int? GolfersPerWeek_v2
            {
                get { return golfersPerWeek_v2; }
                set { golfersPerWeek_v2 = value; RaisePropertyChanged("GolfersPerWeek_v2"); }
            }

            public int? DaysPerSchedule
            {
                get { return daysPerSchedule; }
                set { daysPerSchedule = value; RaisePropertyChanged("DaysPerSchedule"); }
            }

            public string Subtotal
            {
                get { return subtotal; }
                set { subtotal = value; RaisePropertyChanged("Subtotal"); }
            }

            public string Tax
            {
                get { return tax; }
                set { tax = value; RaisePropertyChanged("Tax"); }
            }

            public string TotalGratuityAmountGolfer
            {
                get { return totalGratuityAmountGolfer; }
                set { totalGratuityAmountGolfer = value; RaisePropertyChanged("TotalGratuityAmountGolfer"); }
            }

            public string TotalGratuityTaxAmountGolfer
            {
                get { return totalGratuityTaxAmountGolfer; }
                set { totalGratuityTaxAmountGolfer = value; RaisePropertyChanged("TotalGratuityTaxAmountGolfer"); }
            }

            /// <summary>
            /// Both lists are plain List properties, so neither assigning a new list nor changing
            /// its contents raises PropertyChanged on this object.
            /// </summary>
            public List<GolfleagueFeeType> GolfleagueFeeTypes { get; set; }

            public List<GolfleagueFeeType> GolfleagueFeeTypes_V2 { get; set; }
        }

        /// <summary>
        /// Wraps the golfer detail so the response JSON nests it as Record.GolfLeagueGolfersDetail.
        /// </summary>
        public class GolfLeagueGolfersDetailData
        {
            public GolferDetailRootObject GolfLeagueGolfersDetail { get; set; }
        }

        public class GolfLeagueGolfersDetailResponseBody : BaseResponseBody
        {
            public GolfLeagueGolfersDetailData Record { get; set; }
        }
        #endregion

        /// <summary>
        /// RackRates holds RACKRate items, the type SelectedRackLeagueRates accepts. ClassRules
        /// holds ClassRuleInfo items, the type SelectedClassRateItem accepts.
        /// </summary>
        public class GolfLeagueRateListResponseBody : BaseResponseBody
        {
            public GolfLeagueRates Record { get; set; }
        }
        public class GolfLeagueRates
        {
            public List<RACKRate> RackRates { get; set; }
            public List<ClassRuleInfo> ClassRules { get; set; }
        }
    }
}

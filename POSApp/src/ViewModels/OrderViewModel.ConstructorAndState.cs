/*
 * Holds the state of the register's order screen and the steps that fill, price and reset an
 * order. The constructor reads the cached settings, then asks the server for fresh app settings,
 * punch card types and payment types; the answers arrive later through callbacks and overwrite
 * shared ApplicationData and the payment method list. Golf bookings become order lines in the
 * storage session: SetGolfBookingFields picks either the reservation-member path
 * (SetPaymentAmount) or one line per tee group member. Those lines carry fees, a rounding fee from
 * CalculateRoundPricing and the session's current payment method. StartOver and ClearCart empty
 * the session, the order on screen and the event guests.
 */
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows;
using POSApp.Models;
using POSApp.ViewModels.Payment;
using Telerik.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit;
using MahApps.Metro.Controls;
using System.Data.SqlClient;
using Newtonsoft.Json;
using log4net;
using POSApp.Views;
using POSApp.Data.DataModels.Register;
using POSApp.Helpers;
using POSApp.Managers;
using POSApp.Data.Repository;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Each delegate type is paired with the public field below it, which holds the handler
        /// that the matching flow invokes with its outcome.
        /// </summary>
        public delegate void MembershipCallback(long id, bool isSuccess, string message, string ResultStatus);
        public MembershipCallback _membershipCallback;
        public delegate void GolfBookingCallBack(long id, bool isSucess, decimal balBuyIn, decimal balBuyExtra, decimal roundPrice, string Message, bool? IsCash, int BookingPaxSelected = 1, bool IsGuestVipLevelOverwrite = false, bool IsThirdpartyOverwrite = false);
        public GolfBookingCallBack _golfBookingCallBack;
        public delegate void VouchersCallBack(long id, bool IsSuccess, string Message, bool? IsCash, Voucher voucher, Decimal outstandingBalance, bool IsWaiveAmount);
        public VouchersCallBack _vouchersCallback;
        public delegate void TeeGroupBookingCheckInCallBack(long id, bool IsSuccess, string Message, bool? IsCash, TeeGroupBookingCheckin teeGroupBookingCheckin);
        public TeeGroupBookingCheckInCallBack _teeGroupBookingCheckCallback;

        /// <summary>
        /// Hides the base class member of the same name; the constructor fills it from the service
        /// locator, so an IPrintService must be registered before an order screen is built.
        /// </summary>
        public new IPrintService _printerService;
        public IBaseOrderView _view;
        /// <summary>
        /// Set to true by SetGolfBookingFields once a golf reservation has been turned into order
        /// lines.
        /// </summary>
        bool selectTeeboxAndBayBaseOnSelected = false;
        private bool IsDiscountSelected = false;
        private DateTime OrderDate { get; set; }
        public BusinessEntity business { get; set; }
        private bool _generateQQCardTransactionIdIfNull = false;
        public List<CategoryViewModel> CategoryViewModelList { get; set; }

        public PrinterSettingViewModel printerSettingViewModel { get; set; }
        public SalesReceiptPrintingViewModel salesReceiptPrintingViewModel { get; set; }
        private List<PaymentMethodlist> _PaymentMethodList;
        /// <summary>
        /// The setter raises change notification; the constructor writes the backing field
        /// directly, so the first empty list goes out without a notification.
        /// </summary>
        public List<PaymentMethodlist> PaymentMethodList
        {
            get { return _PaymentMethodList; }
            set
            {
                _PaymentMethodList = value;
                RaisePropertyChanged("PaymentMethodList");


            }
        }

        public decimal TipValue { get; set; }

        /// <summary>
        /// Round-price limit taken from the app settings (AboveRoundLimit).
        /// </summary>
        public decimal ThirdPartyCalculateRoundPrice { get; set; }

        public string SelectedTyroPaymentMethodNameAndUniqueId { get; set; }

        /// <summary>
        /// StartOver either keeps these guests and unchecks them, or clears every field and empties
        /// the collection, depending on the two renewal flags below.
        /// </summary>
        public ObservableCollection<GuestInformation> EventGuestInformation { get; set; } = new ObservableCollection<GuestInformation>();

        /// <summary>
        /// StartOver's guest reset depends on this flag and EventVMRenewalPossible2: only when this
        /// one is false and the second is true are the guests kept.
        /// </summary>
        public bool EventVMRenewalPossible { get; set; }

        public bool EventVMRenewalPossible2 { get; set; }

        public bool EmailReceipt { get; set; }

        public bool CompleteSale { get; set; }

        public string PrintPreference { get; set; }

        /// <summary>
        /// Handed to the golf reservation being priced (SetGolfBookingFields).
        /// </summary>
        public bool IsRoundPricing { get; set; }

        public int LaneId { get; set; }

        public PaymentMethodlist PaymentMethodModel { get; set; }

        public string PaymentExtraInformation { get; set; }

        public List<MenuCombo> CurrentMenus { get; set; } = new List<MenuCombo>();

        /// <summary>
        /// The amount of the split payment being taken, copied to the dining table's split amount.
        /// </summary>
        public decimal CurrentPaymentAmount { get; set; }

        /// <summary>
        /// The refund already recorded for this order; its amount is taken off the payment received.
        /// </summary>
        public CompleteTransaction RefundTotalReceipt { get; set; }

        public OrderFee DepositFee { get; set; }

        public OrderFee AdditionalFee { get; set; }



        /// <summary>
        /// The order of steps matters: the round-price limit is first taken from the cached
        /// settings, so it has a value before GetSetting's answer replaces it. The printer and
        /// print preference come from data loaded earlier. Requires a selected course with a club
        /// and a current device.
        /// </summary>
        public OrderViewModel()
        {
            AppSettingsInfo appsetting = ApplicationData.Instance.Settings;
            if (appsetting != null)
            {
                ThirdPartyCalculateRoundPrice = appsetting.AboveRoundLimit;

            }
            // Starts empty so StartOver's Where over the list works before
            // PopulatePaymentSetting's answer arrives.
            _PaymentMethodList = new List<PaymentMethodlist>();
            _printerService = ServiceLocator.Current.GetInstance<IPrintService>();
            printerSettingViewModel = new PrinterSettingViewModel();
            //A4 reporting
            salesReceiptPrintingViewModel = new SalesReceiptPrintingViewModel();
            GetSetting();
            GetPunchCardSetting();
            LaneId = Common.CurrentDevice.LaneId;


            SetPrinter();

            SetPrintingEnvironment();
            PopulatePaymentSetting();
        }

        /// <summary>
        /// The caterer panel of the order, when one is open.
        /// </summary>
        public CatererViewModel CatererView { get; set; }

        /// <summary>
        /// The event whose guests are on the order, when one is.
        /// </summary>
        public EventManager.BanquetAddNewEventViewModel CurrentEventViewModel { get; set; }

        public EventManager.BanquetAddNewEventViewModel EventVM { get; set; }

        /// <summary>
        /// The main member of the reservation the order on screen belongs to.
        /// </summary>
        public string ReservationMainMemberName { get; set; }

        /// <summary>
        /// Reloads the course's app settings and the round-price limit taken from them.
        /// </summary>
        private void GetSetting()
        {
            // The callback runs when the server answers; until then the round-price limit is the
            // one read from the cached settings in the constructor.
            DataAccess.GetAppSettings(ApplicationData.Instance.SelectedCourse.Club.ClubId, x =>
            {
                var response = x.FetchResponse<AppSettingsResponse>("Get App Settings");
                // A missing response or record leaves both the shared settings and the limit
                // unchanged.
                if (response != null && response.Record != null)
                {
                    ApplicationData.Instance.Settings = response.Record;
                    ThirdPartyCalculateRoundPrice = response.Record.AboveRoundLimit;
                }
            });
        }

        /// <summary>
        /// Reloads the club's punch card types that the order can sell and redeem.
        /// </summary>
        private void GetPunchCardSetting()
        {
            POSDataAccess.GetClubPunchCardTypeData(ApplicationData.Instance.SelectedCourse.Club.ClubId, x =>
            {
                var response = x.FetchResponse<PunchCardTypeListResponseBody>("Get Club Punch Card Types");
                // Only a status of 1 with a record replaces the shared punch card types; any other
                // answer keeps the previous collection.
                if (response != null && response.Status == 1 && response.Record != null)
                {
                    ApplicationData.Instance.ClubPunchCardTypes = new ObservableCollection<PunchCardType>(response.Record);
                }
            });
        }

        /// <summary>
        /// The order prints to the terminal's printers loaded at login.
        /// </summary>
        private void SetPrinter()
        {
            printerSettingViewModel.Printers = ApplicationData.Instance.Printers;
        }

        /// <summary>
        /// The receipt preference of a new order follows the course's default.
        /// </summary>
        private void SetPrintingEnvironment()
        {
            // Null when no settings are loaded; StartOver also sets it back to null.
            PrintPreference = ApplicationData.Instance.Settings?.PrintReceiptDefault;
        }

        /// <summary>
        /// Loads the payment types set up for this terminal and its location; they are the
        /// payment terminals StartOver picks from and the order's payment method list.
        /// </summary>
        private void PopulatePaymentSetting()
        {
            POSDataAccess.GetPaymentTypesList(ApplicationData.Instance.SelectedCourse.Club.ClubId, ApplicationData.Instance.TerminalId, ApplicationData.Instance.TerminalLocationId, response =>
            {
                // Any HTTP status other than OK leaves the payment types and the list as they
                // were.
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                    return;
                var records = JsonConvert.DeserializeObject<ClubPaymentTypesSectionResponse>(response.Content);
                if (records != null && records.Status == 1 && records.Record?.PaymentTypeSectionlist != null)
                {
                    DataProvider.PaymentTypes = records.Record.PaymentTypeSectionlist;
                    // Each payment type becomes a list entry that carries only its id; the
                    // property setter raises change notification for the screen.
                    PaymentMethodList = records.Record.PaymentTypeSectionlist.Select(p => new PaymentMethodlist { PaymentMethodId = p.Id }).ToList();
                }
            });
        }

        #region Events

        /// <summary>
        /// Handles the request to clear the order's items: it resets the tip, empties the cart and
        /// puts any open caterer panel back into submit mode.
        /// </summary>
        internal void OrderDetailContainerViewModel_ClearItemsRequest(int Index, object sender, EventArgs e)
        {
            TipValue = 0;
            // The sender is expected to be the container view; when it is not, the cast gives null
            // and the caterer branch would fail on it.
            OrderDetailContainerView orderDetailContainerView = sender as OrderDetailContainerView;
            ClearCart();
            if (CatererView != null)
            {
                CatererView.Action = GuestAction.Submit;
                // The panel is disabled only when the count of guest groups that are empty or have
                // no line without a menu is zero, that is, when every group has at least one line
                // whose MenuId is null.
                if (CatererView.Guests.Where(g => g.Count() == 0 || !g.Any(p => p.MenuId == null)).Count() == 0)
                    orderDetailContainerView.CatererViewBorder.IsEnabled = false;
            }
        }
        #endregion Events




        /// <summary>
        /// The tee sheet open in the register, or null.
        /// </summary>
        public TeeSheet CurrentTeeSheet { get; set; }

        /// <summary>
        /// The loyalty card attached to the current customer.
        /// </summary>
        public LoyaltyCard LoyaltyCard { get; set; }

        /// <summary>
        /// The card is flagged as used before the reference is dropped, so the card object keeps
        /// that state for any other holder.
        /// </summary>
        /// <summary>
        /// Empties the cart: the session's order lines and the lines of the order on screen.
        /// </summary>
        public void ClearCart()
        {
            // The session's order lines are saved as empty before the on-screen order is cleared,
            // so LoadOrder then redraws an order that matches the session.
            StorageSession _session = StorageController.GetCurrentSession();
            _session.CurrentOrderDetails.Clear();
            StorageController.UpdateSession(_session);
            POSOrder?.OrderLineItems?.Clear();
            POSOrder?.Items?.Clear();
            LoadOrder(POSOrder);
        }

        /// <summary>
        /// Called at the end of SetGolfBookingFields, after the loyalty points used by the booking
        /// group have been totalled.
        /// </summary>
        public void ClearLoyaltyCustomerAttachment()
        {
            if (LoyaltyCard != null)
                LoyaltyCard.IsCardUsed = true;
            LoyaltyCard = null;
        }


        /// <summary>
        /// Requires a tee sheet with a current booking. A group of one member is priced from the
        /// reservation's pax members. A larger group gets one line per member, numbered from 1 in
        /// list order, so three members give pax positions 1, 2 and 3.
        /// </summary>
        private void SetGolfBookingFields(LFMMixPlateReservationResponseBody resultReservation)
        {
            selectTeeboxAndBayBaseOnSelected = true;
            var resultReservationGroupOrder = CurrentTeeSheet.CurrentTeeBooking.TeeBookingGroupMember.ToList();
            resultReservation.IsRoundPricing = IsRoundPricing;

            //single member
            if (resultReservationGroupOrder.Count == 1)
            {
                SetPaymentAmount(resultReservation.paxMembers, resultReservation.GuestLevel, 1, 0, resultReservation.ReservationId);
            }
            else
            {
                int BookingPaxSelected = 0;
                foreach (var currentMember in resultReservationGroupOrder)
                {
                    BookingPaxSelected = BookingPaxSelected + 1;
                    SetPaymentFromTeeBookingGroupMemberOfCurrentTeeBooking(currentMember.ID, 1, false, false, BookingPaxSelected);
                }
            }
            // A null total leaves the reservation's loyalty point total untouched; any other value
            // is truncated to a whole number of points.
            decimal? totalUsed = StoredProcedures.SetTotalUsedInLoyaltyPointForGolfBookingGroup(LoyaltyCard, resultReservation.ReservationId);
            if (totalUsed != null)
                resultReservation.TotalUsedLoyaltyPointForGolfBooking = (long)totalUsed;
            // Marks the reservation's additional payment status as 2 once its lines are on the
            // order.
            StoredProcedures.UpdateBookingAdditionalPaidStatus(resultReservation.ReservationId, 2, null);
            ClearLoyaltyCustomerAttachment();
        }



        #region staticOperation
        /// <summary>
        /// payment method
        /// </summary>
        /// <param name="AllReservation"></param>
        /// <param name="GuestLevel"></param>
        /// <param name="NoOfPaxSelected"></param>
        /// <param name="DiscountAmount"></param>
        /// <param name="reservationId"></param>
        /// <param name="consumePackagePrice"></param>
        private void SetPaymentAmount(List<MixPlateReservationMemberResult> AllReservation, string GuestLevel, short NoOfPaxSelected, decimal DiscountAmount, decimal reservationId, decimal? consumePackagePrice = null)
        {
            StorageSession _session = StorageController.GetCurrentSession();
            decimal BookingPaxSelected = NoOfPaxSelected;

            List<PackageVipFee> packagesVipFee = new List<PackageVipFee>();
            int? teeboxId = AllReservation.First().TeeTimeSlot?.Tee?.Teebox?.TeeboxId;
            DateTime dateTime = AllReservation.First().StartTime;
            long venueId = (long)LocationId;
            List<string> guestPayTypes = new List<string>();
            // Guest types are split on both commas and spaces, and empty entries are kept, so
            // "LFM, VIP" gives three entries: "LFM", an empty string and "VIP".
            guestPayTypes = AllReservation[0].GuestType.Split(',', ' ').ToList();
            int noOFPaxes = 0;
            // A guest count that does not parse leaves the count at 0, so no VIP fees are built
            // and no rounding fee is added.
            int.TryParse(AllReservation[0].NoOfGuest, out noOFPaxes);
            var allPackageVipFee = StoredProcedures.GET_PackagVIPFee(teeboxId, dateTime, venueId, 0);
            if (allPackageVipFee != null)
            {
                var packageFee = allPackageVipFee.FirstOrDefault();
                // VIP fees are built only when the package lists one amount per guest and one
                // guest type per guest. For example, 3 guests need 3 amounts and 3 types;
                // otherwise every member's booking fee is 0.
                if (packageFee != null && noOFPaxes == packageFee.vipAmount.Length && noOFPaxes == guestPayTypes.Count)
                {
                    for (var x = 0; x < noOFPaxes; x++)
                    {
                        var guestPayType = guestPayTypes[x];
                        string vip_amount_random = packageFee.vipAmount[x];
                        decimal vipAmount = 0;
                        // Only LFM and LFMM guests pay the package's VIP amount; every other guest
                        // type gets an entry with amount 0.
                        if (guestPayType == "LFM" || guestPayType == "LFMM")
                        {
                            vipAmount = Convert.ToDecimal(vip_amount_random);
                        }
                        packagesVipFee.Add(
                             new PackageVipFee
                             {
                                 VipLevel = guestPayType,
                                 Amount = vipAmount
                             });
                    }
                }
            }

            List<OrderDetailAdditionalPrice> orderDetailAdditionalPrice = new List<OrderDetailAdditionalPrice>();
            for (int x = 0; x < AllReservation.Count; x++)
            {
                // The member's booking fee is the first VIP fee whose level equals the member's
                // guest type exactly, or 0 when none matches.
                decimal bookingFee = packagesVipFee.Where(p => p.VipLevel == AllReservation[x].GuestType).FirstOrDefault()?.Amount ?? 0;

                decimal roundingFee = 0;
                // Only the last member carries a rounding fee. It is the rounding of that member's
                // own fee total, added once for each guest. For example, with 2 guests and a
                // per-call result of 0.30, the fee is 0.60.
                if (x == AllReservation.Count - 1)
                {
                    for (var j = 0; j < noOFPaxes; j++)
                    {
                        roundingFee = roundingFee + CalculateRoundPricing((AllReservation[x].GreenFee + AllReservation[x].TravelLotionFee + AllReservation[x].BuggyFee + (AllReservation[x].TrolleyFee.HasValue ? AllReservation[x].TrolleyFee.Value : 0) + AllReservation[x].OneTimeBuyIn + AllReservation[x].ExtraBuyIn + AllReservation[x].FnbVoucherValue), AllReservation[x].IsRoundPricing, 0);
                    }
                }

                // The same list object is handed to every line added in this loop, so each line
                // ends up seeing the entries of all members.
                orderDetailAdditionalPrice.Add(new OrderDetailAdditionalPrice
                {
                    reservationId = reservationId,
                    BookingPaxSelected = (int)BookingPaxSelected,
                    ExtraBuyBeforeDiscount = AllReservation[x].ExtraBuyIn,
                    BuyInBeforeDiscount = AllReservation[x].OneTimeBuyIn,
                    BayFeeBeforeDiscount = AllReservation[x].GreenFee,
                    BookingFeeBeforeDiscount = bookingFee,
                    RoundingFeeBeforeDiscount = roundingFee
                });

                PaymentMethodlist paymentMethod = new PaymentMethodlist();
                var selectedPaymentMethod = _session.CurrentPaymentMethod.FirstOrDefault();
                paymentMethod.FnBVoucherValueBeforeDiscount = AllReservation[x].FnbVoucherValue;
                paymentMethod.PaymentMethodId = selectedPaymentMethod.PaymentMethodId;
                // Rounded to two decimals: green fee 50 + buggy 10 + booking fee 5 gives 65.00.
                // The rounding fee is not included here; it is kept separately in RoundPrice.
                paymentMethod.CustomerPaid = round(AllReservation[x].OneTimeBuyIn + AllReservation[x].ExtraBuyIn + AllReservation[x].GreenFee + bookingFee + AllReservation[x].TravelLotionFee + AllReservation[x].BuggyFee + (AllReservation[x].TrolleyFee.HasValue ? AllReservation[x].TrolleyFee.Value : 0) + AllReservation[x].FnbVoucherValue);
                paymentMethod.BalanceAmount = paymentMethod.CustomerPaid;
                // When no orders exist or the first order has no split line, the number is the order
                // count plus 1. Otherwise it is the first order's payment line count.
                paymentMethod.PaymentMethodlineItemnumber = _session.OrdersList.Count == 0 || !_session.OrdersList[0].PaymentMethodlist.Any(p => p.IsSplitPayment == true) ? _session.OrdersList.Count + 1 : _session.OrdersList[0].PaymentMethodlist.Count();
                paymentMethod.BookingPaxSelected = (int)BookingPaxSelected;
                paymentMethod.ABFees = AllReservation[x].AmenitiesBuggyFee;
                // The voucher flag is on only for a positive voucher value; a zero or negative
                // value leaves it off.
                paymentMethod.IsFbVoucherUsed = AllReservation[x].FnbVoucherValue > 0 ? true : false;
                paymentMethod.CustomerPaidRounded = paymentMethod.CustomerPaid;
                paymentMethod.RoundPrice = roundingFee;
                paymentMethod.NetVisitorCharge = AllReservation[x].GreenFee;

                paymentMethod.ConsumePackagePrice = consumePackagePrice;

                // MenuPredefinedAmount repeats the sum behind CustomerPaid but without the
                // two-decimal rounding. The quantity is the member's hole count, and the
                // description joins bay, name and guest type with slashes.
                _session.OrdersList.Add(new global::POSApp.Models.OrderDetails
                {
                    OrderDate = DateTime.Now,
                    MenuPredefinedAmount = (decimal)(AllReservation[x].OneTimeBuyIn + AllReservation[x].ExtraBuyIn + AllReservation[x].GreenFee + bookingFee + AllReservation[x].TravelLotionFee + AllReservation[x].BuggyFee + (AllReservation[x].TrolleyFee.HasValue ? AllReservation[x].TrolleyFee.Value : 0) + AllReservation[x].FnbVoucherValue),
                    ItemQuantity = (int)AllReservation[x].NumOfHole,
                    TaxAmount = 0,
                    ServiceCharge = 0,
                    OrderTypeId = (int)OrderType.Golf,
                    MenuPredefindDescription = AllReservation[x].BayNumber + "/" + AllReservation[x].FullName + "/" + AllReservation[x].GuestType,
                    SeatId = AllReservation[x].TransactionItemIdentifier,
                    IsReadyToSelected = "N",
                    TimerFlag = false,
                    TaxGroupOne = null,
                    TaxGroupTwo = null,
                    TaxInclusive = true,
                    MenuId = null,
                    MenuItemID = null,
                    MenuItemGroupId = null,
                    CreditCardId = null,
                    CreditCardNumber = null,
                    IsPayment = false,
                    AuthorizationNumber = null,
                    DetailLowerLimit = 0,
                    DetailUpperLimit = 999999,
                    OrderDetailAdditionalPrice = orderDetailAdditionalPrice,
                    PaymentMethodlist = new List<PaymentMethodlist>()
                    {
                        paymentMethod
                    },
                    PackageVipFee = packagesVipFee
                });
            }
        }

        /// <summary>
        /// Formats to two decimals and parses the text back, so 12.3456 becomes 12.35; the parse
        /// uses the current culture as the format does.
        /// </summary>
        private decimal round(decimal d)
        {
            return Convert.ToDecimal(d.ToString("0.00"));
        }

        /// <summary>
        /// The rounding fee of a round-priced amount: a fraction above the round-price limit
        /// (ThirdPartyCalculateRoundPrice) rounds up to the next whole unit, any other fraction
        /// rounds down, so the fee is negative then. Not round-priced gives 0.
        /// </summary>
        private decimal CalculateRoundPricing(decimal amount, bool isRoundPricing, decimal discountAmount)
        {
            // Example with a limit of 0.5: an amount of 10.70 has a fraction of 0.70, so it rounds
            // up to 11 and the result is 0.30. An amount of 10.30 rounds down to 10, giving -0.30.
            // A fraction exactly at the limit rounds down.
            if (!isRoundPricing)
                return 0;
            decimal net = amount - discountAmount;
            decimal whole = Math.Floor(net);
            decimal rounded = net - whole > ThirdPartyCalculateRoundPrice ? whole + 1 : whole;
            return rounded - net;
        }
        #endregion staticOperation

        /// <summary>
        /// Adds the golf line of one group member of the current tee booking at its pax position,
        /// paid with the session's current payment method, as SetPaymentAmount does for a
        /// reservation member. The overwrite flags of the callers do not change the price here.
        /// </summary>
        private void SetPaymentFromTeeBookingGroupMemberOfCurrentTeeBooking(int teeBookingGroupMemberId, short noOfPaxSelected, bool isGuestVipLevelOverwrite, bool isThirdpartyOverwrite, int bookingPaxSelected)
        {
            // A member id that is not in the current tee booking adds nothing.
            var member = CurrentTeeSheet.CurrentTeeBooking.TeeBookingGroupMember.FirstOrDefault(m => m.ID == teeBookingGroupMemberId);
            if (member == null)
                return;
            StorageSession _session = StorageController.GetCurrentSession();
            // The member's price, or 0 when it has none, times the pax count, rounded to two
            // decimals. For example, a price of 45.5 with 2 pax gives 91.00.
            decimal amount = round(Convert.ToDecimal(member.Price ?? 0) * noOfPaxSelected);
            _session.OrdersList.Add(new global::POSApp.Models.OrderDetails
            {
                OrderDate = DateTime.Now,
                MenuPredefinedAmount = amount,
                ItemQuantity = noOfPaxSelected,
                OrderTypeId = (int)OrderType.Golf,
                MenuPredefindDescription = member.FirstName + " " + member.LastName,
                TaxInclusive = true,
                PaymentMethodlist = new List<PaymentMethodlist>()
                {
                    new PaymentMethodlist
                    {
                        // Needs at least one current payment method in the session, since the
                        // first one's id is read directly.
                        PaymentMethodId = _session.CurrentPaymentMethod.FirstOrDefault().PaymentMethodId,
                        CustomerPaid = amount,
                        CustomerPaidRounded = amount,
                        BalanceAmount = amount,
                        BookingPaxSelected = bookingPaxSelected
                    }
                }
            });
        }



        #region Taxoperation
        public decimal AddTaxCharge()
        {
            return 0;
        }
        public decimal RemoveTaxCharge()
        {
            return 0;
        }

        public decimal GetTaxCharge()
        {
            return 0;
        }

        public void CalculateCharges()
        {

        }

        #endregion Taxoperation

        #region OrderOperation
        /// <summary>
        /// Resets the register for a new sale. The session, the event guests, the ids and the tip
        /// are cleared, and the saved session is written back before the payment terminal is
        /// chosen. It then tells the payment screens to close and, when a tee sheet is open,
        /// reloads the booking's member into the session. The showMessage argument is not read
        /// here.
        /// </summary>
        public void StartOver(bool showMessage = false)
        {
            PaymentExtraInformation = null;
            StorageSession _session = StorageController.GetCurrentSession();
            _session.TipInformation = new TipInformation { CustomerHotel = null, CustomerName = null, TipAmount = 0 };
            if (CurrentTeeSheet != null)
            {
                CurrentTeeSheet.CurrentTeeBooking.GolfPaymentGroup = null;
            }
            _session.CurrentOrderDetails.Clear();
            _session.PaymentMethodSelectedLineNumberBeforeAddingPoint = null;
            _session.QrCodePayResponses = null;
            _session.IsTyroPaidSentToGateway = false;

            // Bookings are released only when the session still holds order lines. The location is
            // the tee sheet's, or else the venue's first tee location, together with the device's
            // lane.
            if (_session.OrdersList.Count > 0)
            {
                StoredProcedures.ReleaseBookingFromStartOverButton(CurrentTeeSheet != null ? CurrentTeeSheet.General.TeeLocationDescription : Common.VenueListResult.TeeLocation.FirstOrDefault()?.Description, Common.CurrentDevice.LaneId);
            }
            if (CurrentEventViewModel != null)
            {
                CurrentEventViewModel.EventAttachmentList?.Clear();
            }

            // This branch keeps the guest list and only unchecks each guest. The other branch
            // wipes every guest field and empties the list, but only when an event view is set,
            // and it always switches off the email receipt.
            if (!EventVMRenewalPossible && EventVMRenewalPossible2)
            {
                if (EventGuestInformation.Count > 0)
                {
                    foreach (GuestInformation g in EventGuestInformation)
                    {
                        g.CheckedIn = false;
                        g.Remarks = g.Remarks;
                    }
                }
            }
            else
            {

                if (EventVM != null)
                {
                    if (EventGuestInformation.Count > 0)
                    {
                        foreach (GuestInformation g in EventGuestInformation)
                        {
                            g.GuestNameIdentifier = null;
                            g.Remarks = null;
                            g.OptionGroupId = null;
                            g.MenuItemGroupId = null;
                            g.ModifierGroupId = null;
                            g.ModifierChoiceId = null;
                            g.CheckedIn = false;
                            g.GuestGroupNumberIdentifier = null;
                            g.EmailSent = false;
                            g.EnableEdit = true;
                        }
                        EventGuestInformation.Clear();
                    }
                }
                EmailReceipt = false;
            }

            PrintPreference = null;
            CompleteSale = false;
            StorageController.UpdateSession(_session);
            if (CategoryViewModelList != null)
                this.CategoryViewModelList.Clear();


            this.SeatId = 0;
            this.OrderMasterId = 0;
            TipValue = 0;
            PaymentMethodModel = null;

            // The terminal is chosen only when some payment method is still marked selected; the
            // last selected one decides that a choice is needed.
            var lastadded = PaymentMethodList.Where(p => p.Isselected == true).LastOrDefault();

            if (lastadded != null)
            {
                var selectforpayment = _tyroPaymentReference;
                // Peripherals are matched on "Title+Identifier" against the stored reference; only
                // the title of the match is kept. With no match, the first peripheral's title is
                // used, and that requires at least one peripheral.
                if (DataProvider.GetPosPeripheralsByPaymentTerminalSettingAndStore().Where(p => $"{p.Title}+{p.Identifier}" == selectforpayment).ToList().Count > 0)
                {
                    SelectedTyroPaymentMethodNameAndUniqueId = DataProvider.GetPosPeripheralsByPaymentTerminalSettingAndStore().Where(p => $"{p.Title}+{p.Identifier}" == selectforpayment).FirstOrDefault().Title;
                }
                else
                {
                    SelectedTyroPaymentMethodNameAndUniqueId = DataProvider.GetPosPeripheralsByPaymentTerminalSettingAndStore().FirstOrDefault().Title;
                }
            }
            //to close ui
            TransacionInfo(TipValue, SelectedTyroPaymentMethodNameAndUniqueId, "StartOver");

            //Event listener that clears the Skillpay payment results
            SeneyDBI.Instance.ClearResult();
            // The active booking's member and order id are written to the session and saved before
            // the main-member lookup runs, so the lookup's callback updates a session that already
            // holds them.
            if (CurrentTeeSheet != null)
            {
                _session.SearchedByMemberInfoId = CurrentTeeSheet.ActiveTeeBooking.MemberInfoId;
                _session.OrderMasterIdPosAPI = CurrentTeeSheet.ActiveTeeBooking.OrderMasterId;
                StorageController.UpdateSession(_session);
                SearchReservationMainMemberNameFromOrder(OrderMasterId, true);
            }
        }



        /// <summary>
        /// Tells the payment screens that the transaction stopped, so they close; the tip and the
        /// payment terminal left on the register go to the log with the caller's name.
        /// </summary>
        private void TransacionInfo(decimal tipAmount, string paymentTerminal, string source)
        {
            logger.Info($"{source}: tip {tipAmount}, payment terminal {paymentTerminal}");
            // Publishing false on the transaction-process event is the signal the payment screens
            // act on; nothing else is sent.
            ApplicationModules.EventBroadcastManager.Instance.EventAggregator.GetEvent<Events.TransactionProcessEvent>().Publish(false);
        }

        /// <summary>
        /// Looks up the main member of the reservation the order belongs to; with keepInSession
        /// the member also becomes the session's searched member.
        /// </summary>
        private void SearchReservationMainMemberNameFromOrder(long? orderMasterId, bool keepInSession)
        {
            // Runs when the server answers. A status other than OK or empty content leaves the
            // name and the session as they were. Property names in the record are matched without
            // regard to case.
            POSDataAccess.SearchReservationMainMemberNameFromOrder(orderMasterId, x =>
            {
                if (x.StatusCode != System.Net.HttpStatusCode.OK || string.IsNullOrEmpty(x.Content))
                    return;
                var record = Newtonsoft.Json.Linq.JObject.Parse(x.Content).GetValue("Record", StringComparison.OrdinalIgnoreCase) as Newtonsoft.Json.Linq.JObject;
                if (record == null)
                    return;
                // A record without MemberName sets the name to null; a record without MemberInfoId
                // puts null into the session.
                ReservationMainMemberName = (string)record.GetValue("MemberName", StringComparison.OrdinalIgnoreCase);
                RaisePropertyChanged("ReservationMainMemberName");
                if (keepInSession)
                {
                    StorageSession _session = StorageController.GetCurrentSession();
                    _session.SearchedByMemberInfoId = (long?)record.GetValue("MemberInfoId", StringComparison.OrdinalIgnoreCase);
                    StorageController.UpdateSession(_session);
                }
            });
        }
        #endregion OrderOperation
    }


    /// <summary>
    /// Plain data carried for a menu item selection; every member is an auto-property with no
    /// logic.
    /// </summary>
    public class SelectedMenuItemProperties
    {
        //Property for 2 balltour guest and solo guest

        public bool HasTwoBallTourEvent { get; set; }

        //Property that tells if order is 2BallTour
        public string appendStringForOrderType { get; set; }

        //property to store the value for all the menu        
        public IEnumerable<long?> TwoBallTourChoicedValues { get; set; }
        public IEnumerable<long?> TwoBallTourItemLevels { get; set; }

        //property that salves the choice for modification for first item choice is a 2balltour
        public long? firstMenuitemchoiceModificationGroup { get; set; }

        //Property that saves the 2nd Item
        public long2BallTourItems RepeatTwoBallTourItem { get; set; }

        public long2BallTourItems RepeatTwoBallTourItem2 { get; set; }
        public long? LevelToUseLimitQty { get; set; }

        public bool TwoBallTourChoicedMet { get; set; }

        //is code to indicate that if SeatCode exists Visitor Event exists
        public bool HasEvent { get; set; }

        public long? SelectedMenuItemId { get; set; }

        //code to overwrite codes for items with publicpolicy 39006
        public bool YuruPolicyActive { get; set; }
        public long? YuruMenuItemID { get; set; }

        public int? YuruObjectType { get; set; }
        public long? YuruObjectCode { get; set; }
        public int? YuruDetailLowerLimit { get; set; }
        public int? YuruDetailUpperLimit { get; set; }

    }



    /// <summary>
    /// MEF creates a new instance for each import because of the NonShared policy; the
    /// parameterless constructor serves that path.
    /// </summary>
    [Export(typeof(OrderRecallviewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class OrderRecallviewModel : ViewModelBase
    {

        #region constructor

        ObservableCollection<OrderDetails> _SearchResult;

        public delegate void OrderDelegate(long index);
        public OrderDelegate _callback;

        public delegate void OrderListDelegate(ObservableCollection<OrderDetails> searchResult);
        public OrderListDelegate _orderListDelegate;

        public string Barcode { get; set; }
        public string EmailMsg { get; set; }

        public double WindowHeight { get; set; }
        public double WindowWidth { get; set; }

        private OrderSearchView _view;

        public delegate void RecallCustomerCallBack(CustomerDetail id);
        public decimal BalBuy { get; set; }
        public OrderRecallviewModel()
        {

        }

        /// <summary>
        /// Opens the search window at 900 by 700 with an empty barcode and keeps the view for later
        /// use.
        /// </summary>
        public OrderRecallviewModel(OrderSearchView view)
        {
            WindowHeight = 700;
            WindowWidth = 900;
            Barcode = "";
            this._view = view;
        }

        #endregion constructor

        #region Properties
        /// <summary>
        /// The setter raises change notification, so a new result collection must be assigned as a
        /// whole for the grid to refresh.
        /// </summary>
        public ObservableCollection<OrderDetails> SearchResult
        {
            get
            {
                return this._SearchResult;
            }

            set
            {
                this._SearchResult = value;
                RaisePropertyChanged("SearchResult");

            }
        }
        #endregion Properties
    }
}

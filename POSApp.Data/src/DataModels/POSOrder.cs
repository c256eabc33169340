using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace POSApp.Data.DataModels
{
    public class POSOrder
    {
        public long ID { get; set; }
        /// <summary>
        /// A manager PIN kept on the order so later prompts can check it again.
        /// </summary>
        public string PinPassword { get; set; }
        public long CourseID { get; set; }
        /// <summary>
        /// Null for a primary order; a seat order holds its primary order's ID.
        /// </summary>
        public long? PrimaryOrderId { get; set; }
        public ObservableCollection<Tip> Tips { get; set; } = new ObservableCollection<Tip>();
        public List<PaymentDetails> PaymentList { get; set; }

        public Customer Customer { get; set; }
        public long? CustomerId { get; set; }
        public long? GolferID { get; set; }
        public string MemberShipID { get; set; }
        public string MembershipId { get; set; }
        public string CardType { get; set; }
        public string CardHolderName { get; set; }
        public string CardNumber { get; set; }
        public string DataType { get; set; }
        public bool Encrypted { get; set; }
        public string CustomerName { get; set; }
        public string TabName { get; set; }
        public string TableNumber { get; set; }
        public long? ParentId { get; set; }
        public int PositionInRegisterTabs { get; set; }
        public bool IsChecked { get; set; }
        public bool IsCompleted { get; set; }
        public bool IsDeleted { get; set; }
        public string PreparationInstructions { get; set; }
        public string PaymentType { get; set; }
        /// <summary>
        /// "None" or "All": whether tax, and service charge, are waived on the order.
        /// </summary>
        public string TaxExempt { get; set; }
        public string TaxExemptReason { get; set; }
        public string ServiceChargeExempt { get; set; }
        public decimal Discount { get; set; }
        public decimal CalculatedDiscount { get; set; }
        public string DiscountType { get; set; }
        public Settings.Discount SelectedDiscount { get; set; }
        public string PromoCodesV2 { get; set; }
        public long? PromoCodesV2Id { get; set; }
        public decimal? GrandTotal { get; set; }
        public decimal? TotalPaid { get; set; }
        public decimal PendingAmount { get; set; }
        public decimal OrderTip { get; set; }
        public decimal? WUHandlingFee { get; set; }
        public decimal? CreditReceivedAmount { get; set; }
        public decimal? DepositFeeAmount { get; set; }
        public long? TrackWithEventId { get; set; }
        public string CreditBookHoldingAccountVoucherNumber { get; set; }
        public long? CreditBookHoldingAccountVoucherId { get; set; }
        public bool IsCreditBookHoldingAccountPayment { get; set; }
        public bool IsCreditBookDistributionPayment { get; set; }
        public bool ISQuickPayFromTeeSheet { get; set; }
        public bool ISCashChargeNowPayment { get; set; }
        public bool ISGolfLeaguePrintRainCheck { get; set; }
        public bool TriggersFollowupCheckinOrder { get; set; }
        public bool IsFollowupLeagueCheckinAfterEventDepositOrder { get; set; }
        public bool IsUserIntenseTopaywithEventDeposit { get; set; }
        public bool hasWalletForOrder { get; set; }
        public bool isSelectedManualCardWithoutConvenienceFees { get; set; }
        public bool isSelectedCardConnectDebitCreditWithoutConvenienceFees { get; set; }
        public bool isSelectedCloverConnectDebitCreditWithoutConvenienceFees { get; set; }
        public bool isSelectedFirstPayDebitCreditWithoutConvenienceFees { get; set; }
        public bool isSelectedPOSLinkPaxsDebitCreditWithoutConvenienceFees { get; set; }
        public bool isSelectedSoundPaymentsDebitCreditWithoutConvenienceFees { get; set; }
        public OrderType OrderType { get; set; }
        public DiningTable DiningTable { get; set; }
        public DiningAreaTable DiningAreaTable { get; set; }
        public ReservedMembershipDetail ReservedMembershipDetail { get; set; }
        public CreateOrderResponseBody CreateOrderResponseBody { get; set; }
        public List<OrderCourseUser> OrderCourseUsers { get; set; } = new List<OrderCourseUser>();
        public List<POSApp.Models.OrderDetails> Items { get; set; } = new List<POSApp.Models.OrderDetails>();
        public ObservableCollection<Register.OrderSeats> OrderSeats { get; set; } = new ObservableCollection<Register.OrderSeats>();
        public List<TeeBooking> TeeBookings { get; set; } = new List<TeeBooking>();
        public List<TeeGroupBookingCheckin> TeeGroupBookingCheckins { get; set; } = new List<TeeGroupBookingCheckin>();
        public List<OrderLineItem> OrderLineItems { get; set; } = new List<OrderLineItem>();
        public List<Sales.OrderDetailMenuItem> OrderDetailMenuItems { get; set; }
        public List<POSApp.Models.ComboOrderDetail> Combos { get; set; }
        public List<Voucher> CreditVouchers { get; set; } = new List<Voucher>();
        public List<VoucherDeposit> VoucherDeposits { get; set; } = new List<VoucherDeposit>();
        public List<Member.MembershipPayment> MembershipIds { get; set; } = new List<Member.MembershipPayment>();
        public List<PunchCard> PunchCards { get; set; } = new List<PunchCard>();
        public List<PrepaidDeposit> PrepaidDeposits { get; set; }
        public List<Sales.PaymentMethods2> PaymentMethods2 { get; set; }
        public List<CompleteTransaction> CompleteTransactionList { get; set; }
        public List<OrderServiceCharge> OrderServiceCharges { get; set; }
        public List<OrderShippingCharge> OrderShippingCharges { get; set; }
        public List<POSApp.Models.OrderLineItemTax> OrderLineItemTaxes { get; set; }
        public List<OrderTax> OrderTaxes { get; set; }
        public List<BookingDetail> BookingDetails { get; set; }

        /// <summary>
        /// Display values of the register tab: the order number, the customer (or tab name) and
        /// the first employee on the order.
        /// </summary>
        public string VisibleID => ID > 0 ? ID.ToString() : string.Empty;

        public string VisibleCustomerName
        {
            get
            {
                if (Customer != null && (!string.IsNullOrWhiteSpace(Customer.FirstName) || !string.IsNullOrWhiteSpace(Customer.LastName)))
                {
                    return Customer.FirstName + " " + Customer.LastName;
                }
                if (!string.IsNullOrWhiteSpace(TabName))
                {
                    return TabName;
                }
                return !string.IsNullOrWhiteSpace(CustomerName) ? CustomerName : "Anonymous Guest";
            }
        }

        public string VisibleEmployeeName => OrderCourseUsers?.FirstOrDefault()?.UserName ?? string.Empty;

        /// <summary>
        /// Values of the discount type drop-down.
        /// </summary>
        public static class DiscountTypeValues
        {
            public const string Select = "Select Type";
        }
        /// <summary>
        /// The request that saves the order as it stands, before any payment.
        /// </summary>
        public CreateOrderRequestBody CreateOrderRequestForInitialSave()
        {
            var request = CreateOrderRequest();
            request.IsCompleted = false;
            return request;
        }

        public CreateOrderRequestBody CreateOrderRequest()
        {
            return new CreateOrderRequestBody
            {
                ID = ID,
                PrimaryOrderId = PrimaryOrderId,
                TabName = TabName,
                TableNumber = TableNumber,
                CustomerId = Customer?.CustomerId ?? CustomerId,
                GolferID = Customer?.GolferId ?? GolferID,
                Customer = Customer,
                IsCompleted = IsCompleted,
                IsArchived = IsArchived,
                GrandTotal = GrandTotal ?? 0,
                OrderCourseUsers = OrderCourseUsers,
                ItemsOrdered = Items.Select(item => new Sales.OrderDetailMenuItem
                {
                    ID = item.ID,
                    Title = item.Name,
                    MenuItemName = item.Name,
                    ItemType = "GF_OrderDetails",
                    MenuItem = new MenuComboItem { ID = item.CourseFoodItemDetailId, Price = item.IndivisualUnitPrice },
                    Quantity = item.ItemQuantity,
                    UnitPrice = (double)item.IndivisualUnitPrice,
                    UnitListPrice = (double)(item.UnitListPrice ?? 0),
                    Amount = item.SellingPrice,
                    DiscountAmount = item.DiscountAmount ?? 0,
                    TaxAmount = item.TaxAmount,
                    ServiceCharge = item.ServiceCharge,
                    LoyaltyPoint = item.LoyaltyPoint,
                    SelectedOptions = item.SelectedOptions?.ToList()
                }).Concat((OrderLineItems ?? new List<OrderLineItem>()).Select(line => new Sales.OrderDetailMenuItem
                {
                    ID = line.Id,
                    Title = line.Title,
                    ItemType = line.ItemType,
                    Item = line.Item as Sales.OrderedItem,
                    Quantity = line.Quantity,
                    UnitPrice = (double)line.UnitPrice,
                    UnitListPrice = (double)line.UnitListPrice,
                    Amount = line.Amount,
                    DiscountAmount = line.DiscountAmount,
                    TaxAmount = line.TaxAmount,
                    SelectedOptions = line.SelectedOptions
                })).ToList(),
                PaymentMethods2 = PaymentMethods2
            };
        }

        /// <summary>
        /// Saves the order on the server and takes the ID the server gives it.
        /// </summary>
        public Task<CreateOrderResponseBody> SaveForIdAsync(CreateOrderRequestBody request)
        {
            var completion = new TaskCompletionSource<CreateOrderResponseBody>();
            Repository.DataAccess.SubmitPosOrderAPI1(request, response =>
            {
                CreateOrderResponseBody body = null;
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    body = Newtonsoft.Json.JsonConvert.DeserializeObject<CreateOrderResponseBody>(response.Content);
                    if (body?.Record != null)
                    {
                        UpdateWithResponse(body.Record);
                    }
                }
                completion.SetResult(body);
            });
            return completion.Task;
        }

        /// <summary>
        /// Takes over what the server saved: the order ID, its customer ids, completion and
        /// payments.
        /// </summary>
        public void UpdateWithResponse(CreateOrderRequestBody record)
        {
            if (record == null)
            {
                return;
            }
            ID = record.ID;
            CustomerId = record.CustomerId;
            GolferID = record.GolferID;
            IsCompleted = record.IsCompleted;
            PaymentMethods2 = record.PaymentMethods2;
        }

        /// <summary>
        /// Takes over the order ID and payments of an order as the server returned it.
        /// </summary>
        public void UpdateWithResponse(Sales.OrderDetail order)
        {
            if (order == null)
            {
                return;
            }
            ID = order.ID;
            PaymentMethods2 = order.PaymentMethods2;
        }

        /// <summary>
        /// An order without a customer, or with a customer that has no id, is anonymous.
        /// </summary>
        public bool IsOrderAnonymous()
        {
            return Customer == null || (Customer.CustomerId <= 0 && Customer.GolferId <= 0);
        }
        public decimal? SubTotal { get; set; }
        public decimal? ServiceCharge { get; set; }
        /// <summary>
        /// The amount an event-id payment covers: the order's subtotal plus the given service charge.
        /// </summary>
        public decimal GetOrderSubTotalForEventId(double serviceCharge)
        {
            return SubTotal.GetValueOrDefault() + System.Convert.ToDecimal(serviceCharge);
        }
        public decimal OrderSubTotalForEventId => GetOrderSubTotalForEventId(System.Convert.ToDouble(ServiceCharge.GetValueOrDefault()));
        public decimal? Tax { get; set; }
        public string AuthorizeNetTransactionId { get; set; }
            /// <summary>
        /// Saves the order and takes back what the server saved. The course and the KDS flag are
        /// those of the register the order is saved from.
        /// </summary>
        public Task<CreateOrderResponseBody> SaveAndRefreshNG2Async(Record course, bool enableKDS)
        {
            return SaveForIdAsync(CreateOrderRequest());
        }

        /// <summary>
        /// Saves several orders (a table and its seats) together; the answers come back in the
        /// order of the list.
        /// </summary>
        public static Task<CreateOrderResponseBody[]> SaveAndRefreshMultipleNG2Async(List<POSOrder> orders, Record course, bool enableKDS)
        {
            return Task.WhenAll(orders.Select(o => o.SaveAndRefreshNG2Async(course, enableKDS)));
        }

        public static Task<CreateOrderResponseBody[]> SaveMultipleNGAsync(List<POSOrder> orders)
        {
            return Task.WhenAll(orders.Select(o => o.SaveForIdAsync(o.CreateOrderRequest())));
        }

        /// <summary>
        /// An archived order is kept on the server (it moves to the pull tabs) but no longer shows
        /// as an open tab.
        /// </summary>
        public bool IsArchived { get; set; }

        /// <summary>
        /// Marks every order archived and saves them together; the answers come back in the order
        /// of the list.
        /// </summary>
        public static Task<CreateOrderResponseBody[]> ArchiveMultipleAsync(List<POSOrder> orders)
        {
            foreach (var order in orders)
            {
                order.IsArchived = true;
            }
            return SaveMultipleNGAsync(orders);
        }

        /// <summary>
        /// The order's total without its tip, the amount tip suggestions are taken of; null when
        /// the order has no total yet.
        /// </summary>
        public decimal? AmountForTipSuggestion()
        {
            return GrandTotal.HasValue ? GrandTotal - OrderTip : null;
        }

        /// <summary>
        /// The order of the given ID as the server has it now (waits for the reply); null when it
        /// cannot be read.
        /// </summary>
        public static Sales.OrderDetail Get(long id)
        {
            var completion = new TaskCompletionSource<RestSharp.IRestResponse>();
            Repository.POSDataAccess.GetOrderDetails2(id.ToString(), r => completion.SetResult(r));
            var response = completion.Task.Result;
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                return null;
            }
            return Newtonsoft.Json.Linq.JObject.Parse(response.Content)["Record"]?["Order"]?.ToObject<Sales.OrderDetail>();
        }

        public bool TableManagementMenuVisible { get; set; }
        public bool IsCheckedSeat { get; set; }
            /// <summary>
        /// Whether the order holds any line: items, tee bookings, check-ins, vouchers, memberships,
        /// line items, deposits, punch cards or tips.
        /// </summary>
        public bool HasItems()
        {
            return (Items?.Count ?? 0) + (TeeBookings?.Count ?? 0) + (TeeGroupBookingCheckins?.Count ?? 0)
                + (CreditVouchers?.Count ?? 0) + (MembershipIds?.Count ?? 0) + (OrderLineItems?.Count ?? 0)
                + (VoucherDeposits?.Count ?? 0) + (PunchCards?.Count ?? 0) + (Tips?.Count ?? 0) > 0;
        }
        public string PriceOverrideString { get; set; }
        public long? RegisterGiftCardId { get; set; }
        public string RegisterGiftCardAmount { get; set; }
        public List<OrderServiceCharge> _onlyOrderServiceCharges { get; set; }
    }
}

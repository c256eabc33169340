/*
 * Declares the Prism event types that view models and windows use to exchange messages through an
 * event aggregator. Each class is a distinct key: GetEvent<T>() on an aggregator returns one
 * shared instance per type, and subscribers receive the payload given by the generic argument when
 * it is published. Most classes add nothing beyond that payload type. A few payment and voucher
 * events also declare settable properties such as Customer. These live on the shared event
 * instance rather than in the payload, so a subscriber sees whatever values were last set, and a
 * publisher has to set them before calling Publish.
 */
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.CRM;

namespace POSApp.Events
{
    using Data.DataModels;
    using Models;
    using Microsoft.Practices.Prism.Events;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Data.DataModels.Settings;
    using POSApp.Data.DataModels.EventManager;


    /// <summary>
    /// Has no members and no event base class, so it is not an event type that GetEvent can return.
    /// </summary>
    public class CompositEvents
    {
    }

    /// <summary>
    /// The payload is the chosen menu item.
    /// </summary>
    public class ItemSelectedEvent : CompositePresentationEvent<MenuItem>
    {
    }

    /// <summary>
    /// With an object payload, subscribers must cast it to whatever type the publisher sent.
    /// </summary>
    public class SelectedOrderChanged : CompositePresentationEvent<object>
    {
    }

    public class UpdateCustomerEvent : CompositePresentationEvent<CustomerProfile>
    {
    }

    public class UpdateCustomerWihMemberEvent : CompositePresentationEvent<CourseCustomerList>
    {
    }

    public class POSOrderSelectedEvent : CompositePresentationEvent<POSOrder>
    {
    }
    public class MoveAllItemsInOrderToAnotherEvent : CompositePresentationEvent<POSOrder>
    {
    }

    public class POSOrderPlacedSuccessfullyEvent : CompositePresentationEvent<POSOrder>
    {
    }

    public class UpdatedPOSOrderTeeBookingEvent : CompositePresentationEvent<POSOrder>
    {

    }
    public class DepartmentSelectedEvent : CompositePresentationEvent<Department>
    {
    }

    public class CategorySelectedEvent : CompositePresentationEvent<object>
    {
    }

    public class TopMenuSelectEvent : CompositePresentationEvent<TopMenuTab>
    {
    }

    public class ViewModelCommunicationEvent : CompositePresentationEvent<string>
    {
    }

    public class ViewModelCommunicationOtherEvent : CompositePresentationEvent<string>
    {

    }

    public class EditAppoinmentQuickPayEvent : CompositePresentationEvent<string>
    {
    }

    public class CustomeEditEvent : CompositePresentationEvent<object>
    {
    }

    /// <summary>
    /// A nullable bool payload lets a publisher send null as well as true or false; many refresh
    /// events below use this same payload type.
    /// </summary>
    public class RefreshBookingEvent : CompositePresentationEvent<bool?>
    {
    }

    /// <summary>
    /// The payload is a long, passed by value.
    /// </summary>
    public class SelectedOrderInSalesEvent : CompositePresentationEvent<long>
    {

    }

    public class NotifyToQuickMenuView : CompositePresentationEvent<MenuItem>
    {

    }

    /// <summary>
    /// Subscribers receive the new DateRange itself as the payload.
    /// </summary>
    public class ReportsDashBoardDateChangedEvent : CompositePresentationEvent<DateRange>
    {
    }

    public class NewOrdersAvailableEvent : CompositePresentationEvent<object>
    {
    }

    public class VoucherAddEvent : CompositePresentationEvent<Voucher>
    {
    }

    public class PunchCardAddEvent : CompositePresentationEvent<PunchCard>
    {
    }

    /// <summary>
    /// The payload is a whole collection of TeeSeason rather than a single item, so subscribers
    /// receive the collection in its sequence order.
    /// </summary>
    public class TeeTypeSequenceChangeEvent : CompositePresentationEvent<ObservableCollection<TeeSeason>>
    {
    }

    public class MembershipSettingSequenceChangeEvent : CompositePresentationEvent<ObservableCollection<MembershipClass>>
    {
    }

    public class MembershipIdAddEvent : CompositePresentationEvent<MembershipPayment>
    {
    }

    public class TransactionProcessEvent : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// Customer is stored on the shared event instance rather than in the MembershipPayment
    /// payload, so it keeps its value between publishes until it is set again.
    /// </summary>
    public class MembershipPaymentEvent : CompositePresentationEvent<MembershipPayment>
    {
        public GF_Customer Customer { get; set; }
    }

    public class TipAddEvent : CompositePresentationEvent<Tip>
    {

    }

    /// <summary>
    /// Like the other payment events here, it pairs an OrderLineItem payload with a Customer held
    /// on the event instance.
    /// </summary>
    public class GolfLeagueEventPayment : CompositePresentationEvent<OrderLineItem>
    {
        public GF_Customer Customer { get; set; }
    }

    /// <summary>
    /// Besides the single OrderLineItem payload, the event instance carries a list of line items
    /// and a flag for paying from the event deposit. All of these are shared state that every
    /// subscriber reads.
    /// </summary>
    public class GolfLeagueCheckinPayment : CompositePresentationEvent<OrderLineItem>
    {
        public GF_Customer Customer { get; set; }
        public List<OrderLineItem> OrderLineItems { get; set; }

        public bool IsPayFromEventDeposit { get; set; }
    }

    public class GolfEventPayment : CompositePresentationEvent<OrderLineItem>
    {
        public GF_Customer Customer { get; set; }
    }

    public class BanquetEventPayment : CompositePresentationEvent<OrderLineItem>
    {
        public GF_Customer Customer { get; set; }
    }
    /// <summary>
    /// The payload is a RegisterOtherEvent object.
    /// </summary>
    public class EventPaymentsEvent : CompositePresentationEvent<RegisterOtherEvent>
    {
    }

    public class EventTeeBookingAddCustomerClose : CompositePresentationEvent<bool?>
    {
    }

    public class EventRefreshInventoryMenuItems : CompositePresentationEvent<bool?>
    {
    }

    public class ArchiveOrderEvent : CompositePresentationEvent<CustomerOrder>
    {

    }

    public class VoidUpdatedOrderEvent : CompositePresentationEvent<CustomerOrder>
    {
    }

    public class TipUpdatedOrderEvent : CompositePresentationEvent<CustomerOrder>
    {
    }

    public class EventInsideSetting : CompositePresentationEvent<bool?>
    {

    }

    public class EventMenuItemUpdated : CompositePresentationEvent<bool?>
    {

    }

    public class EventApplicationMenusRefreshedFromRemote : CompositePresentationEvent<bool?>
    {

    }

    public class RegisterMenuItemRefresh : CompositePresentationEvent<bool?>
    {

    }

    public class EventClubVoucherTypeRefresh : CompositePresentationEvent<bool?>
    {

    }

    public class EventClubPunchCardTypesRefresh : CompositePresentationEvent<bool?>
    {

    }

    public class EventSearchMenuItem : CompositePresentationEvent<string>
    {

    }

    /// <summary>
    /// Customer and Vouchers sit on the event instance alongside the single Voucher payload.
    /// </summary>
    public class GolfLeagueVoucherEvent : CompositePresentationEvent<Voucher>
    {
        public GF_Customer Customer { get; set; }
        public ObservableCollection<Voucher> Vouchers { get; set; }
    }

    public class ReservationResourseTypeRefresh : CompositePresentationEvent<bool?>
    {
    }

    public class VenueTypeRefresh : CompositePresentationEvent<bool?>
    {

    }

    public class VenueTypeAndVenueRefresh : CompositePresentationEvent<bool?>
    {

    }

    /// <summary>
    /// Unlike the bool? refresh events, this one carries a string payload.
    /// </summary>
    public class ResevationTeeBookingRefreshEvent : CompositePresentationEvent<string>
    {
    }

    public class SaveOrderEvent : CompositePresentationEvent<POSOrder>
    {
    }

    public class VoucherDepositEvent : CompositePresentationEvent<VoucherDeposit>
    {
    }

    public class EventRateRefresh : CompositePresentationEvent<bool?>
    {
    }


    public class UpdateDiscountEvent : CompositePresentationEvent<Discount>
    {
    }

    public class RefreshLedgerEvent : CompositePresentationEvent<object>
    {
    }

    public class SavedWalletRefresh : CompositePresentationEvent<object>
    {
    }

    public class SwitchToTeeSheet : CompositePresentationEvent<object>
    {

    }

    public class SwitchToStarterTeeSheet : CompositePresentationEvent<object>
    {
    }

    /// <summary>
    /// These one-line events all carry a POSOrder. Because each is its own type, a subscriber to
    /// one never receives publishes of another.
    /// </summary>
    public class CustomerAssignEvent : CompositePresentationEvent<POSOrder> { }
    public class RenameTabEvent : CompositePresentationEvent<POSOrder> { }
    public class AddCardEvent : CompositePresentationEvent<POSOrder> { }
    public class ApplyPromoCodeEvent : CompositePresentationEvent<POSOrder> { }
    
    public class ViewCustomerProfileEvent : CompositePresentationEvent<POSOrder> { }
    public class EditTabTableEvent : CompositePresentationEvent<POSOrder> { }

    public class VenueCenterEvent : CompositePresentationEvent<string>
    {
    }

    public class TipSharingEvent : CompositePresentationEvent<object>
    {
    }

    public class RefreshActivities : CompositePresentationEvent<object>
    {
    }

    public class ReservationBookingUpdated : CompositePresentationEvent<object>
    {
    }

    /// <summary>
    /// Carries the updated TeeBooking, whereas ReservationBookingUpdated above sends only an
    /// object.
    /// </summary>
    public class ReservationBookingUpdatedOnRegisterOrder : CompositePresentationEvent<TeeBooking>
    {
    }

    public class ApplyPromoCodeDiscountToOrder : CompositePresentationEvent<POSOrder>
    {

    }
}

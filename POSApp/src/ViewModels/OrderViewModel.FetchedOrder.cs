/*
 * Rebuilds a working order from an order fetched from the server so it can be reopened at the
 * register. parentUpdate creates an empty order for a lead customer copied from the fetch. It then
 * walks the fetched seats, tee bookings, group check-ins and punch cards, pricing each one and
 * attaching a tee-time inventory item where a course food item is linked. Fetched discounts are
 * turned back into percentages and reapplied so the totals recompute. Only after these changes are
 * the collections and the "GF_OrderDetails" lines copied onto the new order, which is returned.
 */
using POSApp.Data.DataModels;
using POSApp.Models;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data;
using POSApp.ViewModels.Payment;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using POSApp.Data.DataModels.Register;
using POSApp.Helpers;
using POSApp.Services;

namespace POSApp.ViewModels
{
	public partial class OrderViewModel : POSApp.ViewModels.Payment.PaymentBaseViewModel, IPartImportsSatisfiedNotification
	{
		/// <summary>
		/// Returns the rebuilt order. The fetched order's TeeBookings, TeeGroupBookingCheckins and
		/// PunchCards are read without null checks, so the fetch must supply them, even if empty.
		/// Its seats and items may be null.
		/// </summary>
		public async Task<POSApp.Data.DataModels.POSOrder> parentUpdate(POSApp.Data.DataModels.Sales.OrderDetail order)
		{
			POSApp.Data.DataModels.POSOrder po = null;
			POSApp.Data.DataModels.Customer cus_details = order.Customer;
			// The lead customer is always created, even when the fetch has no customer, so a
			// discount rule can still be attached and CreateNewOrderWithoutAdding always gets a
			// customer.
			POSApp.Data.DataModels.Customer leadCustomer = new POSApp.Data.DataModels.Customer();
			if (cus_details != null)
			{
				leadCustomer.CustomerId = cus_details.CustomerId;
				long? golferId = order?.GolferID;
				// A missing golfer id becomes 0.
				leadCustomer.GolferId = golferId.GetValueOrDefault();
				leadCustomer.FirstName = cus_details.FirstName;
				leadCustomer.LastName = cus_details.LastName;
				leadCustomer.MobileNo = cus_details.MobileNo;
				leadCustomer.Email = cus_details.Email;
				leadCustomer.Gender = cus_details.Gender;
			}
			if (order.CustomerDiscountRule != null)
			{
				leadCustomer.CustomerDiscountRule = order.CustomerDiscountRule;
			}
			// The new order is created before any of the fetched collections are adjusted. Those
			// collections are attached only at the end of the method.
			po = await CreateNewOrderWithoutAdding(leadCustomer, null, null, null);
			if (order.OrderSeats != null && order.OrderSeats.Count > 0)
			{
				using (IEnumerator<POSApp.Data.DataModels.Register.OrderSeats> enumerator = order.OrderSeats.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						POSApp.Data.DataModels.Register.OrderSeats os = enumerator.Current;
						POSApp.Data.DataModels.Customer cs = os.Customer;
						// Each seat gets a fresh Customer carrying only the identity and contact
						// fields copied below. A seat with no customer ends up with an empty
						// Customer object, not null.
						os.Customer = new POSApp.Data.DataModels.Customer();
						if (cs != null)
						{
							os.Customer.CustomerId = cs.CustomerId;
							os.Customer.FirstName = cs.FirstName;
							os.Customer.LastName = cs.LastName;
							os.Customer.MobileNo = cs.MobileNo;
							os.Customer.Email = cs.Email;
							os.Customer.Gender = cs.Gender;
						}
					}
				}
			}
			if (order.TeeBookings.Count > 0)
			{
				using (List<POSApp.Data.DataModels.TeeBooking>.Enumerator enumerator2 = order.TeeBookings.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						POSApp.Data.DataModels.TeeBooking teeBooking = enumerator2.Current;
						using (List<POSApp.Data.DataModels.TeeBookingGroupMember>.Enumerator enumerator3 = teeBooking.TeeBookingGroupMember.GetEnumerator())
						{
							while (enumerator3.MoveNext())
							{
								POSApp.Data.DataModels.TeeBookingGroupMember teeBookingGroupMember = enumerator3.Current;
								// Only the first slot of a booking is used for the start time, end
								// time and resource, so each booking needs at least one slot. The
								// end time string is parsed as a TimeSpan and passed as the slot
								// duration.
								string teeTime = teeBooking.TeeBookingSlots.FirstOrDefault<POSApp.Data.DataModels.TeeBookingSlot>().StartTime;
								TimeSpan slotDuration = TimeSpan.Parse(teeBooking.TeeBookingSlots.FirstOrDefault<POSApp.Data.DataModels.TeeBookingSlot>().EndTime);
								long? resourceId = teeBooking.TeeBookingSlots.FirstOrDefault<POSApp.Data.DataModels.TeeBookingSlot>().ReservationResourceId;
								// A resource id above zero routes pricing through the reservation
								// price lookup. A null or zero id uses the course price lookup for
								// the booking's CourseId instead.
								if (resourceId.GetValueOrDefault() > 0L & resourceId != null)
								{
									await GetReservationCustomerPrice((teeBookingGroupMember.CustomerId != null) ? teeBookingGroupMember.CustomerId.Value : 0, resourceId, teeBooking.TeeDate, teeTime, slotDuration, teeBooking.Holes, teeBookingGroupMember);
								}
								else
								{
									await GetCustomerPrice(teeBookingGroupMember.CustomerId, teeBooking.TeeDate, teeBooking.Holes, teeBookingGroupMember, teeTime, Convert.ToInt64(teeBooking.CourseId));
								}
								// The rack rate id wins when present. Otherwise the class rule id
								// is used to pick a plan from the prices just loaded for this
								// member.
								var id = (teeBookingGroupMember.RACKRateId == null) ? teeBookingGroupMember.ClassRuleId : teeBookingGroupMember.RACKRateId;
								teeBookingGroupMember.SelectedCustomerPricingPlans = teeBookingGroupMember.CustomerPricingPlans.Where(plan => IsMatchingPricingPlan(plan, id)).FirstOrDefault<POSApp.Data.DataModels.PriceInfo>();
								// Missing discount selections default to "0" to apply and to the
								// first entry of ItemDiscountPercentList to show. A discount
								// computed below overwrites both.
								teeBookingGroupMember.SelectedDiscoutToBeApplied = ((teeBookingGroupMember.SelectedDiscoutToBeApplied == null) ? "0" : teeBookingGroupMember.SelectedDiscoutToBeApplied);
								teeBookingGroupMember.SelectedDiscoutToBeShown = ((teeBookingGroupMember.SelectedDiscoutToBeShown == null) ? ItemDiscountPercentList.FirstOrDefault<string>() : teeBookingGroupMember.SelectedDiscoutToBeShown);
								POSApp.Data.DataModels.PriceInfo selectedCustomerPricingPlans = teeBookingGroupMember.SelectedCustomerPricingPlans;
								int? planFoodItemId = selectedCustomerPricingPlans?.CourseFoodItemId;
								bool hasFoodItem;
								if (planFoodItemId == null)
								{
									hasFoodItem = false;
								}
								else
								{
									selectedCustomerPricingPlans = teeBookingGroupMember.SelectedCustomerPricingPlans;
									int? foodItemId = selectedCustomerPricingPlans?.CourseFoodItemId;
									hasFoodItem = (foodItemId.GetValueOrDefault() > 0 & foodItemId != null);
								}
								// Only a selected plan whose CourseFoodItemId is above zero yields
								// an inventory item. A missing plan, a null id or a zero id clears
								// TeeTimeInventory further down.
								if (hasFoodItem)
								{
									// The item is built for one unit at the member's price. The
									// "web" flag compares BookingSource without regard to case, so
									// a null BookingSource would throw here.
									teeBookingGroupMember.TeeTimeInventory = AddTeeTimeInventory2(Convert.ToInt64(teeBookingGroupMember.SelectedCustomerPricingPlans.CourseFoodItemId), 1, teeBookingGroupMember.SelectedCustomerPricingPlans, teeBookingGroupMember.Price, teeBooking.BookingSource.ToLower().Equals("web"));
									// With no discount on the fetch, the new inventory item is
									// kept as built and the member's prices are left untouched.
									if (Convert.ToDecimal(teeBookingGroupMember.DiscountAmount) > 0m)
									{
										double? amountDue = teeBookingGroupMember.Price * 1.0;
										decimal percentToBeDeducted;
										// The fetched discount amount becomes a percent of the
										// price. For example, a price of 80 with a discount of 20
										// gives 25.00. A zero price gives 0 percent. A null price
										// makes the share null, which Convert.ToDecimal turns into
										// 0.
										if (!(amountDue.GetValueOrDefault() == 0.0 & amountDue != null))
										{
											double disAmount = Convert.ToDouble(teeBookingGroupMember.DiscountAmount);
											double? discountShare = disAmount / amountDue;
											double? discountPercent = discountShare * 100.0;
											percentToBeDeducted = Math.Round(Convert.ToDecimal(discountPercent), 2, MidpointRounding.AwayFromZero);
										}
										else
										{
											percentToBeDeducted = 0m;
										}
										ApplyDiscountToTeeTimeInventory(teeBookingGroupMember.TeeTimeInventory, percentToBeDeducted, teeBooking.BookingSource.ToLower().Equals("web"));
										// Combo option unit prices and total prices are summed
										// separately. Unit prices feed the member's UnitPrice and
										// totals feed UnitListPrice.
										decimal? comboSum = (from s in teeBookingGroupMember.TeeTimeInventory.ComboOrderDetails
											select s.SelectedOptions.Sum((POSApp.Data.DataModels.MenuOption a) => a.UnitPrice)).Sum();
										decimal comboAttachedOptinCartItemTotalUnitprice = comboSum.GetValueOrDefault();
										comboSum = (from s in teeBookingGroupMember.TeeTimeInventory.ComboOrderDetails
											select s.SelectedOptions.Sum((POSApp.Data.DataModels.MenuOption a) => a.TotalPrice)).Sum();
										decimal comboAttachedOptinCartItemTotalPrice = comboSum.GetValueOrDefault();
										teeBookingGroupMember.DiscountAmount = new double?(Convert.ToDouble(teeBookingGroupMember.TeeTimeInventory.DiscountAmount));
										// UnitPrice is rebuilt from the discounted item: its
										// selling price plus its own option unit prices plus the
										// combo option unit prices, rounded to two places away
										// from zero.
										teeBookingGroupMember.UnitPrice = new double?(Math.Round(Convert.ToDouble(teeBookingGroupMember.TeeTimeInventory.SellingPrice + ((from s in teeBookingGroupMember.TeeTimeInventory.SelectedOptions
											select s.UnitPrice).Sum() + comboAttachedOptinCartItemTotalUnitprice)), 2, MidpointRounding.AwayFromZero));
										decimal? optionListPrice = teeBookingGroupMember?.TeeTimeInventory?.SelectedOptions.Sum((POSApp.Data.DataModels.MenuOption s) => s.Price);
										// UnitListPrice uses the item's list price plus the option
										// list prices and combo option totals, so it stays
										// undiscounted.
										teeBookingGroupMember.UnitListPrice = new double?(Math.Round(Convert.ToDouble(teeBookingGroupMember.TeeTimeInventory.UnitListPrice.GetValueOrDefault() + (optionListPrice.GetValueOrDefault() + comboAttachedOptinCartItemTotalPrice)), 2, MidpointRounding.AwayFromZero));
										// The applied value keeps two decimals, while the shown
										// value is rounded to a whole percent with "%". For
										// example, 12.5 is shown as "13%".
										teeBookingGroupMember.SelectedDiscoutToBeApplied = Math.Round(percentToBeDeducted, 2, MidpointRounding.AwayFromZero).ToString();
										teeBookingGroupMember.SelectedDiscoutToBeShown = Math.Round(percentToBeDeducted, MidpointRounding.AwayFromZero).ToString() + "%";
									}
								}
								else
								{
									teeBookingGroupMember.TeeTimeInventory = null;
								}
							}
						}
					}
				}
			}
			// Group check-ins are priced per booked player from the group booking's pricing
			// option, not through the customer price lookups.
			if (order.TeeGroupBookingCheckins.Count > 0)
			{
				foreach (POSApp.Data.DataModels.TeeGroupBookingCheckin teeGroupBookingCheckin in order.TeeGroupBookingCheckins)
				{
					long? courseFoodItemId = teeGroupBookingCheckin.CourseFoodItemId;
					if (courseFoodItemId != null)
					{
						courseFoodItemId = teeGroupBookingCheckin.CourseFoodItemId;
						if (courseFoodItemId.GetValueOrDefault() > 0L & courseFoodItemId != null)
						{
							// The matching pricing option is copied into a PriceInfo by a JSON
							// round trip, so only properties with the same JSON names carry over.
							// If no option matches, this yields null and the check-in is left as fetched.
							POSApp.Data.DataModels.PriceInfo d = JsonConvert.DeserializeObject<POSApp.Data.DataModels.PriceInfo>(JsonConvert.SerializeObject(teeGroupBookingCheckin.TeeGroupBooking.TeeGroupBookingPricingOptions.Where((POSApp.Data.DataModels.TeeGroupBookingPricingOption x) =>
							{
								long optionId = x.ID;
								long? teeGroupBookingPricingOptionId = teeGroupBookingCheckin.TeeGroupBookingPricingOptionId;
								return optionId == teeGroupBookingPricingOptionId.GetValueOrDefault() & teeGroupBookingPricingOptionId != null;
							}).FirstOrDefault<POSApp.Data.DataModels.TeeGroupBookingPricingOption>()));
							if (d == null)
							{
								continue;
							}
							// The inventory item is built for the number of players at the
							// option's per-player price.
							teeGroupBookingCheckin.TeeTimeInventory = AddTeeTimeInventory2(Convert.ToInt64(teeGroupBookingCheckin.CourseFoodItemId), teeGroupBookingCheckin.Players, d, new double?(Convert.ToDouble(d.Price)), false);
							double? optionPrice = teeGroupBookingCheckin.TeeGroupBooking.TeeGroupBookingPricingOptions.Where((POSApp.Data.DataModels.TeeGroupBookingPricingOption x) =>
							{
								long optionId = x.ID;
								long? teeGroupBookingPricingOptionId = teeGroupBookingCheckin.TeeGroupBookingPricingOptionId;
								return optionId == teeGroupBookingPricingOptionId.GetValueOrDefault() & teeGroupBookingPricingOptionId != null;
							}).FirstOrDefault<POSApp.Data.DataModels.TeeGroupBookingPricingOption>()?.Price;
							// The expected full price is the option price times the players. For
							// example, 50 × 4 = 200. With a fetched Total of 150, the gap of 50 is
							// treated as a discount.
							double players = (double)teeGroupBookingCheckin.Players;
							double? groupPrice = optionPrice * players;
							decimal basePrice = Convert.ToDecimal(groupPrice);
							// When the Total equals or exceeds the full price, the item and the
							// check-in's amounts stay as built.
							decimal feeAmount = basePrice - teeGroupBookingCheckin.Total;
							if (feeAmount > 0m)
							{
								decimal percentToBeDeducted = 0m;
								decimal baseAmount = Convert.ToDecimal(basePrice);
								// Continuing the example, 50 / 200 × 100 gives 25.00 percent. A
								// zero base is guarded and gives 0.
								percentToBeDeducted = ((baseAmount == 0m) ? 0m : Math.Round(Convert.ToDecimal(feeAmount / baseAmount * 100m), 2, MidpointRounding.AwayFromZero));
								ApplyDiscountToTeeTimeInventory(teeGroupBookingCheckin.TeeTimeInventory, percentToBeDeducted, false);
								decimal? comboSum = (from s in teeGroupBookingCheckin.TeeTimeInventory.ComboOrderDetails
									select s.SelectedOptions.Sum((POSApp.Data.DataModels.MenuOption a) => a.TotalPrice)).Sum();
								decimal comboAttachedOptinCartItemTotalPrice = comboSum.GetValueOrDefault();
								comboSum = teeGroupBookingCheckin.TeeTimeInventory.DiscountAmount;
								teeGroupBookingCheckin.DiscountAmount = comboSum.GetValueOrDefault();
								decimal? optionListPrice = teeGroupBookingCheckin?.TeeTimeInventory?.SelectedOptions.Sum((POSApp.Data.DataModels.MenuOption s) => s.Price);
								// Total is recomputed from the discounted selling price plus
								// option list prices and combo option totals, rounded to two
								// places.
								teeGroupBookingCheckin.Total = Math.Round(teeGroupBookingCheckin.TeeTimeInventory.SellingPrice + (optionListPrice.GetValueOrDefault() + comboAttachedOptinCartItemTotalPrice), 2, MidpointRounding.AwayFromZero);
								teeGroupBookingCheckin.SelectedDiscoutToBeApplied = Math.Round(percentToBeDeducted, 2, MidpointRounding.AwayFromZero).ToString();
								teeGroupBookingCheckin.SelectedDiscoutToBeShown = Math.Round(percentToBeDeducted, MidpointRounding.AwayFromZero).ToString() + "%";
							}
						}
					}
				}
			}
			// Each punch card rate with a course food item above zero gets an inventory item
			// priced at the rate. Every other rate has its item cleared.
			if (order.PunchCards.Count > 0)
			{
				using (List<POSApp.Data.DataModels.PunchCard>.Enumerator enumerator4 = order.PunchCards.GetEnumerator())
				{
					while (enumerator4.MoveNext())
					{
						POSApp.Data.DataModels.PunchCard punchCard = enumerator4.Current;
						using (List<POSApp.Data.DataModels.PunchCardRate>.Enumerator enumerator5 = punchCard.PunchCardRates.GetEnumerator())
						{
							while (enumerator5.MoveNext())
							{
								POSApp.Data.DataModels.PunchCardRate punchCardRate = enumerator5.Current;
								long? courseFoodItemId = punchCardRate.CourseFoodItemId;
								if (courseFoodItemId != null)
								{
									courseFoodItemId = punchCardRate.CourseFoodItemId;
									if (courseFoodItemId.GetValueOrDefault() > 0L & courseFoodItemId != null)
									{
										POSApp.Data.DataModels.PriceInfo punchCardPrice = new POSApp.Data.DataModels.PriceInfo
										{
											Price = Convert.ToDouble(punchCardRate.Rate)
										};
										// The item is built through the shared OrderViewModel held
										// by ApplicationData, not through this instance.
										OrderViewModel orderViewModel = ApplicationData.Instance.OrderViewModel;
										long foodItemId = Convert.ToInt64(punchCardRate.CourseFoodItemId);
										int? quantity = punchCardRate.Quantity;
										// A missing quantity counts as 1.
										punchCardRate.TeeTimeInventory = orderViewModel.AddTeeTimeInventory2(foodItemId, quantity.GetValueOrDefault(1), punchCardPrice, new double?(Convert.ToDouble(punchCardRate.Rate)), false);
										// Skips the clearing step below, which is reached only
										// when there is no usable food item id.
										continue;
									}
								}
								punchCardRate.TeeTimeInventory = null;
							}
						}
					}
				}
			}
			// The order starts out deleted. It becomes live only when the payment is "Pending",
			// the status is "A" and the order is not archived.
			po.IsDeleted = true;
			if (order.PaymentStatus == "Pending" && order.Status == "A" && !order.IsArchived)
			{
				po.IsDeleted = false;
			}
			// Copies the remaining fetched fields onto the order before its collections are filled
			// in.
			po.UpdateWithResponse(order);
			// The fetched lines, seats, bookings, check-ins and punch cards come onto the reopened tab.
			po.Items.AddRange((order.ItemsOrdered ?? new List<POSApp.Data.DataModels.Sales.OrderDetailMenuItem>()).Where(line => line.ItemType == "GF_OrderDetails").Select(line => new POSApp.Models.OrderDetails
			{
				ID = (int)line.ID,
				Name = line.MenuItemName ?? line.Title,
				CourseFoodItemDetailId = (int)(line.MenuItem?.ID ?? 0),
				ItemQuantity = line.Quantity,
				IndivisualUnitPrice = (decimal)line.UnitPrice,
				IndivisualSellingPrice = (decimal)line.UnitPrice,
				UnitListPrice = (decimal)line.UnitListPrice,
				SellingPrice = line.Amount,
				DiscountAmount = line.DiscountAmount,
				TaxAmount = line.TaxAmount,
				TaxGroup = FindCourseMenuItem(line.MenuItem?.ID ?? 0)?.TaxGroup,
				ServiceCharge = line.ServiceCharge,
				LoyaltyPoint = line.LoyaltyPoint,
				SelectedOptions = new System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.MenuOption>(line.SelectedOptions ?? new List<POSApp.Data.DataModels.MenuOption>())
			}));
			// Seats, bookings, check-ins and punch cards are added as the same objects adjusted
			// above, so the rebuilt prices and inventory items go with them.
			order.OrderSeats?.ForEach(po.OrderSeats.Add);
			po.TeeBookings.AddRange(order.TeeBookings);
			po.TeeGroupBookingCheckins.AddRange(order.TeeGroupBookingCheckins);
			po.PunchCards.AddRange(order.PunchCards);
			return po;
		}

		/// <summary>
		/// A plan matches the member's rack rate, or class rule when there is no rack rate.
		/// </summary>
		private bool IsMatchingPricingPlan(POSApp.Data.DataModels.PriceInfo plan, int? id)
		{
			return plan.RACKRateId == id;
		}
	}
}

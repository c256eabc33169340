/*
 * Prints one punch card receipt for each distinct punch card rate used by the members of the tee
 * bookings in printData. For each member, it loads prices and then picks the pricing plan that
 * matches the member's rate or class rule. It also sets the shared currentstartername field and
 * collects any positive punch card rate id. After all bookings are walked, duplicates are dropped
 * and a new PrintReciept is built from each rate's details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using POSApp.Data;
using POSApp.Data.DataModels;

namespace POSApp
{
	public partial class PrintReciept
	{
		private async void PrintPunchCardReceipts()
		{
			List<long> punchCardRateIds = new List<long>();
			foreach (TeeBooking teeBooking in printData.TeeBookings)
			{
				// Guest numbering restarts for every booking and counts only members without a
				// name.
				int guestNumber = 0;
				// The first member is treated as the booker, so each booking needs at least one
				// member or the index throws.
				TeeBookingGroupMember firstMember = teeBooking.TeeBookingGroupMember[0];
				string bookerName = (string.IsNullOrEmpty(firstMember.FirstName) ? string.Empty : firstMember.FirstName) + " " + (string.IsNullOrEmpty(firstMember.LastName) ? string.Empty : firstMember.LastName);
				bookerName = bookerName.Trim();
				foreach (TeeBookingGroupMember member in teeBooking.TeeBookingGroupMember)
				{
					// Every member takes the times and resource of the booking's first slot.
					string startTime = teeBooking.TeeBookingSlots.FirstOrDefault().StartTime;
					TimeSpan endTime = TimeSpan.Parse(teeBooking.TeeBookingSlots.FirstOrDefault().EndTime);
					long? reservationResourceId = teeBooking.TeeBookingSlots.FirstOrDefault().ReservationResourceId;
					// A positive reservation resource id selects reservation pricing; otherwise
					// pricing comes from the course.
					if (reservationResourceId.GetValueOrDefault() > 0 && reservationResourceId.HasValue)
					{
						int customerId = member.CustomerId ?? 0;
						await ApplicationData.Instance.OrderViewModel.GetReservationCustomerPrice(customerId, reservationResourceId, teeBooking.TeeDate, startTime, endTime, teeBooking.Holes, member);
					}
					else
					{
						await ApplicationData.Instance.OrderViewModel.GetCustomerPrice(member.CustomerId, teeBooking.TeeDate, teeBooking.Holes, member, startTime, Convert.ToInt64(teeBooking.CourseId));
					}
					// The rack rate takes priority over the class rule when both are set.
					int? pricingPlanId = member.RACKRateId ?? member.ClassRuleId;
					// If no plan matches, this is null and the member adds no punch card rate.
					member.SelectedCustomerPricingPlans = member.CustomerPricingPlans.Where((PriceInfo b) => b.PricingPlanId == pricingPlanId).FirstOrDefault();
					currentstartername = (string.IsNullOrEmpty(member.FirstName) ? string.Empty : member.FirstName) + " " + (string.IsNullOrEmpty(member.LastName) ? string.Empty : member.LastName);
					currentstartername = currentstartername.Trim();
					if (string.IsNullOrEmpty(currentstartername))
					{
						guestNumber++;
						if (string.IsNullOrEmpty(bookerName))
						{
							currentstartername = "Guest " + guestNumber;
						}
						else
						{
							// For example, with booker "Ann Lee" and two nameless members, this
							// gives "Ann Lee - Guest 1" and then "Ann Lee - Guest 2".
							currentstartername = bookerName + " - Guest " + guestNumber;
						}
					}
					if (member?.SelectedCustomerPricingPlans?.PunchCardRateId != null)
					{
						long? punchCardRateId = member?.SelectedCustomerPricingPlans?.PunchCardRateId;
						if (punchCardRateId.GetValueOrDefault() > 0 && punchCardRateId.HasValue)
						{
							punchCardRateIds.Add(member.SelectedCustomerPricingPlans.PunchCardRateId.GetValueOrDefault());
						}
					}
				}
			}
			// Members who share a rate would otherwise cause the same punch card receipt to print
			// more than once.
			punchCardRateIds = punchCardRateIds.Distinct().ToList();
			foreach (long punchCardRateId in punchCardRateIds)
			{
				new PrintReciept(PunchCard.DetailsForRate(punchCardRateId));
			}
		}
	}
}

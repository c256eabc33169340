/*
 * Builds the starter screen's list of appointments from the day's tee booking slots, plus the
 * small helpers that derive display values for each appointment. CreateAppointmentsFront walks the
 * slots, copies member and first-booking data into a new starterCustomAppt, and reads the day's
 * full slot list from ApplicationData.Instance to pair slots that share a booking into a tee turn.
 * It then calls the Get* helpers, which read only fields already set on the appointment, so they
 * must run after those assignments. Each call replaces FrontTeeBookings with a freshly built list.
 */
namespace POSApp.ViewModels
{
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using POSApp.ApplicationModules.Logging;
    using POSApp.Data.DataModels;
    using POSApp.Notations;
    using Telerik.Windows.Controls;
    using RestSharp;
    using System;
    using System.Windows;
    using Telerik.Windows.Controls.ScheduleView;
    using System.Collections.Generic;
    using System.Windows.Controls;
    using System.ComponentModel.Composition;
    using System.Windows.Threading;
    using System.Linq;
    using System.Globalization;
    using System.Text;

    public partial class StarterViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Shows the payment status only when it holds a real value: null, blank or the PENDING
        /// value give Collapsed, and any other string, such as a paid status, gives Visible.
        /// </summary>
        public Visibility GetPaymentStatusVisibility(starterCustomAppt bkng)
        {
            // This starting value is overwritten on both branches below, so it never reaches the
            // return by itself.
            Visibility visibility = Visibility.Collapsed;
            if (string.IsNullOrWhiteSpace(bkng.PaymentStatus) || bkng.PaymentStatus == TeeBookingPaymentStatus.PENDING)
            {
                visibility = Visibility.Collapsed;
            }
            else
            {
                visibility = Visibility.Visible;
            }

            return visibility;
        }

        /// <summary>
        /// Picks the cart marker colour, with an assigned cart taking precedence over a riding
        /// class. White means at least one member has a cart number; grey means no cart number but
        /// some member's ClassName contains "Ride" (a case-sensitive match); otherwise Transparent.
        /// Example: members with CartNumber "" and ClassName "Ride 18" give "#808080".
        /// </summary>
        public string GetCartColor(starterCustomAppt bkng)
        {
            var list = bkng.MemBerList;

            // The Where has already dropped empty cart numbers, so this test is true exactly when
            // at least one member has a non-empty cart number.
            if (!string.IsNullOrEmpty(list.Where(y => !string.IsNullOrEmpty(y.CartNumber)).Select(x => x.CartNumber).FirstOrDefault()))
            {
                return "#FFFFFF";
            }
            else if ((list.Where(y => y.ClassName.Contains("Ride")).Select(x => x).FirstOrDefault()) != null)
            {
                return "#808080";
            }

            return "Transparent";
        }

        /// <summary>
        /// Visible under the same two conditions that give GetCartColor a non-transparent colour,
        /// so the icon and its colour stay in step; a null member list collapses the icon.
        /// </summary>
        public Visibility GetCartVisibility(starterCustomAppt bkng)
        {
            if (bkng.MemBerList == null)
            {
                return Visibility.Collapsed;
            }
            var list = bkng.MemBerList;
            // Both lookups return null only when no member has a non-empty cart number and no
            // ClassName contains "Ride".
            if (list.Where(y => !string.IsNullOrEmpty(y.CartNumber)).Select(x => x.CartNumber).FirstOrDefault() == null && list.Where(y => y.ClassName.Contains("Ride")).Select(x => x).FirstOrDefault() == null)
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        public Visibility GetTeeTurnVisibility(starterCustomAppt bkng)
        {
            // IsTeeTurn is set by CreateAppointmentsFront before this helper is called, so the
            // icon follows the tee-turn pairing worked out there.
            if (bkng.IsTeeTurn)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// Turns the Hole string into a label. Null, blank or "0" give an empty string, "9" and
        /// "18" give the configured UI value plus " Holes", and any other value, such as "27", also
        /// ends empty because holeNum is never set. Hole comes from the first booking's Holes, or
        /// is empty when the slot has no booking.
        /// </summary>
        public string GetTeeTurnHole(starterCustomAppt bkng)
        {
            if (bkng.Hole == null)
            {
                return string.Empty;
            }

            var holeNum = string.Empty;
            var strHoleNum = bkng.Hole.ToString();
            if (string.IsNullOrWhiteSpace(strHoleNum))
            {
                return string.Empty;
            }

            if (strHoleNum == "0")
            {
                return string.Empty;
            }
            if (strHoleNum == "9")
            {
                holeNum = ApplicationData.Instance.NineUiValue + " Holes";
            }

            if (strHoleNum == "18")
            {
                holeNum = ApplicationData.Instance.EighteenUiValue + " Holes";
            }

            return holeNum;
        }

        /// <summary>
        /// Builds the "name, count" summary in three cases. If the first member is anonymous and
        /// there is a primary reservation, it uses the organiser of the slot holding that
        /// reservation ("Guest of Last First, 2 Golfers"), falling back to this group's
        /// ClassOrRack. If the organiser is anonymous, it gives "ClassOrRack,2 Golfers". Otherwise
        /// it gives the organiser's "Last First, 2 Golfers", or null when no member is the
        /// organiser.
        /// </summary>
        public string GetPlayersCountandName(starterCustomAppt bkng)
        {
            try
            {
                int count = bkng.MemBerList.Count();
                // Example: three members give "3 Golfers".
                string countText = count.ToString() + (count <= 1 ? " Golfers" : " Golfers");
                var organizerMemeber = bkng.MemBerList.Where(member => member.IsOrganiser).FirstOrDefault();
                var teeBookingSlot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots;
                if (bkng.MemBerList.FirstOrDefault().IsAnonymous)
                {
                    if (bkng.PrimaryReservationId != null)
                    {
                        TeeBookingGroupMember memberGuest = null;
                        // Scans every slot of the day. When several slots carry the primary
                        // reservation id, the organiser from the last matching slot wins, and a
                        // match without an organiser resets memberGuest to null.
                        foreach (var item in teeBookingSlot)
                        {
                            if (
                               (item.TeeBooking.Where(x => x.Id == bkng.PrimaryReservationId)).FirstOrDefault() != null)
                            {
                                memberGuest = (item.TeeBookingGroupMember.Where(y => y.IsOrganiser)).FirstOrDefault();
                            }
                        }

                        // Needs at least one name part. A null part concatenates as empty, e.g.
                        // LastName "Smith" with FirstName null gives "Guest of Smith , 2 Golfers".
                        if (memberGuest != null && (memberGuest.LastName != null || memberGuest.FirstName != null))
                        {
                            return memberGuest != null ? "Guest of " + memberGuest.LastName + " " + memberGuest.FirstName + ", " + countText : null;
                        }
                        else
                        {
                            return !string.IsNullOrEmpty(organizerMemeber.ClassOrRack) ? organizerMemeber.ClassOrRack + "," + countText : string.Empty;
                        }
                    }
                }

                // Reached when the first member is not anonymous, or when an anonymous group has
                // no primary reservation id.
                if (organizerMemeber != null && organizerMemeber.IsAnonymous)
                {
                    return !string.IsNullOrEmpty(organizerMemeber.ClassOrRack) ? organizerMemeber.ClassOrRack + "," + countText : string.Empty;
                }

                return organizerMemeber != null ? organizerMemeber.LastName + " " + organizerMemeber.FirstName + ", " + countText : null;
            }
            catch (Exception)
            {
            }

            // Only reached after an exception in the try block, which is discarded without
            // logging.
            return string.Empty;
        }

        /// <summary>
        /// Assembles multi-line detail text, one AppendLine per item: member names (only when the
        /// first member is not anonymous), check-in status, payment status, the first booking's
        /// total, notes, the cart list, and for a tee turn a line naming the earliest slot's hole
        /// group and start time. Any exception is logged and yields an empty string.
        /// </summary>
        public string GetSubjectText(starterCustomAppt bkng, TeeBookingSlot slotItem, List<TeeBookingSlot> existTeeTurnSlot)
        {
            try
            {
                StringBuilder subject = new StringBuilder();
                string nameString = "";
                // Names are joined by single spaces with no separator between members, e.g. "Ann
                // Lee Bob Ray" for two players.
                for (int j = 0; j < slotItem.TeeBookingGroupMember.Count(); j++)
                {
                    if (nameString != "")
                    {
                        nameString = nameString + " " + slotItem.TeeBookingGroupMember[j].FirstName + " " + slotItem.TeeBookingGroupMember[j].LastName;
                    }
                    else
                    {
                        nameString = slotItem.TeeBookingGroupMember[j].FirstName + " " + slotItem.TeeBookingGroupMember[j].LastName;
                    }
                }

                if (slotItem.TeeBookingGroupMember.Count > 0 && slotItem != null && slotItem.TeeBookingGroupMember?.First().IsAnonymous == false)
                {
                    subject.AppendLine("Name:" + nameString);
                }
                subject.AppendLine("Status: " + bkng.Status);
                subject.AppendLine("Payment Status: " + bkng.PaymentStatus);
                // Only the first booking's total is shown, even when the slot holds several
                // bookings.
                if (slotItem.TeeBooking.Count > 0)
                {
                    subject.AppendLine("Total:$" + slotItem.TeeBooking.FirstOrDefault().BookingTotal.ToString());
                }

                if (bkng.Notes != null)
                {
                    subject.AppendLine("Notes:" + bkng.Notes);
                }

                if (!string.IsNullOrWhiteSpace(bkng.CartNumber))
                {
                    subject.AppendLine("Cart Number:" + bkng.CartNumber);
                }

                // existTeeTurnSlot arrives sorted latest start first, so LastOrDefault is the
                // earliest slot of the booking. Example: slots at 08:00 and 10:15 give " at 08:00
                // AM", with that slot's hole group upper-cased.
                if (bkng.IsTeeTurn)
                {
                    var teeTurnWhiteSpacing = "(Blocked Turn Time from the " + existTeeTurnSlot.LastOrDefault().HoleGroup.ToUpper() +
                        " at " + Convert.ToDateTime(existTeeTurnSlot.LastOrDefault().StartTime).ToString("hh:mm tt", CultureInfo.InvariantCulture) + ")";

                    subject.AppendLine(teeTurnWhiteSpacing);
                }

                return subject.ToString();
            }
            catch (Exception ex)
            {
                ApplicationLogger.Error(ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// Rebuilds FrontTeeBookings from scratch, one entry per slot that has at least one group
        /// member; slots with no members are skipped.
        /// </summary>
        private void CreateAppointmentsFront(List<TeeBookingSlot> dataItem)
        {
            // A new list is assigned on each call, so appointments from a previous date or refresh
            // are dropped rather than merged.
            FrontTeeBookings = new List<starterCustomAppt>();
            foreach (TeeBookingSlot item in dataItem)
            {
                var starterTeeBooking = new starterCustomAppt();
                // Slots with no group members produce no appointment at all.
                if (item.TeeBookingGroupMember.Count() > 0)
                {
                    starterTeeBooking.Subject = "Information";
                    starterTeeBooking.PlayerName = item.TeeBookingGroupMember.First().FirstName + " " + item.TeeBookingGroupMember.First().LastName;
                    starterTeeBooking.PlayerEmail = item.TeeBookingGroupMember.First().Email;
                    starterTeeBooking.PlayerMobile = item.TeeBookingGroupMember.First().MobileNo;
                    starterTeeBooking.ID = item.ID;
                    starterTeeBooking.ClassTypeColor = item.TeeBookingGroupMember.First().ClassTypeColor;
                    starterTeeBooking.StarterTime = item.StarterCheckTime;
                    // ph is used only as a presence check. If any front resource type has a
                    // resource named by the FrontImplementation setting, the appointment is placed
                    // on that resource; otherwise it has no resource.
                    ResourceType ph = FrontResourceTypes.Where(x => x.Resources.Any(y => y.ResourceName == ApplicationData.Instance.Settings.FrontImplementation)).FirstOrDefault();
                    starterTeeBooking.PrimaryReservationId = item.TeeBooking.FirstOrDefault()?.PrimaryReservationId;
                    if (ph != null)
                    {
                        starterTeeBooking.Resources.Add(new Resource(ApplicationData.Instance.Settings.FrontImplementation, "FrontCommon"));
                    }

                    // The first booking supplies status, payment and id. With no booking these
                    // become empty strings or id 0, which GetPaymentStatusVisibility then treats
                    // as blank.
                    starterTeeBooking.Status = item.TeeBooking.Count > 0 ? item.TeeBooking.First().CheckInStatus : string.Empty;
                    starterTeeBooking.PaymentStatus = item.TeeBooking.Count > 0 ? item.TeeBooking.First().PaymentStatus : string.Empty;
                    starterTeeBooking.TeeBookingId = item.TeeBooking.Count > 0 ? item.TeeBooking[0].Id : 0;
                    // A "Web" source is shown as "Online"; any other source is copied unchanged.
                    if(item.TeeBooking.Count > 0 && item.TeeBooking[0].BookingSource == "Web")
                    {
                        starterTeeBooking.BookingSource = "Online";
                    }
                    else
                    {
                        starterTeeBooking.BookingSource = item.TeeBooking.Count > 0 ? item.TeeBooking[0].BookingSource : string.Empty;
                    }
                    starterTeeBooking.OrderId = item.TeeBooking == null || item.TeeBooking.Count <= 0 ? (long?)null : item.TeeBooking.First().OrderId;
                    starterTeeBooking.Orderdate = item.TeeBooking != null && item.TeeBooking.Count > 0 ? item.TeeBooking.First().Orderdate : string.Empty;
                    starterTeeBooking.CreatedDate = item.TeeBooking == null || item.TeeBooking.Count <= 0 ? (DateTime?)null : item.TeeBooking.First().CreatedAt;
                    var cartList = "";
                    // Joins members' non-empty cart numbers with commas, e.g. "12", "" and "15"
                    // become "12,15". The CartNumber set inside the loop is replaced by the full
                    // list right after it.
                    for (int i = 0; i < item.TeeBookingGroupMember.Count(); i++)
                    {
                        if (!string.IsNullOrEmpty(item.TeeBookingGroupMember[i].CartNumber))
                        {
                            if (cartList == "")
                            {
                                cartList = item.TeeBookingGroupMember[i].CartNumber;
                            }
                            else
                            {
                                cartList = cartList + "," + item.TeeBookingGroupMember[i].CartNumber;
                                starterTeeBooking.CartNumber = item.TeeBookingGroupMember[i].CartNumber == null ? "?" : item.TeeBookingGroupMember[i].CartNumber;
                            }
                        }
                    }

                    starterTeeBooking.CartNumber = cartList;
                    // StartTime and EndTime are time-of-day strings anchored on the selected date,
                    // e.g. "07:30:00" becomes SelectedDate at 07:30. A string TimeSpan.Parse
                    // rejects throws out of this method, since there is no catch here.
                    starterTeeBooking.Start = SelectedDate.Date.Add(TimeSpan.Parse(item.StartTime));
                    starterTeeBooking.End = SelectedDate.Date.Add(TimeSpan.Parse(item.EndTime));
                    starterTeeBooking.Hole = item.TeeBooking.Count > 0 ? item.TeeBooking.First().Holes.ToString() : string.Empty;
                    starterTeeBooking.HoleGroup = item.HoleGroup;
                    starterTeeBooking.Notes = item.TeeBooking != null && item.TeeBooking.Count > 0 ? item.TeeBooking.First().Notes : string.Empty;
                    starterTeeBooking.BookingClerkName = item.TeeBooking != null && item.TeeBooking.Count > 0 ? item.TeeBooking.First().BookingClerkName : string.Empty;
                    string nameString = "";
                    starterTeeBooking.AppointmentDate = SelectedDate.Date;
                    starterTeeBooking.MemBerList = item.TeeBookingGroupMember;
                    for (int j = 0; j < item.TeeBookingGroupMember.Count(); j++)
                    {
                        if (nameString != "")
                        {
                            nameString = nameString + " " + item.TeeBookingGroupMember[j].FirstName + " " + item.TeeBookingGroupMember[j].LastName;
                        }
                        else
                        {
                            nameString = item.TeeBookingGroupMember[j].FirstName + " " + item.TeeBookingGroupMember[j].LastName;
                        }
                    }

                    starterTeeBooking.TeeBookingRepetitionRule = item.TeeBookingRepetitionRule;
                    starterTeeBooking.IsVirtual = item.IsVirtual;

                    //Tee Turn
                    var teeBookingSlots = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.Where(x => item.TeeBooking.Count > 0 ? x.TeeBooking.FirstOrDefault()?.Id == item.TeeBooking[0].Id : x.ID == item.ID).OrderByDescending(s => Convert.ToDateTime(s.StartTime).TimeOfDay).ToList();

                    // Pairs slots of one booking into a tee turn. The query above gathers every
                    // slot of the day matched by the first booking id, or by slot ID when this
                    // slot has no booking, latest start first. If the first and last entries share
                    // a time of day, all start times are equal, so the order falls back to ID
                    // descending.
                    if (Convert.ToDateTime(teeBookingSlots.FirstOrDefault().StartTime).TimeOfDay == Convert.ToDateTime(teeBookingSlots.LastOrDefault().StartTime).TimeOfDay)
                    {
                        teeBookingSlots = teeBookingSlots.OrderByDescending(s => s.ID).ToList();
                    }

                    // Only the first entry of a group of two or more (latest start, or highest ID
                    // on a tie) is flagged as the turn. Example: slots at 08:00 (ID 5) and 10:15
                    // (ID 9) make the 10:15 appointment the turn, and the 08:00 one gets false.
                    if (teeBookingSlots.Count() > 1 && teeBookingSlots.FirstOrDefault().ID == starterTeeBooking.ID)
                    {
                        starterTeeBooking.IsTeeTurn = true;
                    }
                    else
                    {
                        starterTeeBooking.IsTeeTurn = false;
                    }

                    // In a multi-slot group, the turn slot's check-in fills TurnStarterChecinTime
                    // and the other slot's fills StarterChecinTime. Times are parsed as "HH:mm:ss"
                    // and shown as "h:mm tt", e.g. "14:05:00" becomes "2:05 PM". A missing time
                    // shows "-" and enables the matching check-in action.
                    if (teeBookingSlots.Count() > 1)
                    {
                        var turnTeeBooking = teeBookingSlots.FirstOrDefault();
                        TeeBookingSlot secondTeeBooking;
                        if (turnTeeBooking.StarterCheckTime != null)
                        {
                            DateTime dateTime = DateTime.ParseExact(turnTeeBooking.StarterCheckTime, "HH:mm:ss", CultureInfo.InvariantCulture);
                            var starterTurncheckinTime = dateTime.ToString("h:mm tt");

                            starterTeeBooking.TurnStarterChecinTime = starterTurncheckinTime;
                            starterTeeBooking.StarterCheckedInIconVisibility = Visibility.Visible;
                        }
                        else
                        {
                            starterTeeBooking.TurnStarterChecinTime = "-";
                            starterTeeBooking.IsStarterCheckinTurnEnable = true;
                        }

                        // With three or more slots this takes the next entry in sorted order, i.e.
                        // the next-latest slot.
                        secondTeeBooking = teeBookingSlots.FirstOrDefault(x => x.ID != turnTeeBooking.ID);
                        if (secondTeeBooking.StarterCheckTime != null)
                        {
                            DateTime dateTime1 = DateTime.ParseExact(secondTeeBooking.StarterCheckTime, "HH:mm:ss", CultureInfo.InvariantCulture);
                            var starterncheckinTime = dateTime1.ToString("h:mm tt");

                            starterTeeBooking.StarterChecinTime = starterncheckinTime;
                            starterTeeBooking.StarterCheckedInIconVisibility = Visibility.Visible;
                        }
                        else
                        {
                            starterTeeBooking.StarterChecinTime = "-";
                            starterTeeBooking.IsStarterCheckinEnable = true;
                        }

                        // The end time comes from the turn slot, not from the slot being built.
                        if (turnTeeBooking.HoleGroupEndTime != null)
                        {
                            DateTime dateTime = DateTime.ParseExact(turnTeeBooking.HoleGroupEndTime, "HH:mm:ss", CultureInfo.InvariantCulture);
                            var starterendTime = dateTime.ToString("h:mm tt");
                            starterTeeBooking.StarterEndTime = starterendTime;
                        }
                        else
                        {
                            starterTeeBooking.StarterEndTime = "-";
                            starterTeeBooking.IsStarterCheckinEndEnable = true;
                        }

                        // When both slots are checked in, the double-check icon replaces the
                        // single one set above.
                        if (turnTeeBooking.StarterCheckTime != null && secondTeeBooking.StarterCheckTime != null)
                        {
                            starterTeeBooking.StarterDoubleCheckedInIconVisibility = Visibility.Visible;
                            starterTeeBooking.StarterCheckedInIconVisibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        // Single-slot booking: a recorded check-in shows the double-check icon
                        // directly, and the single icon is left unset.
                        if (item.StarterCheckTime == null)
                        {
                            starterTeeBooking.StarterChecinTime = "-";
                            starterTeeBooking.IsStarterCheckinEnable = true;
                        }
                        else
                        {
                            DateTime dateTime = DateTime.ParseExact(item.StarterCheckTime, "HH:mm:ss", CultureInfo.InvariantCulture);
                            var starterncheckinTime = dateTime.ToString("h:mm tt");
                            starterTeeBooking.StarterChecinTime = starterncheckinTime;
                            starterTeeBooking.StarterDoubleCheckedInIconVisibility = Visibility.Visible;
                        }

                        if (item.HoleGroupEndTime == null)
                        {
                            starterTeeBooking.StarterEndTime = "-";
                            starterTeeBooking.IsStarterCheckinEndEnable = true;
                        }
                        else
                        {
                            DateTime dateTime = DateTime.ParseExact(item.HoleGroupEndTime, "HH:mm:ss", CultureInfo.InvariantCulture);
                            var starterendTime = dateTime.ToString("h:mm tt");
                            starterTeeBooking.StarterEndTime = starterendTime;
                        }
                    }

                    // Rebuilt here because GetSubjectText reads status, payment, notes, cart list
                    // and IsTeeTurn, all set above. The sorted teeBookingSlots is passed so the
                    // turn line can name the earliest slot.
                    starterTeeBooking.Subject = GetSubjectText(starterTeeBooking, item, teeBookingSlots);
                    starterTeeBooking.GetAllEvent = EventAggregator;

                    // These helpers read only fields already assigned on the appointment.
                    // GetPlayersCountandName also needs MemBerList and PrimaryReservationId, and
                    // GetTeeTurnVisibility needs IsTeeTurn from the pairing above.
                    starterTeeBooking.ExclamationiconVisibility = GetExclamationiconVisibility(starterTeeBooking);
                    starterTeeBooking.ClockiconVisibility = GetClockiconVisibility(starterTeeBooking);
                    starterTeeBooking.TwocirclingarrowsVisibility = GetTwoCirclingArrowsnVisibility(starterTeeBooking);
                    starterTeeBooking.NoteIconVisibility = GetNoteIconVisibility(starterTeeBooking);
                    starterTeeBooking.PaymentStatusVisibility = GetPaymentStatusVisibility(starterTeeBooking);
                    starterTeeBooking.CartColor = GetCartColor(starterTeeBooking);
                    starterTeeBooking.CartVisibility = GetCartVisibility(starterTeeBooking);
                    starterTeeBooking.TeeTurnVisibility = GetTeeTurnVisibility(starterTeeBooking);
                    starterTeeBooking.TeeTurnHoles = GetTeeTurnHole(starterTeeBooking);
                    starterTeeBooking.PlayersCountAndName = GetPlayersCountandName(starterTeeBooking);

                    // Only slots that passed the member check reach the list, so its length can be
                    // smaller than dataItem's.
                    FrontTeeBookings.Add(starterTeeBooking);
                }
            }
        }
    }
}

/*
 * Static helpers for the register that read shared state from ApplicationData.Instance: the
 * selected course, the current terminal, the settings, and the tee bookings loaded for a date. The
 * payment helpers pick a card account from the course's account lists, choosing between an account
 * bound to this terminal and a club-wide one whose TerminalId is null. GetActiveReader and
 * IsReaderOnline call those lookups, try the swipe-enabled CloverConnectAccount first, and fall
 * back to the CardConnectAccount. The rest covers tee-booking lookups, yearly date windows, size
 * and number conversions, and teesheet resource names taken from SettingsV2.
 */
using Microsoft.Practices.Prism.Regions;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.DataAccessHelper;
using POSApp.ViewModels;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Models
{
    /// <summary>
    /// Almost every member is static and reads the ApplicationData singleton.
    /// TeeTimeInventoryGreaterThanRate is the only instance method, so it needs a CommonFunctions
    /// object.
    /// </summary>
    public class CommonFunctions
    {
        /// <summary>
        /// The payment method whose API name (its Description, e.g. "cardconnect") is the given
        /// payment type; null for a type the register does not know.
        /// </summary>
        public static POSApp.Common.PaymentMethodEnum? GetPaymentMethod(string paymentType)
        {
            // Each enum value's description is compared with the text by exact, case-sensitive
            // equality, and the first match in declaration order is returned.
            foreach (POSApp.Common.PaymentMethodEnum method in Enum.GetValues(typeof(POSApp.Common.PaymentMethodEnum)))
            {
                if (POSApp.Common.EnumDetails.GetEnumDescription(method) == paymentType)
                    return method;
            }
            return null;
        }

        /// <summary>
        /// Returns true only when some slot flagged IsVirtual holds a booking with this id; a
        /// matching booking in a non-virtual slot does not count.
        /// </summary>
        public static bool IsBookingVirtual(long teeBookingId)
        {
            try
            {
                 bool isVirtual = false;
                // Any null link in the chain of response, record or slot list skips the scan, so
                // the result stays false; the scan visits every slot and never stops early.
                ApplicationData.Instance.TeeBookingsOnDateResponse?.Record?.TeeBookingSlots?.ForEach(slot =>
                {
                    if (slot.IsVirtual && slot.TeeBooking.ToList().Where(x => x.Id == teeBookingId).Count() > 0)
                    {
                        isVirtual = true;

                    }
                });
                return isVirtual;

            }
            catch (Exception ex)
            {
                // Any exception during the scan ends in false, so callers cannot tell an error
                // apart from a booking that is not virtual.
                var message=ex.Message;
                return false;
            }



        }

        /// <summary>
        /// Finds the first slot that holds a booking with this id and returns a tee date, or null
        /// when no slot holds it or any lookup throws.
        /// </summary>
        public static DateTime? GetBookingTeeDate(long teeBookingId)
        {
            try
            {
                DateTime? GetDate = null;
                var teeslot=ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.Where(x=>x.TeeBooking.FirstOrDefault(t=>t.Id == teeBookingId) !=null).FirstOrDefault();
                if (teeslot !=null)
                {
                    // The date is read from the first booking in that slot, which need not be the
                    // booking whose id matched.
                    GetDate= teeslot.TeeBooking.FirstOrDefault().TeeDate;
                }
                return GetDate;

            }
            catch (Exception ex)
            {
                var message = ex.Message;
                return null;
            }



        }


        /// <summary>
        /// Drops a virtual booking from both the bookings list and the slots list of the loaded
        /// response; a null id changes nothing. It does not catch exceptions, so a null response or
        /// record throws to the caller.
        /// </summary>
        public static void RemoveVirtualTeeBookingFromList(long? teeBookingRepetitionId)
        {
            if (teeBookingRepetitionId != null)
            {
                // Only a booking flagged IsVirtual with the given id is removed; a real booking
                // with the same id stays.
                var TeeBooking = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookings.Where(x => x.IsVirtual && x.Id == teeBookingRepetitionId).FirstOrDefault();
                if (TeeBooking != null)
                {
                    ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookings.Remove(TeeBooking);
                }

                // A slot is removed only when it is virtual and its first booking carries the id;
                // a slot where the id sits later in the list is kept.
                var teeslot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.ToList().Where(slot => slot.IsVirtual && slot.TeeBooking.FirstOrDefault()?.Id == teeBookingRepetitionId).FirstOrDefault();
                if (teeslot != null)
                {

                    ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.Remove(teeslot);
                }
            }
         

        }

        public static bool IsEmailValid(string emailaddress)
        {
            try
            {
                // MailAddress throws FormatException for text that is not an address, and
                // ArgumentException for null or empty text. Only those exceptions are turned into false.
                var m = new System.Net.Mail.MailAddress(emailaddress);

                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }


        public static decimal ConvertTokiloBytes(long bytes) 
            {
            // The division is done in decimal and Math.Round uses banker's rounding to two places.
            // For example, 1536 bytes gives 1.5 and 1000 bytes gives 0.9765625, which rounds to
            // 0.98.
            return Math.Round((decimal)bytes / 1024, 2);

                }

        public static decimal ConvertToMegaBytes(long bytes)
        {
           
            // Divides by 1024 twice. For example, 1,500,000 bytes gives 1.430511…, which rounds to
            // 1.43.
            return Math.Round((decimal)bytes / 1024 / 1024, 2);

        }

        /// <summary>
        /// Any text that is neither null nor empty counts as valid; its digits and format are not
        /// checked.
        /// </summary>
        public static bool IsValidPhoneNumber(string strPhone)
        {
            if (!string.IsNullOrEmpty(strPhone))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only a COMBO item can give true. Its non-green-fee parts are summed (each part's Amount
        /// plus its menu option prices), and the total is compared with the rate.
        /// </summary>
        public bool TeeTimeInventoryGreaterThanRate(MenuItem menuItem, decimal rate)
        {
            List<MenuItem> menu = new List<MenuItem>();
            // Combo parts are matched against every menu item across all menus and subcategories
            // of the selected course, by CourseFoodItemDetailID.
            var courseItems = ApplicationData.Instance.SelectedCourse.Menus;
            bool TeeTimeInventoryGreaterThanRate = false;


            if (menuItem != null)
            {
                if (menuItem?.InventoryType == "COMBO")
                {

                    var ItemIds = menuItem.ComboInventoryDetails.Select(s => s.CourseFoodItemDetailId);

                    var comboitems = courseItems
                        .SelectMany(x => x.SubCategory)
                        .SelectMany(s => s.MenuItems)
                        .Where(s => ItemIds.Contains(s.CourseFoodItemDetailID));

                    var greenFeesID = comboitems.Where(s => s.InventorySubType == "GREEN FEES" ).Select(a => a.CourseFoodItemDetailID);

                    // The option sum can be null, hence the ?? 0 below. For example, a green fee
                    // part of 40 is skipped, and a cart part with Amount 15 and an option priced 5
                    // makes a total of 20, so a rate of 18 gives true and a rate of 20 gives
                    // false.
                    var sumComboMenuOptions = menuItem.ComboInventoryDetails.Where(a=> !greenFeesID.Contains(a.CourseFoodItemDetailId)).Sum(s => s.MenuOption.Sum(b => b.Price));
                    decimal sumComboAmount = menuItem.ComboInventoryDetails.Where(a => !greenFeesID.Contains(a.CourseFoodItemDetailId)).Sum(s => s.Amount);

                    decimal totalSum = (sumComboMenuOptions ?? 0) + sumComboAmount;


                    // The comparison is strict, so a total equal to the rate returns false.
                    if (totalSum> rate)
                    {
                        TeeTimeInventoryGreaterThanRate = true;
                    }
                }
            }
            return TeeTimeInventoryGreaterThanRate;

        }

        /// <summary>
        /// Chooses the CardConnectAccount for a sale. If some account carries this terminal's id
        /// and the terminal-specific setting is on, it takes the club account for this terminal.
        /// Otherwise it takes the club-wide account whose TerminalId is null. It returns null when
        /// the course has no accounts.
        /// </summary>
        public static CardConnectAccount GetCardConnectAccountForSale()
        {
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // With no current terminal, Convert.ToInt64 of a null Id gives 0.
            long terminalId = Convert.ToInt64(ApplicationData.Instance.CurrentTerminal?.Id);
            CardConnectAccount account = null;
            if (ApplicationData.Instance.SelectedCourse != null && ApplicationData.Instance.SelectedCourse.CardConnectAccounts != null &&
                ApplicationData.Instance.SelectedCourse.CardConnectAccounts.Count > 0)
            {
                if (ApplicationData.Instance.SelectedCourse.CardConnectAccounts?.Where(a => a.TerminalId == terminalId)?.Count() > 0)
                {
                    // A null setting counts as off, so the club-wide account is used even though a
                    // terminal-bound one exists.
                    if (ApplicationData.Instance.Settings.TerminalSpecificCardConnectIntegration != null &&
                                 Convert.ToBoolean(ApplicationData.Instance.Settings.TerminalSpecificCardConnectIntegration))
                    {
                        account = ApplicationData.Instance.SelectedCourse.CardConnectAccounts
                            .Where(x =>
                                x.ClubId == clubId &&
                                x.TerminalId == terminalId)
                                .FirstOrDefault();

                    }
                    else
                    {
                        account = ApplicationData.Instance.SelectedCourse.CardConnectAccounts
                            .Where(x =>
                                x.ClubId == clubId &&
                                x.TerminalId == null)
                                .FirstOrDefault();
                    }
                }
                else
                {
                    account = ApplicationData.Instance.SelectedCourse.CardConnectAccounts
                        .Where(x => x.ClubId == clubId && x.TerminalId == null)
                        .FirstOrDefault();
                }



            }
            return account;

        }

        /// <summary>
        /// The club-wide CardConnectAccount (TerminalId null) for the selected club, whatever the
        /// terminal.
        /// </summary>
        public static CardConnectAccount GetCardConnectAccountForClub()
        {
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            CardConnectAccount account = null;
            if (ApplicationData.Instance.SelectedCourse != null && ApplicationData.Instance.SelectedCourse.CardConnectAccounts != null &&
                ApplicationData.Instance.SelectedCourse.CardConnectAccounts.Count > 0)
            {
                account = ApplicationData.Instance.SelectedCourse.CardConnectAccounts
                        .Where(x => x.ClubId == clubId && x.TerminalId == null)
                        .FirstOrDefault();
            }
            return account;

        }

        /// <summary>
        /// Builds a suffix such as " - Clover, HSN &lt;device id&gt;" to append to a label. A
        /// swipe-enabled Clover account with a device id wins; otherwise a CardConnect account with
        /// an HSN is used; otherwise the text is empty.
        /// </summary>
        public static string GetActiveReader()
        {
            try
            {
                CardConnectAccount CardConnectAccount = CommonFunctions.GetCardConnectAccountForSale();

                var CloverConnectAccount = CommonFunctions.GetCloverConnectAccountForSale();
                string readerName = "";
                // A Clover account without UseSwipe, or with an empty device id, falls through to
                // the CardConnect check.
                if (CloverConnectAccount != null && CloverConnectAccount?.UseSwipe == true)
                {
                    if (CloverConnectAccount?.XCloverDeviceId != "" && CloverConnectAccount?.XCloverDeviceId != null)
                    {
                        readerName = " - Clover, HSN " + CloverConnectAccount?.XCloverDeviceId;
                        return readerName;
                    }
                }

                if (CardConnectAccount != null)
                {
                    if (CardConnectAccount?.HSN != "" && CardConnectAccount?.HSN != null)
                    {
                        readerName = " - CardConnect, HSN " + CardConnectAccount?.HSN;
                    }
                }

                return readerName;
            }
            catch (Exception ex)
            {
                // An exception from either account lookup also gives an empty suffix.
                return "";
            }
        }
        
        /// <summary>
        /// Uses the same priority as GetActiveReader but makes a live call to the chosen device:
        /// Welcome for Clover, Connect for CardConnect.
        /// </summary>
        public static bool IsReaderOnline()
        {
            try
            {
                CardConnectAccount CardConnectAccount = CommonFunctions.GetCardConnectAccountForSale();
                var CloverConnectAccount = CommonFunctions.GetCloverConnectAccountForSale();
                bool Isconnected = false;
                if (CloverConnectAccount != null && CloverConnectAccount?.UseSwipe == true)
                {
                    if (CloverConnectAccount?.XCloverDeviceId != "" && CloverConnectAccount?.XCloverDeviceId != null)
                    {
                        CloverConnectDataAccess cloverDataAccess = new CloverConnectDataAccess();
                        var response = cloverDataAccess.Welcome(CloverConnectAccount);
                        if (response.IsSuccess)
                        {
                            Isconnected = true;
                        }
                        // Once the Clover device is chosen, its result is final even when the call
                        // fails; CardConnect is not tried.
                        return Isconnected;
                    }

                }

                if (CardConnectAccount != null)
                {
                    if (CardConnectAccount?.HSN != "" && CardConnectAccount?.HSN != null)
                    {
                        CardConnectDataAccess cardConnectDataAccess = new CardConnectDataAccess();
                        var response = cardConnectDataAccess.Connect(CardConnectAccount);
                        // A null response here counts as offline; any exception from either call
                        // is caught below and also gives false.
                        if (response?.IsSuccess == true)
                        {
                            Isconnected = true;
                        }
                    }
                }
                return Isconnected;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static CloverConnectAccount GetCloverConnectAccountForSale()
        {
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            long terminalId = Convert.ToInt64(ApplicationData.Instance.CurrentTerminal?.Id);
            CloverConnectAccount account = null;

            if (ApplicationData.Instance.SelectedCourse != null && ApplicationData.Instance.SelectedCourse.CloverConnectAccounts != null &&
                ApplicationData.Instance.SelectedCourse.CloverConnectAccounts.Count > 0)
            {
                if (ApplicationData.Instance.SelectedCourse.CloverConnectAccounts?.Where(a => a.TerminalId == terminalId)?.Count() > 0)
                {
                    if (ApplicationData.Instance.Settings.TerminalSpecificCloverConnectIntegration != null &&
                                 Convert.ToBoolean(ApplicationData.Instance.Settings.TerminalSpecificCloverConnectIntegration))
                    {
                        account = ApplicationData.Instance.SelectedCourse.CloverConnectAccounts
                            .Where(x =>
                                x.ClubId == clubId &&
                                x.TerminalId == terminalId)
                                .FirstOrDefault();

                    }
                    else
                    {
                        account = ApplicationData.Instance.SelectedCourse.CloverConnectAccounts
                            .Where(x =>
                            x.ClubId == clubId &&
                            x.TerminalId == null)
                            .FirstOrDefault();
                    }
                }
                else
                {
                    account = ApplicationData.Instance.SelectedCourse.CloverConnectAccounts
                        .Where(x => x.ClubId == clubId && x.TerminalId == null)
                        .FirstOrDefault();
                }

                if (account == null)
                {
                    account = ApplicationData.Instance.SelectedCourse.CloverConnectAccounts
                        .Where(x => x.ClubId == clubId && x.TerminalId == null)
                        .FirstOrDefault();
                }

            }
            return account;
        }

        /// <summary>
        /// The club-wide CloverConnectAccount (TerminalId null) for the selected club.
        /// </summary>
        public static CloverConnectAccount GetCloverConnectAccountForClub()
        {
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            CloverConnectAccount account = null;
            if (ApplicationData.Instance.SelectedCourse != null && ApplicationData.Instance.SelectedCourse.CloverConnectAccounts != null &&
                ApplicationData.Instance.SelectedCourse.CloverConnectAccounts.Count > 0)
            {
                account = ApplicationData.Instance.SelectedCourse.CloverConnectAccounts
                        .Where(x => x.ClubId == clubId && x.TerminalId == null)
                        .FirstOrDefault();
            }
            return account;
        }

        /// <summary>
        /// Only an exact club and terminal match is returned; there is no fallback to the club-wide
        /// account.
        /// </summary>
        public static CloverConnectAccount GetCloverConnectAccountForTerminal()
        {
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            long terminalId = Convert.ToInt64(ApplicationData.Instance.CurrentTerminal?.Id);
            CloverConnectAccount account = null;
            if (ApplicationData.Instance.SelectedCourse != null && ApplicationData.Instance.SelectedCourse.CloverConnectAccounts != null &&
                ApplicationData.Instance.SelectedCourse.CloverConnectAccounts.Count > 0)
            {
                account = ApplicationData.Instance.SelectedCourse.CloverConnectAccounts
                    .Where(x =>
                        x.ClubId == clubId &&
                        x.TerminalId == terminalId)
                        .FirstOrDefault();
            }
            return account;
        }

        /// <summary>
        /// The club-wide FirstPayAccount for the selected club, or null when none has a null
        /// TerminalId.
        /// </summary>
        public static FirstPayAccount GetFPAccountForClub()
        {
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            FirstPayAccount account = null;
            if (ApplicationData.Instance.SelectedCourse != null && ApplicationData.Instance.SelectedCourse.FirstPayAccounts != null &&
                ApplicationData.Instance.SelectedCourse.FirstPayAccounts.Count > 0)
            {
                account = ApplicationData.Instance.SelectedCourse.FirstPayAccounts
                    .Where(x => x.ClubId == clubId && x.TerminalId == null)
                    .FirstOrDefault();
            }
            return account;
        }

        /// <summary>
        /// An exact club and terminal FirstPayAccount match, with no fallback.
        /// </summary>
        public static FirstPayAccount GetFPAccountForTerminal()
        {
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            long terminalId = Convert.ToInt64(ApplicationData.Instance.CurrentTerminal?.Id);
            FirstPayAccount account = null;
            if (ApplicationData.Instance.SelectedCourse != null && ApplicationData.Instance.SelectedCourse.FirstPayAccounts != null &&
                ApplicationData.Instance.SelectedCourse.FirstPayAccounts.Count > 0)
            {
                account = ApplicationData.Instance.SelectedCourse.FirstPayAccounts
                    .Where(x =>
                        x.ClubId == clubId &&
                        x.TerminalId == terminalId)
                        .FirstOrDefault();
            }
            return account;
        }

        /// <summary>
        /// The modes this terminal offers: the tenders that need no card account, then the card
        /// modes of the configured processor in the order DivideAndPayWindow chooses it (a
        /// swipe-enabled Clover Connect account, then CardConnect, then FirstPay), and the
        /// SoundPayments and PAX terminals where the course has such accounts. The modes without
        /// convenience fee appear only when credit and debit are charged differently.
        /// </summary>
        public static List<PaymentDialogResult> ConfiguredPaymentModes(Record course, AppSettingsInfo settings, CloverConnectAccount cloverConnectAccount, CardConnectAccount cardConnectAccount, FirstPayAccount firstPayAccount)
        {
            var modes = new List<PaymentDialogResult>
            {
                PaymentDialogResult.Cash, PaymentDialogResult.Checks, PaymentDialogResult.CreditVoucher, PaymentDialogResult.MembershipId,
                PaymentDialogResult.CustomerWallet, PaymentDialogResult.Split
            };
            // Convert.ToBoolean treats null settings or null flags as false. For example, a fee on
            // credit (true) and none on debit (false) makes feeDiffers true, so each
            // "WithoutConvenienceFee" mode is listed next to its charged form.
            bool feeDiffers = Convert.ToBoolean(settings?.ChargeConvenienceFee) != Convert.ToBoolean(settings?.ChargeConvenienceFeeOnDebitCard);
            // In the swipe branch, only the manual entry mode of the passed CardConnect or
            // FirstPay account is added; the swipe modes come from Clover.
            if (cloverConnectAccount != null && cloverConnectAccount.UseSwipe == true)
            {
                modes.Add(PaymentDialogResult.CloverConnect);
                if (feeDiffers) modes.Add(PaymentDialogResult.CloverConnectWithoutConvenienceFee);
                if (cardConnectAccount != null)
                {
                    modes.Add(PaymentDialogResult.CardConnectManual);
                    if (feeDiffers) modes.Add(PaymentDialogResult.CardConnectManualWithoutConvenienceFee);
                }
                else if (firstPayAccount != null)
                {
                    modes.Add(PaymentDialogResult.FirstPayManual);
                    if (feeDiffers) modes.Add(PaymentDialogResult.FirstPayManualWithoutConvenienceFee);
                }
            }
            else if (course?.CardConnectAccounts != null && course.CardConnectAccounts.Count > 0)
            {
                modes.Add(PaymentDialogResult.CardConnect);
                modes.Add(PaymentDialogResult.CardConnectManual);
                if (feeDiffers) modes.AddRange(new[] { PaymentDialogResult.CardConnectWithoutConvenienceFee, PaymentDialogResult.CardConnectManualWithoutConvenienceFee });
            }
            else if (course?.FirstPayAccounts != null && course.FirstPayAccounts.Count > 0)
            {
                modes.Add(PaymentDialogResult.FirstPay);
                modes.Add(PaymentDialogResult.FirstPayManual);
                modes.Add(PaymentDialogResult.FirstPayKSNMagtek);
                if (feeDiffers) modes.AddRange(new[] { PaymentDialogResult.FirstPayWithoutConvenienceFee, PaymentDialogResult.FirstPayManualWithoutConvenienceFee });
            }
            // These accounts are checked on their own, so their modes are added alongside
            // whichever card processor was chosen above.
            if (course?.SoundPaymentAccounts != null && course.SoundPaymentAccounts.Count > 0)
            {
                modes.Add(PaymentDialogResult.SoundPayments);
                if (feeDiffers) modes.Add(PaymentDialogResult.SoundPaymentsWithoutConvenienceFee);
            }
            if (course?.POSLinkPaymentAccounts != null && course.POSLinkPaymentAccounts.Count > 0)
            {
                modes.Add(PaymentDialogResult.POSLinkPaxPayments);
                if (feeDiffers) modes.Add(PaymentDialogResult.POSLinkPaxsWithoutConvenienceFee);
            }
            return modes;
        }

        /// <summary>
        /// Picks the FirstPayAccount for a sale. When the terminal-specific setting is on, it tries
        /// the club account for this terminal; if that is missing or the setting is off or null, it
        /// uses the club-wide account.
        /// </summary>
        public static FirstPayAccount GetFPAccountForSale()
        {
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            long terminalId = Convert.ToInt64(ApplicationData.Instance.CurrentTerminal?.Id);
            FirstPayAccount account = null;
            if (ApplicationData.Instance.SelectedCourse != null && ApplicationData.Instance.SelectedCourse.FirstPayAccounts != null &&
                ApplicationData.Instance.SelectedCourse.FirstPayAccounts.Count > 0)
            {
                if (ApplicationData.Instance.Settings.TerminalSpecificFirstAmericanIntegration != null &&
                    Convert.ToBoolean(ApplicationData.Instance.Settings.TerminalSpecificFirstAmericanIntegration))
                {
                    account = ApplicationData.Instance.SelectedCourse.FirstPayAccounts
                        .Where(x =>
                            x.ClubId == clubId &&
                            x.TerminalId == terminalId)
                            .FirstOrDefault();
                }

                if (account == null)
                {
                    account = ApplicationData.Instance.SelectedCourse.FirstPayAccounts
                        .Where(x => x.ClubId == clubId && x.TerminalId == null)
                        .FirstOrDefault();
                }
            }
            return account;
        }

        /// <summary>
        /// Tests whether a date lies inside a window that repeats every year, with both ends
        /// included. The defaults, January 1 to December 31, cover the whole year.
        /// </summary>
        public static bool DetermineDateBetweenRange(
        DateTime dateToCheck,
        int? startMonth = 1,
        int? startDay = 1,
        int? endMonth = 12,
        int? endDay = 31)
        {
            DateTime startDate;
            DateTime endDate;
            // The window's bounds are fixed around the checked date's own year, so a window that
            // crosses New Year is anchored to the right pair of years.
            CommonFunctions.GetDateBetweenRange(dateToCheck, out startDate, out endDate, startMonth, startDay, endMonth, endDay);

            if (!(startDate <= dateToCheck && dateToCheck <= endDate))
                return false;

            return true;
        }


        /// <summary>
        /// Turns a month and day window into real start and end dates near dateToCheck. A null
        /// endMonth or endDay throws InvalidOperationException at .Value; a null start month or day
        /// throws only when its date is built.
        /// </summary>
        public static void GetDateBetweenRange(
            DateTime dateToCheck,
            out DateTime startDate,
            out DateTime endDate,
            int? startMonth = 1,
            int? startDay = 1,
            int? endMonth = 12,
            int? endDay = 31)
        {

            int year = dateToCheck.Year;
            // The end day as this year has it, so a range ending February 28 takes in February 29.
            int yearEndDay = CommonFunctions.GenerateDateFromYearandDay(year, endMonth.Value, endDay.Value).Day;
            // A window that does not wrap, such as March 1 to October 31, is placed wholly in the
            // checked date's year.
            if (startMonth < endMonth || (startMonth == endMonth && startDay <= endDay))
            {
                startDate = CommonFunctions.GenerateDateFromYearandDay(year, startMonth.Value, startDay.Value);
                endDate = CommonFunctions.GenerateDateFromYearandDay(year, endMonth.Value, endDay.Value);
            }
            else if (dateToCheck.Month < endMonth
                        || (dateToCheck.Month == endMonth && dateToCheck.Day <= yearEndDay))
            {
                startDate = CommonFunctions.GenerateDateFromYearandDay(year - 1, startMonth.Value, startDay.Value);
                endDate = CommonFunctions.GenerateDateFromYearandDay(year, endMonth.Value, endDay.Value);
            }
            else if (dateToCheck.Month > endMonth
                        || (dateToCheck.Month == endMonth && dateToCheck.Day > yearEndDay))
            {
                startDate = CommonFunctions.GenerateDateFromYearandDay(year, startMonth.Value, startDay.Value);
                endDate = CommonFunctions.GenerateDateFromYearandDay(year + 1, endMonth.Value, endDay.Value);
            }
            else
            {
                // Both bounds are set to the default DateTime when none of the cases above
                // applies.
                startDate = default(DateTime);
                endDate = default(DateTime);
            }
        }

        /// <summary>
        /// The id this terminal is known by to the booking engine.
        /// </summary>
        public static string GetDeviceID()
        {
            return Convert.ToString(ApplicationData.Instance.TerminalId);
        }

        /// <summary>
        /// Null when no course or club is selected.
        /// </summary>
        public static string GetClubName()
        {
            return ApplicationData.Instance.SelectedCourse?.Club?.ClubName;
        }

        public static int ConvertToInt(string value)
        {
            // Convert.ToInt32 returns 0 for null, and throws FormatException for text that is not
            // a number and OverflowException for a value outside the int range.
            return Convert.ToInt32(value);
        }

        public static DateTime GenerateDateFromYearandDay(int year, int month, int day)
        {
            // Passes through to the helper in the data layer of the same name; this class adds no
            // logic of its own.
            return POSApp.Data.DataModels.Helpers.CommonFunctions.GenerateDateFromYearandDay(year, month, day);
        }

        /// <summary>
        /// Maps a default hole group name (Front, Back or Middle) to the name set up for the
        /// course, by a case-insensitive key match.
        /// </summary>
        public static string GetCurrentHoleGruopNameFromDefaultValue( string defaultHoleGroup, string courseId)
        {
            string comboHoleGroup = defaultHoleGroup;
            try
            {
                // A courseId that is not a number makes Convert.ToInt64 throw; the catch then
                // returns the input name unchanged.
                System.Collections.Generic.Dictionary<string, string> dictionarytees = GetCourseTeesheetResourceListFromCourseID(Convert.ToInt64(courseId));

                if (dictionarytees != null && dictionarytees.Count() > 0)
                {
                    // A name that matches no key gives a default pair whose Value is null, so an
                    // unknown name returns null, not the input.
                    comboHoleGroup = dictionarytees.Where(a => a.Key.ToLower() == defaultHoleGroup.ToLower()).FirstOrDefault().Value ?? null;
                }

                return comboHoleGroup;
            }
            catch (Exception ex)
            {
                // Errors such as a null defaultHoleGroup at ToLower return the starting value,
                // which is the input name.
                return comboHoleGroup;
            }
        }

        /// <summary>
        /// Builds the Front, Back and Middle names. With no SettingsV2 the result is empty.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string,string> GetCourseTeesheetResourceListFromCourseID(long courseId)
        {
            System.Collections.Generic.Dictionary<string,string> interest = new System.Collections.Generic.Dictionary<string, string>();
            try
            {
                SettingsV2 settings = ApplicationData.Instance.SettingsV2;
                if (settings != null)
                {
                    // Each key takes the club setting of the same name; when no such setting
                    // exists, the key text itself is used.
                    interest.Add("Front", settings?.ClubSettings?.Settings?.Where(x => (x.Name == "Front")).FirstOrDefault()?.Value ?? "Front");
                    interest.Add("Back", settings?.ClubSettings?.Settings?.Where(x => (x.Name == "Back")).FirstOrDefault()?.Value ?? "Back");
                    interest.Add("Middle", settings?.ClubSettings?.Settings?.Where(x => (x.Name == "Middle")).FirstOrDefault()?.Value ?? "Middle");



                    // CourseSettings is read without a null check; if it throws, the catch returns
                    // the club-level map already filled in.
                    var courseSettings = settings.CourseSettings.Where(a => a.CourseId == courseId).Select(b => b.Settings).FirstOrDefault();

                    if (courseSettings != null && courseSettings?.Count > 0)
                    {
                        // A course that has its own teesheet resource selection replaces the whole
                        // map. Names missing at the course level become null and do not fall back
                        // to the club names.
                        if (courseSettings.Where(a => a.Name == "Selected Teesheet Resource For Course").FirstOrDefault() != null)
                        {

                            interest = new System.Collections.Generic.Dictionary<string, string>();
                            interest.Add("Front", courseSettings.Where(x => (x.Name == "Front For Course")).FirstOrDefault()?.Value ?? null);
                            interest.Add("Back", courseSettings.Where(x => (x.Name == "Back For Course")).FirstOrDefault()?.Value ?? null);
                            interest.Add("Middle", courseSettings.Where(x => (x.Name == "Middle For Course")).FirstOrDefault()?.Value ?? null);
                        }
                    }
                }

                return interest;
            }
            catch (Exception ex)
            {
                return interest;
            }
        }

        /// <summary>
        /// Gives the selected teesheet resource: the club's "Selected Teesheet Resource", replaced
        /// by the course's "Selected Teesheet Resource For Course" when the course has one.
        /// </summary>
        public static string GetCourseTeesheetResourceImplementationFromCourseID(long courseId)
        {
            string Implementation = "";
            try
            {
                SettingsV2 settings = ApplicationData.Instance.SettingsV2;
                if (settings != null)
                {
                    // This is null when the club setting is missing; the empty string remains only
                    // when SettingsV2 is null.
                    Implementation = settings?.ClubSettings?.Settings?.Where(x => (x.Name == "Selected Teesheet Resource"))?.FirstOrDefault()?.Value;
                    var courseSettings = settings.CourseSettings.Where(a => a.CourseId == courseId).Select(b => b.Settings).FirstOrDefault();

                    if (courseSettings != null && courseSettings?.Count > 0)
                    {
                        var ImplementationCourse = courseSettings.Where(a => a.Name == "Selected Teesheet Resource For Course").FirstOrDefault();
                        if (ImplementationCourse != null)
                        {
                            // The course value wins even when it is null or empty, because only
                            // the setting's presence is checked.
                            Implementation = ImplementationCourse.Value;
                        }
                    }
                }

                return Implementation;
            }
            catch (Exception ex)
            {
                // On an exception, whatever value was set before the failure is returned.
                return Implementation;
            }
        }
    }
}

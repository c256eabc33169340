/*
 * Runs the multi-slot check-in panel for a group tee booking: it finds the group booking that owns
 * a tee-sheet slot, loads up to four priced groups (A to D), and lets staff assign each golfer to
 * one of those price bands. LoadMultiCheckinUi must run first, because it fills the four pricing
 * option properties and the band prices that UpdateNumOfGolfer and SetMultiCheckinFooterTotals
 * read. UpdateNumOfGolfer rebuilds one row per golfer and preselects a band.
 * SetMultiCheckinFooterTotals turns the rows into per-band counts, amounts and a grand total. The
 * panel closes through CancelMultipleBooking, and ViewCheckInCounts shows a separate popup for the
 * same booking.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using POSApp.Data.DataModels;
using POSApp.Models;

namespace POSApp.ViewModels
{
    public partial class ReserveTeeViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Opens the panel for the group booking that contains the given slot and sets up four
        /// pricing options, headers and band prices; if no group booking holds the slot, nothing
        /// changes and the panel stays closed.
        /// </summary>
        private void LoadMultiCheckinUi(TeeBlockSlot slot)
        {
            // Finds the first group booking whose slots include this slot's Id. The result is kept
            // in the teeGroupBooking field, whose ID is passed to the price-plan lookup below, and
            // the same query is repeated into the local teeBooking that gates the rest of the
            // method.
            teeGroupBooking = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookings.Where(x=>x.TeeGroupBookingSlots.Where(y=>y.ID==slot.Id).Count()>0).FirstOrDefault() ;
            var teeBooking = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookings.Where(x => x.TeeGroupBookingSlots.Where(y => y.ID == slot.Id).Count() > 0).FirstOrDefault();
            // Looks the slot up in the date's flat slot list to get its group booking's holes and
            // date and its own start and end times.
            TeeGroupBookingSlot teeSlot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots.Where(x => x.ID == slot.Id).FirstOrDefault();
            // Start and end are converted to DateTime and reduced to time of day, so only the
            // clock times of the slot reach the price-plan lookup.
            if (teeBooking != null)
                GetGroupPircePlans(Group2PricePlan, teeSlot.TeeGroupBooking.Holes, Convert.ToDateTime(teeSlot.StartTime).TimeOfDay, Convert.ToDateTime(teeSlot.EndTime).TimeOfDay, teeSlot.TeeGroupBooking.TeeDate, null, null, teeGroupBooking.ID);
            if (teeBooking != null)
            {
                this.IsCheckinMultipleSlotsOpen = true;
                // Resets the panel: a fresh empty player list, so the footer totals computed next
                // show zero golfers in every band, and a cleared golfer count, so no rows exist
                // until a count is chosen.
                MultiBookingPlayersList = new ObservableCollection<MultiBookingPlayers>();
                SetMultiCheckinFooterTotals();
                NumOfGolferForMultiBooking = null;
                // BeginInvoke queues the header update on the dispatcher instead of running it
                // here; when this method runs on the UI thread, the update runs after the method
                // returns, so it reads the four options as assigned further down.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A group whose option has no price is labelled "not available" instead of
                    // showing an amount.
                    if (!DefaultSelectedTeeGroupBookingPricingOption1.Price.HasValue)
                    {
                        GroupAHeader = "Group A (not available)";
                    }
                    else
                    {
                        // The price is appended with its plain ToString text after a dollar sign;
                        // no currency format is applied.
                        GroupAHeader = "Group A ($" + DefaultSelectedTeeGroupBookingPricingOption1.Price.ToString() + ")";
                    }
                    if (!OptionalSelectedTeeGroupBookingPricingOption2.Price.HasValue)
                    {
                        GroupBHeader = "Group B (not available)";
                    }
                    else
                    {
                        GroupBHeader = "Group B ($" + OptionalSelectedTeeGroupBookingPricingOption2.Price.ToString() + ")";
                    }
                    if (!DefaultSelectedTeeGroupBookingPricingOption3.Price.HasValue)
                    {
                        GroupCHeader = "Group C (not available)";
                    }
                    else
                    {
                        GroupCHeader = "Group C ($" + DefaultSelectedTeeGroupBookingPricingOption3.Price.ToString() + ")";
                    }
                    if (!OptionalSelectedTeeGroupBookingPricingOption4.Price.HasValue)
                    {
                        GroupDHeader = "Group D (not available)";
                    }
                    else
                    {
                        GroupDHeader = "Group D ($" + OptionalSelectedTeeGroupBookingPricingOption4.Price.ToString() + ")";
                    }
                }));
                // Walks the booking's pricing rows and copies each priced row into the property
                // for its group.
                var res = teeBooking.TeeGroupBookingPricingOptions.ToList();
                if (res != null)
                {
                    foreach (var item in res)
                    {
                        // Groups 1 and 3 fill the Default properties and groups 2 and 4 the
                        // Optional ones; if several priced rows share a GroupId, the last one in
                        // the list is the one kept.
                        if (item.GroupId == 1)
                        {
                            // A group row with no price gets a placeholder below.
                            if (item.Price != null)
                            {
                                DefaultSelectedTeeGroupBookingPricingOption1 = new TeeGroupBookingPricingOption()
                                {
                                    ID = item.ID,
                                    Price = item.Price,
                                    DefaultPrice = item.DefaultPrice,
                                    TeeGroupBookingId = item.TeeGroupBookingId,
                                    IncludesCart = item.IncludesCart,
                                    RackRateId = item.RackRateId,
                                    GroupId = item.GroupId,
                                    CourseFoodItemId = item.CourseFoodItemId
                                };
                            }
                        }
                        if (item.GroupId == 2)
                        {
                            if (item.Price != null)
                            {
                                // Each copy is a new TeeGroupBookingPricingOption built field by
                                // field, so changes to these properties do not alter the row
                                // object in the booking data.
                                OptionalSelectedTeeGroupBookingPricingOption2 = new TeeGroupBookingPricingOption()
                                {
                                    ID = item.ID,
                                    Price = item.Price,
                                    DefaultPrice = item.DefaultPrice,
                                    TeeGroupBookingId = item.TeeGroupBookingId,
                                    IncludesCart = item.IncludesCart,
                                    RackRateId = item.RackRateId,
                                    GroupId = item.GroupId,
                                    CourseFoodItemId = item.CourseFoodItemId
                                };
                            }
                        }
                        if (item.GroupId == 3)
                        {
                            if (item.Price != null)
                            {
                                DefaultSelectedTeeGroupBookingPricingOption3 = new TeeGroupBookingPricingOption()
                                {
                                    ID = item.ID,
                                    Price = item.Price,
                                    DefaultPrice = item.DefaultPrice,
                                    TeeGroupBookingId = item.TeeGroupBookingId,
                                    IncludesCart = item.IncludesCart,
                                    RackRateId = item.RackRateId,
                                    GroupId = item.GroupId,
                                    CourseFoodItemId = item.CourseFoodItemId
                                };
                            }
                        }
                        if (item.GroupId == 4)
                        {
                            if (item.Price != null)
                            {
                                OptionalSelectedTeeGroupBookingPricingOption4 = new TeeGroupBookingPricingOption()
                                {
                                    ID = item.ID,
                                    Price = item.Price,
                                    DefaultPrice = item.DefaultPrice,
                                    TeeGroupBookingId = item.TeeGroupBookingId,
                                    IncludesCart = item.IncludesCart,
                                    RackRateId = item.RackRateId,
                                    GroupId = item.GroupId,
                                    CourseFoodItemId = item.CourseFoodItemId
                                };
                            }
                        }
                    }
                    // Any group the booking returned no priced row for gets a placeholder with no price
                    // and DefaultPrice false. This keeps all four option properties non-null for
                    // the headers, the band prices and the per-golfer defaults.
                    List<long?> groupList = res.Where(s => s.Price != null).Select(s=>s.GroupId).ToList();
                    // groupList holds the GroupIds of the priced rows only, so a group whose rows
                    // all have a null price also falls through to a placeholder.
                    if (groupList.Contains(1) == false)
                    {
                        DefaultSelectedTeeGroupBookingPricingOption1 = new TeeGroupBookingPricingOption()
                        {
                            DefaultPrice = false,
                            GroupId = 1
                        };
                    }
                    if (groupList.Contains(2) == false)
                    {
                        OptionalSelectedTeeGroupBookingPricingOption2 = new TeeGroupBookingPricingOption()
                        {
                            DefaultPrice = false,
                            GroupId = 2
                        };
                    }
                    if (groupList.Contains(3) == false)
                    {
                        DefaultSelectedTeeGroupBookingPricingOption3 = new TeeGroupBookingPricingOption()
                        {
                            DefaultPrice = false,
                            GroupId = 3
                        };
                    }

                    if (groupList.Contains(4) == false)
                    {
                        OptionalSelectedTeeGroupBookingPricingOption4 = new TeeGroupBookingPricingOption()
                        {
                            DefaultPrice = false,
                            GroupId = 4
                        };
                    }

                }
                else
                {
                    DefaultSelectedTeeGroupBookingPricingOption1 = new TeeGroupBookingPricingOption()
                    {
                        DefaultPrice = false,
                        GroupId = 1
                    };
                    OptionalSelectedTeeGroupBookingPricingOption2 = new TeeGroupBookingPricingOption()
                    {
                        DefaultPrice = false,
                        GroupId = 2
                    };
                    DefaultSelectedTeeGroupBookingPricingOption3 = new TeeGroupBookingPricingOption()
                    {
                        DefaultPrice = false,
                        GroupId = 3
                    };
                    OptionalSelectedTeeGroupBookingPricingOption4 = new TeeGroupBookingPricingOption()
                    {
                        DefaultPrice = false,
                        GroupId = 4
                    };
                }
                // A placeholder has no price, so GetValueOrDefault gives 0 and that band adds
                // nothing to any footer or to the grand total.
                FirstBandPrice = DefaultSelectedTeeGroupBookingPricingOption1.Price.GetValueOrDefault();
                SecondBandPrice = OptionalSelectedTeeGroupBookingPricingOption2.Price.GetValueOrDefault();
                ThirdBandPrice = DefaultSelectedTeeGroupBookingPricingOption3.Price.GetValueOrDefault();
                FourthBandPrice = OptionalSelectedTeeGroupBookingPricingOption4.Price.GetValueOrDefault();
            }
        }
        /// <summary>
        /// Opens a modal popup with the check-in counts for the group booking that owns the slot,
        /// found by the same slot Id lookup as LoadMultiCheckinUi.
        /// </summary>
        private void ViewCheckInCounts(TeeBlockSlot slot)
        {
            var teeBooking = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookings.Where(x => x.TeeGroupBookingSlots.Where(y => y.ID == slot.Id).Count() > 0).FirstOrDefault(); ;
            // ShowDialog blocks until the popup closes; owning it by the main window keeps it in
            // front of that window.
            new POSApp.Views.PopUpViews.ViewCheckInsCountPopup(teeBooking.ID) { Owner = Application.Current.MainWindow }.ShowDialog();
        }

        /// <summary>
        /// Rebuilds the golfer rows from NumOfGolferForMultiBooking, then refreshes the footers;
        /// any earlier band choices are discarded because every row is recreated.
        /// </summary>
        private void UpdateNumOfGolfer()
        {
            // index numbers the golfer labels and moves in step with i, so labels run from G 1 up
            // to the golfer count.
            int index = 1;
            if (MultiBookingPlayersList != null)
            {
                MultiBookingPlayersList = null;
                MultiBookingPlayersList = new ObservableCollection<MultiBookingPlayers>();
            }
            // The count is compared as a nullable value: a null count, as left by
            // LoadMultiCheckinUi, gives no rows, and a count of 3 gives rows G 1, G 2 and G 3.
            for (int i = index; i <= NumOfGolferForMultiBooking; i++)
            {
                // A band counts as available when its option's ID is not 0, which placeholders
                // leave at the default. Each row enables every available band and checks only the
                // first available one in the order A, B, C, D; for example, if option 1 has ID 0
                // and option 2 has a real ID, every new row starts in band B.
                MultiBookingPlayers multiBookingPlayers = new MultiBookingPlayers()
                {
                    IsFirstPriceBandChecked = (DefaultSelectedTeeGroupBookingPricingOption1.ID != 0),
                    IsSecondPriceBandChecked = (DefaultSelectedTeeGroupBookingPricingOption1.ID == 0 && OptionalSelectedTeeGroupBookingPricingOption2.ID != 0),
                    IsThirdPriceBandChecked = (DefaultSelectedTeeGroupBookingPricingOption1.ID == 0 && OptionalSelectedTeeGroupBookingPricingOption2.ID == 0 && DefaultSelectedTeeGroupBookingPricingOption3.ID != 0),
                    IsFourthPriceBandChecked = (DefaultSelectedTeeGroupBookingPricingOption1.ID == 0 && OptionalSelectedTeeGroupBookingPricingOption2.ID == 0 && DefaultSelectedTeeGroupBookingPricingOption3.ID == 0 && OptionalSelectedTeeGroupBookingPricingOption4.ID != 0),
                    IsFirstPriceBandEnabled = (DefaultSelectedTeeGroupBookingPricingOption1.ID != 0),
                    IsSecondPriceBandEnabled = (OptionalSelectedTeeGroupBookingPricingOption2.ID != 0),
                    IsThirdPriceBandEnabled = (DefaultSelectedTeeGroupBookingPricingOption3.ID != 0),
                    IsFourthPriceBandEnabled = (OptionalSelectedTeeGroupBookingPricingOption4.ID != 0)
                };
                multiBookingPlayers.Golfers = "G " + index;
                MultiBookingPlayersList.Add(multiBookingPlayers);
                index += 1;
            }
            // Totals are recomputed after the rebuild so the footers match the new rows straight
            // away.
            SetMultiCheckinFooterTotals();
        }
        /// <summary>
        /// Counts the rows whose flag for each band is checked and multiplies each count by that
        /// band's price; it needs MultiBookingPlayersList to be set and the band prices loaded by
        /// LoadMultiCheckinUi.
        /// </summary>
        private void SetMultiCheckinFooterTotals()
        {
            int firstPriceBandTotal = MultiBookingPlayersList.Where(x => x.IsFirstPriceBandChecked).Count();
            int secondPriceBandTotal = MultiBookingPlayersList.Where(x => x.IsSecondPriceBandChecked).Count();
            int thirdPriceBandTotal = MultiBookingPlayersList.Where(x => x.IsThirdPriceBandChecked).Count();
            int fourthPriceBandTotal = MultiBookingPlayersList.Where(x => x.IsFourthPriceBandChecked).Count();
            // Footer text is the count followed by the band amount in brackets; for example, 3
            // golfers in band A at a price of 45 give a count of 3 and an amount of 135.
            FirstBandFooter = firstPriceBandTotal.ToString() + " ($" + (firstPriceBandTotal * FirstBandPrice).ToString() + ")";
            SecondBandFooter = secondPriceBandTotal.ToString() + " ($" + (secondPriceBandTotal * SecondBandPrice).ToString() + ")";
            ThirdBandFooter = thirdPriceBandTotal.ToString() + " ($" + (thirdPriceBandTotal * ThirdBandPrice).ToString() + ")";
            FourthBandFooter = fourthPriceBandTotal.ToString() + " ($" + (fourthPriceBandTotal * FourthBandPrice).ToString() + ")";
            // The grand total is the sum of the four band amounts; a row with more than one flag
            // checked is counted in each of those bands.
            GrandTotalForMultiBooking = (firstPriceBandTotal * FirstBandPrice) + (secondPriceBandTotal * SecondBandPrice) + (thirdPriceBandTotal * ThirdBandPrice) + (fourthPriceBandTotal * FourthBandPrice);
        }
        /// <summary>
        /// Closes the panel by clearing IsCheckinMultipleSlotsOpen through the dispatcher, so the
        /// change is queued on the UI thread instead of applied here.
        /// </summary>
        private void CancelMultipleBooking()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                IsCheckinMultipleSlotsOpen = false;
            }));
        }
    }
}

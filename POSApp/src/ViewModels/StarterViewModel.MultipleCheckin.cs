/*
 * Checks in the players of a group tee booking across up to four price bands, builds one check-in
 * entry per band, and hands them to the order view model before switching to the POS tab. A
 * related routine posts a check-in list to a remote service through a callback; on success it
 * prints a starter receipt and opens the returned transaction in a browser. A grid selection
 * setter recomputes footer totals and then clears itself. Switching course saves the chosen club
 * and course locally, clears application data and restarts the app through a new bootstrapper.
 */
#region Imports

using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;
using POSApp.Events;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Threading;
using Telerik.Windows.Controls;

#endregion

namespace POSApp.ViewModels
{
    public partial class StarterViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Each player row can be ticked in any of four bands, and each band becomes its own
        /// check-in entry. A player ticked in two bands is counted in both. The first band uses
        /// DefaultSelectedTeeGroupBookingPricingOption, the second
        /// OptionalSelectedTeeGroupBookingPricingOption, the third
        /// DefaultTeeGroupBookingPricingOption and the fourth OptionalTeeGroupBookingPricingOption.
        /// </summary>
        private async void CheckinMultipleBooking()
        {
            List<MultiBookingPlayers> firstGroupPlayerList = MultiBookingPlayersList.Where(x => x.IsFirstPriceBandChecked).ToList();
            List<MultiBookingPlayers> secondGroupPlayerList = MultiBookingPlayersList.Where(x => x.IsSecondPriceBandChecked).ToList();
            List<MultiBookingPlayers> thirdGroupPlayerList = MultiBookingPlayersList.Where(x => x.IsThirdPriceBandChecked).ToList();
            List<MultiBookingPlayers> fourthGroupPlayerList = MultiBookingPlayersList.Where(x => x.IsFourthPriceBandChecked).ToList();
            decimal firstSlotTotal;
            decimal secondSlotTotal;
            decimal thirdSlotTotal;
            decimal fourthSlotTotal;
            // Band prices are turned into text and parsed back as decimals with Convert.ToDecimal.
            // Text that does not parse as a number throws here, before any validation runs.
            decimal firstbndprice = Convert.ToDecimal(FirstBandPrice.ToString());
            decimal secondbndprice = Convert.ToDecimal(SecondBandPrice.ToString());
            decimal thirdbndprice = Convert.ToDecimal(ThirdBandPrice.ToString());
            decimal fourthbndprice = Convert.ToDecimal(FourthBandPrice.ToString());

            // The run stops with an alert when no player is ticked in any band, so nothing is sent
            // to the order view model.
            if (firstGroupPlayerList.Count == 0 && secondGroupPlayerList.Count == 0 && thirdGroupPlayerList.Count == 0 && fourthGroupPlayerList.Count == 0)
            {
                RadWindow.Alert("Atleast one player is mandetory.");
                return;
            }

            // A fresh Customer is filled from the booking's customer with GolferId forced to 0. If
            // the booking has no customer, the object stays at its defaults.
            Customer customer = new Customer();
            if (teeGroupBooking.Customer != null)
            {
                customer.CustomerId = teeGroupBooking.Customer.CustomerId;
                customer.Email = teeGroupBooking.Customer.Email;
                customer.FirstName = teeGroupBooking.Customer.FirstName;
                customer.LastName = teeGroupBooking.Customer.LastName;
                customer.MobileNo = teeGroupBooking.Customer.MobileNo;
                customer.GolferId = 0;
                customer.Gender = teeGroupBooking.Customer.Gender;
            }

            if (customer != null)
            {
                // When the copy already carries discount rules, they are moved onto the booking's
                // customer. Otherwise the copy is attached to the current order, which is awaited
                // so flags and rules are in place before the entries are built.
                if (customer.CustomerDiscountRule.Count > 0)
                {
                    teeGroupBooking.Customer.CustomerDiscountRule = customer.CustomerDiscountRule;
                }
                else
                    await ApplicationData.Instance.OrderViewModel.AssociateCustomerToOrderAndCheckAndDisplayCustomerFlags(customer: customer, fromStarterPage: true);
            }


            List<TeeGroupBookingCheckin> teeGroupBookingCheckins = new List<TeeGroupBookingCheckin>();
            if (firstGroupPlayerList != null && firstGroupPlayerList.Count() != 0)
            {

                // The first band needs a group price plan whose RuleId matches the option's
                // RackRateId and has a ClassName. Without one, the method returns before anything
                // is checked in.
                if (Group2PricePlan?.FirstOrDefault(s => s.RuleId == DefaultSelectedTeeGroupBookingPricingOption.RackRateId)?.ClassName == null)
                {
                    MessageBox.Show("Group Price not available");
                    return;
                }

                // For example, three players ticked at a band price of 25 give Players = 3 and
                // Total = 75, with Price holding the per-player 25.
                firstSlotTotal = firstGroupPlayerList.Count() * firstbndprice;
                // priceInfo is the matched price plan entry, or null when the option has no
                // RackRateId. It is passed on to the tee time inventory builder.
                var priceInfo = DefaultSelectedTeeGroupBookingPricingOption.RackRateId != null ? Group2PricePlan?.FirstOrDefault(s => s.RuleId == DefaultSelectedTeeGroupBookingPricingOption.RackRateId) : null;
                // Discount fields start at "0" and "0%". Customer and TeeGroupBooking point at the
                // shared booking objects rather than the local customer copy. TeeTimeInventory is
                // only built when CourseFoodItemId is set and positive, from the item id, player
                // count, price plan and band price as a double.
                TeeGroupBookingCheckin teeGroupBookingCheckinFirstPrice = new TeeGroupBookingCheckin
                {
                    Players = firstGroupPlayerList.Count(),
                    Total = firstSlotTotal,
                    TeeGroupBookingId = DefaultSelectedTeeGroupBookingPricingOption.TeeGroupBookingId,
                    TeeGroupBookingPricingOptionId = DefaultSelectedTeeGroupBookingPricingOption.ID,
                    IncludesCart = DefaultSelectedTeeGroupBookingPricingOption.IncludesCart,
                    RackRateId = DefaultSelectedTeeGroupBookingPricingOption.RackRateId,
                    Price = firstbndprice,
                    SelectedGroupPricingPlans = DefaultSelectedTeeGroupBookingPricingOption.RackRateId != null ? Group2PricePlan?.FirstOrDefault(s => s.RuleId == DefaultSelectedTeeGroupBookingPricingOption.RackRateId)?.ClassName : null,
                    SelectedDiscoutToBeApplied = "0",
                    SelectedDiscoutToBeShown = "0%",
                    Customer = teeGroupBooking.Customer,
                    TeeGroupBooking = teeGroupBooking,
                    CourseFoodItemId = DefaultSelectedTeeGroupBookingPricingOption.CourseFoodItemId,
                    TeeTimeInventory = DefaultSelectedTeeGroupBookingPricingOption.CourseFoodItemId != null && DefaultSelectedTeeGroupBookingPricingOption.CourseFoodItemId > 0 ?
                    ApplicationData.Instance.OrderViewModel.AddTeeTimeInventory2(Convert.ToInt64(DefaultSelectedTeeGroupBookingPricingOption.CourseFoodItemId), firstGroupPlayerList.Count(), priceInfo, Convert.ToDouble(firstbndprice)) : null
                };

                // The multi-slot dialog is closed on the UI thread, and awaiting the dispatcher
                // operation lets that close finish before the entry is added. Every band block
                // repeats this, so the dialog is closed once any band is processed.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() => this.IsCheckinMultipleSlotsOpen = false));

                teeGroupBookingCheckins.Add(teeGroupBookingCheckinFirstPrice);
            }

            if (secondGroupPlayerList != null && secondGroupPlayerList.Count() != 0)
            {
                // The second band has the same price plan check, keyed on the optional selected
                // option. Returning here also drops an already built first-band entry, and nothing
                // is checked in.
                if (Group2PricePlan?.FirstOrDefault(s => s.RuleId == OptionalSelectedTeeGroupBookingPricingOption.RackRateId)?.ClassName == null)
                {
                    MessageBox.Show("Group Price not available");
                    return;
                }

                // The second band follows the first band's arithmetic: count times band price.
                secondSlotTotal = secondGroupPlayerList.Count() * secondbndprice;
                var priceInfo = OptionalSelectedTeeGroupBookingPricingOption.RackRateId != null ? Group2PricePlan?.FirstOrDefault(s => s.RuleId == OptionalSelectedTeeGroupBookingPricingOption.RackRateId) : null;
                TeeGroupBookingCheckin teeGroupBookingCheckinSecondPrice = new TeeGroupBookingCheckin
                {
                    Players = secondGroupPlayerList.Count(),
                    Total = secondSlotTotal,
                    TeeGroupBookingId = OptionalSelectedTeeGroupBookingPricingOption.TeeGroupBookingId,
                    TeeGroupBookingPricingOptionId = OptionalSelectedTeeGroupBookingPricingOption.ID,
                    IncludesCart = OptionalSelectedTeeGroupBookingPricingOption.IncludesCart,
                    RackRateId = OptionalSelectedTeeGroupBookingPricingOption.RackRateId,
                    Price = secondbndprice,
                    SelectedGroupPricingPlans = OptionalSelectedTeeGroupBookingPricingOption.RackRateId != null ? Group2PricePlan?.FirstOrDefault(s => s.RuleId == OptionalSelectedTeeGroupBookingPricingOption.RackRateId)?.ClassName : null,
                    SelectedDiscoutToBeApplied = "0",
                    SelectedDiscoutToBeShown = "0%",
                    Customer = teeGroupBooking.Customer,
                    TeeGroupBooking = teeGroupBooking,
                    CourseFoodItemId = OptionalSelectedTeeGroupBookingPricingOption.CourseFoodItemId,
                    TeeTimeInventory = OptionalSelectedTeeGroupBookingPricingOption.CourseFoodItemId != null && OptionalSelectedTeeGroupBookingPricingOption.CourseFoodItemId > 0 ?
                    ApplicationData.Instance.OrderViewModel.AddTeeTimeInventory2(Convert.ToInt64(OptionalSelectedTeeGroupBookingPricingOption.CourseFoodItemId), secondGroupPlayerList.Count(), priceInfo, Convert.ToDouble(secondbndprice)) : null
                };

                await Application.Current.Dispatcher.BeginInvoke(new Action(() => this.IsCheckinMultipleSlotsOpen = false));

                teeGroupBookingCheckins.Add(teeGroupBookingCheckinSecondPrice);
            }

            // The third band has no price plan check and leaves SelectedGroupPricingPlans unset.
            // Its RackRateId still selects priceInfo for the inventory.
            if (thirdGroupPlayerList != null && thirdGroupPlayerList.Count() != 0)
            {
                thirdSlotTotal = thirdGroupPlayerList.Count() * thirdbndprice;
                var priceInfo = DefaultTeeGroupBookingPricingOption.RackRateId != null ? Group2PricePlan?.FirstOrDefault(s => s.RuleId == DefaultTeeGroupBookingPricingOption.RackRateId) : null;
                TeeGroupBookingCheckin teeGroupBookingCheckinThirdPrice = new TeeGroupBookingCheckin
                {
                    Players = thirdGroupPlayerList.Count(),
                    Total = thirdSlotTotal,
                    TeeGroupBookingId = DefaultTeeGroupBookingPricingOption.TeeGroupBookingId,
                    TeeGroupBookingPricingOptionId = DefaultTeeGroupBookingPricingOption.ID,
                    IncludesCart = DefaultTeeGroupBookingPricingOption.IncludesCart,
                    RackRateId = DefaultTeeGroupBookingPricingOption.RackRateId,
                    Price = thirdbndprice,
                    SelectedDiscoutToBeApplied = "0",
                    SelectedDiscoutToBeShown = "0%",
                    Customer = teeGroupBooking.Customer,
                    TeeGroupBooking = teeGroupBooking,
                    CourseFoodItemId = DefaultTeeGroupBookingPricingOption.CourseFoodItemId,
                    TeeTimeInventory = DefaultTeeGroupBookingPricingOption.CourseFoodItemId != null && DefaultTeeGroupBookingPricingOption.CourseFoodItemId > 0 ?
                    ApplicationData.Instance.OrderViewModel.AddTeeTimeInventory2(Convert.ToInt64(DefaultTeeGroupBookingPricingOption.CourseFoodItemId), thirdGroupPlayerList.Count(), priceInfo, Convert.ToDouble(thirdbndprice)) : null
                };

                await Application.Current.Dispatcher.BeginInvoke(new Action(() => this.IsCheckinMultipleSlotsOpen = false));

                teeGroupBookingCheckins.Add(teeGroupBookingCheckinThirdPrice);
            }

            // The fourth band matches the third, using OptionalTeeGroupBookingPricingOption and
            // the fourth band price.
            if (fourthGroupPlayerList != null && fourthGroupPlayerList.Count() != 0)
            {
                fourthSlotTotal = (fourthGroupPlayerList.Count()) * fourthbndprice;
                var priceInfo = OptionalTeeGroupBookingPricingOption.RackRateId != null ? Group2PricePlan?.FirstOrDefault(s => s.RuleId == OptionalTeeGroupBookingPricingOption.RackRateId) : null;
                TeeGroupBookingCheckin teeGroupBookingCheckinFourthPrice = new TeeGroupBookingCheckin
                {
                    Players = fourthGroupPlayerList.Count(),
                    Total = fourthSlotTotal,
                    TeeGroupBookingId = OptionalTeeGroupBookingPricingOption.TeeGroupBookingId,
                    TeeGroupBookingPricingOptionId = OptionalTeeGroupBookingPricingOption.ID,
                    IncludesCart = OptionalTeeGroupBookingPricingOption.IncludesCart,
                    RackRateId = OptionalTeeGroupBookingPricingOption.RackRateId,
                    Price = fourthbndprice,
                    SelectedDiscoutToBeApplied = "0",
                    SelectedDiscoutToBeShown = "0%",
                    Customer = teeGroupBooking.Customer,
                    TeeGroupBooking = teeGroupBooking,
                    CourseFoodItemId = OptionalTeeGroupBookingPricingOption.CourseFoodItemId,
                    TeeTimeInventory = OptionalTeeGroupBookingPricingOption.CourseFoodItemId != null && OptionalTeeGroupBookingPricingOption.CourseFoodItemId > 0 ?
                    ApplicationData.Instance.OrderViewModel.AddTeeTimeInventory2(Convert.ToInt64(OptionalTeeGroupBookingPricingOption.CourseFoodItemId), fourthGroupPlayerList.Count(), priceInfo, Convert.ToDouble(fourthbndprice)) : null
                };

                await Application.Current.Dispatcher.BeginInvoke(new Action(() => this.IsCheckinMultipleSlotsOpen = false));

                teeGroupBookingCheckins.Add(teeGroupBookingCheckinFourthPrice);
            }

            // All collected entries go to the order view model in band order, together with the
            // local customer copy. The tab change is then published through the event aggregator
            // so the POS view comes to the front.
            ApplicationData.Instance.OrderViewModel.CheckinGroupReservation(customer, teeGroupBookingCheckins);
            EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
        }

        /// <summary>
        /// IsBusy is raised before the request and lowered in both the OK and non-OK branches of
        /// the callback.
        /// </summary>
        private void CallLightSpeedTeeGroupBookingCheckinAPI(TeeGroupBookingCheckinlist teeGroupBookingCheckinlist)
        {
            this.IsBusy = true;

            POSDataAccess.LightSpeedTeeGroupBookingCheckin(teeGroupBookingCheckinlist, xx =>
             {
                 // Only an HTTP 200 response is deserialized. Any other status shows the transport
                 // error message in an alert on the UI thread.
                 if (xx.StatusCode == HttpStatusCode.OK)
                 {
                     CreateOrderResponseBody responseBody = JsonConvert.DeserializeObject<CreateOrderResponseBody>(xx.Content);
                     // A body Status of 1 counts as success. Any other value shows the body's
                     // message in a message box.
                     if (responseBody.Status == 1)
                     {
                         // The callback is not assumed to run on the UI thread, so the alert,
                         // printing and browser launch are marshalled through the dispatcher. The
                         // 2000 passed to ShowAlert is left as given.
                         Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                         {
                             AlertManager.ShowAlert(responseBody.Message, null, 2000);

                             // Printing and opening the transaction only happen when Record is a
                             // CreateOrderRequestBody whose LSEntity is the settings LSEntity
                             // type. Otherwise only the alert is shown.
                             if (responseBody.Record is CreateOrderRequestBody orderDetail
                                && orderDetail.LSEntity is POSApp.Data.DataModels.Settings.LSEntity lsEntity)
                             {
                                 PrintReciept printReceipt = new PrintReciept(orderDetail);
                                 printReceipt.PrintTeeGroupBookingCheckinStarters();
                                 // The entity id is appended to a fixed register address and
                                 // opened with Process.Start, which hands the address to the
                                 // system's default handler. A null id adds nothing to the
                                 // address.
                                 long? lightspeedtransactionId = lsEntity.LSEntityId;
                                 Process.Start("https://us.lightspeedapp.com/register.php?form_name=load_transaction&transaction_id=" + lightspeedtransactionId.ToString());
                             }
                         }));
                     }
                     else
                     {
                         MessageBox.Show(responseBody.Message);
                     }

                     // IsBusy is cleared from the callback thread immediately, without waiting for
                     // the queued UI work to run.
                     this.IsBusy = false;
                 }
                 else
                 {
                     Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                     {
                         RadWindow.Alert(xx.ErrorMessage);
                     }));
                     this.IsBusy = false;
                 }
             });
        }

        /// <summary>
        /// This property backs the selected row of the multi-booking player grid.
        /// </summary>
        public MultiBookingPlayers SelectedMultiBookingPlayers
        {
            get
            {
                return _SelectedMultiBookingPlayers;
            }

            set
            {
                _SelectedMultiBookingPlayers = value;
                RaisePropertyChanged("SelectedMultiBookingPlayers");
                // On a non-null selection the footer totals are recomputed right away. A reset to
                // null is then queued on the dispatcher, so the row does not stay selected. That
                // queued set re-enters this setter with null, which skips the recalculation and
                // the reset, so there is no loop.
                if (value != null)
                {
                    this.SetMultiCheckinFooterTotals();

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.SelectedMultiBookingPlayers = null;
                        this.RaisePropertyChanged("SelectedMultiBookingPlayers");
                    }));
                }
            }
        }

        /// <summary>
        /// Switching course relaunches the application rather than reloading in place.
        /// </summary>
        public void onSelectedCourse(Course selectedTeeshetCourse)
        {
            // The chosen course is stored first, because the save below serializes
            // ManagementCompanyCourseSelected.
            ApplicationData.Instance.ManagementCompanyCourseSelected = selectedTeeshetCourse;
            // SavelocalDB is async void and is not awaited, so the steps below start without
            // waiting for its writes to complete.
            SavelocalDB();
            ClearApplicationData();
            // The flag is set after ClearApplicationData and before the bootstrapper runs, so the
            // restarted app can see that the switch came from the tee sheet.
            ApplicationData.Instance.StarterCourseSwitchFromTeesheet = true;
            // The current main window is captured before Run so that the window closed afterwards
            // is the one that was showing before the restart.
            Window mainWindow = Application.Current.MainWindow;
            var brtsp = new BootStrapper();
            brtsp.Run();
            mainWindow.Close();
        }

        /// <summary>
        /// Both records are saved as JSON strings, club first and then course, each awaited in
        /// turn.
        /// </summary>
        private async void SavelocalDB()
        {
            Club club = ApplicationData.Instance.SelectedCourse.Club;

            // The club is looked up by ClubId in the management company's club list rather than
            // taken from the course object. If no club matches, FirstOrDefault yields null and
            // that null is what gets serialized.
            await DataAccess.SaveClub((JsonConvert.SerializeObject(ApplicationData.Instance.ManagementCompany.Clubs.FirstOrDefault(x => x.ClubId == club.ClubId))));

            await DataAccess.SaveSelectedCourse((JsonConvert.SerializeObject(ApplicationData.Instance.ManagementCompanyCourseSelected)));
        }
    }
}

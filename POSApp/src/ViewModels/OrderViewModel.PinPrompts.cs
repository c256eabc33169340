/*
 * Recomputes discounts and prices for tee-booking members and group check-ins when a booking is
 * added to a watched collection, and guards order removal, item removal and quantity changes
 * behind a PIN checked by the server. The two collection handlers read the shared fields
 * teebookingGroupMember and teeGroupbookingCheckin, which must be set before the booking is added,
 * and write the prices back onto the matching members. Each PIN prompt opens a modal
 * CustomerPinPopupView whose Submit sends the club id and typed PIN to POSDataAccess.GetUserPin.
 * The response callback hands UI work to the dispatcher, which either runs the guarded action and
 * closes the dialog or shows a message and enables Submit again for another try. Three prompts
 * first ask ValidatePassword about the order's PinPassword and act at once when it returns true;
 * quantity changes end in ApplyMenuItemQuantityTextChanged, which rebuilds line totals and the
 * order total.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Windows;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Models;
using POSApp.ViewModels.Payment;
using POSApp.Views;
using TeeBooking = POSApp.Data.DataModels.TeeBooking;
using POSApp.Helpers;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        #region Private Members
        /// <summary>
        /// Member whose ID selects which members of an added TeeBooking get repriced, and whose
        /// SelectedDiscoutToBeApplied string supplies the percentage. If it is null when a booking
        /// is added, the handler throws and the exception is only logged.
        /// </summary>
        private TeeBookingGroupMember teebookingGroupMember;
        /// <summary>
        /// Discount amount from the last matched member's GetPercentageDiscount; the no-inventory
        /// branch caps it at that member's price before storing it. Each match overwrites it.
        /// </summary>
        private double teeBookingDiscount;
        /// <summary>
        /// Check-in whose TeeGroupBookingPricingOptionId picks which check-ins of an added
        /// TeeGroupBooking are repriced; a null SelectedDiscoutToBeApplied on it counts as 0
        /// percent.
        /// </summary>
        private TeeGroupBookingCheckin teeGroupbookingCheckin;

        /// <summary>
        /// Runs on Add actions and reads only e.NewItems[0], so in an add carrying several items,
        /// items after the first are not repriced. Every member whose ID equals
        /// teebookingGroupMember.ID is repriced with that member's discount percentage.
        /// </summary>
        private void NominalFeeCourseCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any exception is logged and the handler returns; because List.ForEach stops at the
            // throw, members repriced before it keep their new values while later ones keep their
            // old ones.
            try
            {
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                {
                    // The as-cast gives null for an item that is not a TeeBooking, and the next
                    // line then throws; the catch below logs it.
                    var item = (e.NewItems[0] as TeeBooking);
                    item.TeeBookingGroupMember.ForEach(m =>
                    {
                        if (m.ID == teebookingGroupMember.ID)
                        {
                            // Convert.ToDecimal on a string gives 0 for a null string and throws
                            // FormatException for text that is not a number, which is caught and
                            // logged.
                            var discountPercentage = Convert.ToDecimal(teebookingGroupMember.SelectedDiscoutToBeApplied);
                            // Computed for both branches, but only the branch without tee-time
                            // inventory uses it; the inventory branch takes its amount from the
                            // inventory after ApplyDiscountToTeeTimeInventory.
                            teeBookingDiscount = (double)m.GetPercentageDiscount(discountPercentage);
                            if (m.TeeTimeInventory != null)
                            {
                                // The third argument is true when BookingSource, lower-cased,
                                // equals "web"; a null BookingSource throws here. The inventory's
                                // SellingPrice and DiscountAmount read below are the values this
                                // call leaves.
                                ApplyDiscountToTeeTimeInventory(m.TeeTimeInventory, discountPercentage, item.BookingSource.ToLower().Equals("web"));
                                // The two totals sum, across all combo details, their selected
                                // options' UnitPrice and TotalPrice respectively. Example: combos
                                // with option unit prices 5 and 3 give modifierPrice 8.
                                decimal modifierPrice = m.TeeTimeInventory.ComboOrderDetails.Select(s => s.SelectedOptions.Sum(a => a.UnitPrice)).Sum() ?? 0;
                                decimal modifierDiscountedPrice = m.TeeTimeInventory.ComboOrderDetails.Select(s => s.SelectedOptions.Sum(a => a.TotalPrice)).Sum() ?? 0;
                                m.DiscountAmount = Convert.ToDouble(m.TeeTimeInventory.DiscountAmount);
                                // Unit price is the inventory selling price plus its own options'
                                // UnitPrice plus combo modifierPrice, rounded half away from zero
                                // to two places. Example: 40 + 2.50 + 8 = 50.50.
                                m.UnitPrice = Math.Round(Convert.ToDouble(m.TeeTimeInventory.SellingPrice + (m.TeeTimeInventory.SelectedOptions.Sum(s => s.UnitPrice) + (modifierPrice))), 2, MidpointRounding.AwayFromZero);
                                // List price uses the inventory UnitListPrice (0 when null), its
                                // options' Price and the combo options' TotalPrice sum, also
                                // rounded to two places.
                                m.UnitListPrice = Math.Round(Convert.ToDouble(m.TeeTimeInventory.UnitListPrice.GetValueOrDefault() + ((m?.TeeTimeInventory?.SelectedOptions.Sum(s => s.Price) ?? 0) + modifierDiscountedPrice)), 2, MidpointRounding.AwayFromZero);
                                // The applied percentage keeps two decimals; the shown one is
                                // rounded to a whole number half away from zero, so 12.5 is shown
                                // as "13%".
                                m.SelectedDiscoutToBeApplied = Math.Round(discountPercentage, 2, MidpointRounding.AwayFromZero).ToString();
                                m.SelectedDiscoutToBeShown = Math.Round(discountPercentage, MidpointRounding.AwayFromZero).ToString() + "%";
                            }
                            else
                            {
                                // Caps the discount at the member's price, so the unit price can't
                                // go negative. Example: price 30 and a computed discount of 36
                                // give discount 30 and unit price 0. A null Price makes the
                                // comparison false, so the uncapped discount is used.
                                if (teeBookingDiscount > m.Price)
                                {
                                    teeBookingDiscount = m.Price.GetValueOrDefault();
                                    m.DiscountAmount = teeBookingDiscount;
                                }
                                else
                                {
                                    m.DiscountAmount = teeBookingDiscount;
                                }
                                // Example: price 60 and discount 15 give UnitPrice 45 and
                                // UnitListPrice 60; a null price counts as 0 in both.
                                m.UnitPrice = Math.Round((m.Price.GetValueOrDefault() - m.DiscountAmount.GetValueOrDefault()), 2, MidpointRounding.AwayFromZero);
                                m.UnitListPrice = Math.Round((m.Price).GetValueOrDefault(), 2, MidpointRounding.AwayFromZero);
                            }
                        }
                    });
                }

            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the collection change itself still
                // stands.
                ApplicationModules.Logging.ApplicationLogger.Error(ex.Message);
            }

        }

        /// <summary>
        /// Same pattern as the tee-booking handler, but matches check-ins by pricing option id
        /// instead of member ID, writes Total instead of unit and list prices, and reads only the
        /// first added item.
        /// </summary>
        private void GroupCheckInCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                {
                    var item = (e.NewItems[0] as TeeGroupBooking);
                    item.TeeGroupBookingCheckins.ForEach(groupBooking =>
                    {
                        if (groupBooking.TeeGroupBookingPricingOptionId == teeGroupbookingCheckin.TeeGroupBookingPricingOptionId)
                        {
                            // A null discount string is replaced with "0" before conversion, so an
                            // unset discount reprices at 0 percent instead of throwing.
                            var discountPercentage = Convert.ToDecimal((teeGroupbookingCheckin.SelectedDiscoutToBeApplied)??"0");
                            if (groupBooking.TeeTimeInventory != null)
                            {
                                // Called without the web-source flag that the tee-booking handler
                                // passes.
                                ApplyDiscountToTeeTimeInventory(groupBooking.TeeTimeInventory, discountPercentage);
                                decimal modifierPrice = groupBooking.TeeTimeInventory.ComboOrderDetails.Select(s => s.SelectedOptions.Sum(a => a.UnitPrice)).Sum() ?? 0;
                                decimal modifierDiscountedPrice = groupBooking.TeeTimeInventory.ComboOrderDetails.Select(s => s.SelectedOptions.Sum(a => a.TotalPrice)).Sum() ?? 0;
                                groupBooking.DiscountAmount = groupBooking.TeeTimeInventory.DiscountAmount.GetValueOrDefault();
                                // Total is the inventory selling price plus its options' Price
                                // plus the combo options' TotalPrice sum, rounded half away from
                                // zero. Example: 40 + 5 + 6 = 51.
                                groupBooking.Total = Math.Round(groupBooking.TeeTimeInventory.SellingPrice + ((groupBooking?.TeeTimeInventory?.SelectedOptions.Sum(s => s.Price) ?? 0) + modifierDiscountedPrice), 2, MidpointRounding.AwayFromZero);
                                groupBooking.SelectedDiscoutToBeApplied = Math.Round(discountPercentage, 2, MidpointRounding.AwayFromZero).ToString();
                                groupBooking.SelectedDiscoutToBeShown = Math.Round(discountPercentage, MidpointRounding.AwayFromZero).ToString() + "%";
                            }
                            else
                            {
                                // Without inventory the discount is not capped, unlike the
                                // tee-booking branch: if GetPercentageDiscount gives 20 on a
                                // UnitTotalPrice of 80, Total becomes 60.
                                var discountappliedder = groupBooking.GetPercentageDiscount(discountPercentage);
                                groupBooking.DiscountAmount = discountappliedder;
                                groupBooking.Total = (groupBooking.UnitTotalPrice) - discountappliedder;
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Logged by message only; check-ins processed before the throw keep their new
                // values.
                ApplicationModules.Logging.ApplicationLogger.Error(ex.Message);
            }
        }

        #endregion

        #region Order Checkin Methods

        /// <summary>
        /// Always asks for a PIN before removing the order; there is no ValidatePassword shortcut
        /// here. On a valid PIN it calls RemoveOrder with the caller's archive flag.
        /// </summary>
        public void PromptPinCheckForRemoveOrder(POSOrder selectedOrder, bool intentionIsToArchivePermanently)
        {
            var pinview = new CustomerPinPopupView();
            // Runs on each Submit click; the dialog stays open through failed attempts until a
            // valid PIN closes it or the user closes it.
            pinview.EditSubmit.Click += (s, ewg) =>
            {
                // Disabled at once so a second click can't start another request while one is
                // pending; each non-success path below enables it again.
                pinview.EditSubmit.IsEnabled = false;
                // Reads the club through SelectedCourse.Club; a null link in that chain throws
                // outside the try and is not handled here.
                long? clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                string password = pinview.PasswordBoxPassword.Password;
                try
                {
                    // The callback gets the HTTP response; all UI work inside it goes through
                    // Application.Current.Dispatcher.BeginInvoke so it runs on the UI thread
                    // whatever thread calls back.
                    POSDataAccess.GetUserPin(
                        clubId,
                        password,
                        (xx) =>
                        {
                            // A body that deserializes to null, or a Status other than 1, skips
                            // both branches and falls to the HTTP status checks below.
                            var model = JsonConvert.DeserializeObject<Views.PinModel>(xx.Content);
                            // Status 1 means the server judged the PIN; record.Valid then decides
                            // between running the action and showing the server's refusal message.
                            if (model != null && model.Status == 1)
                            {
                                if (model.record.Valid)
                                {
                                    // RemoveOrder runs before Close; BeginInvoke only queues this,
                                    // so the return below stops the callback from reaching the
                                    // status messages.
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            RemoveOrder(selectedOrder, intentionIsToArchivePermanently);
                                            pinview.Close();
                                        }
                                    ));
                                    return;
                                }
                                else
                                {
                                    // Wrong PIN: Submit is enabled again and the server's message
                                    // is shown, leaving the dialog open for another try.
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        pinview.EditSubmit.IsEnabled = true;
                                        System.Windows.Forms.MessageBox.Show(
                                               model.Message,
                                               "Fairway Register",
                                               System.Windows.Forms.MessageBoxButtons.OK,
                                               System.Windows.Forms.MessageBoxIcon.Information);
                                    }
                                    ));
                                    return;
                                }
                            }

                            // This is reached when the PIN model is missing or its Status is not
                            // 1. It shows the server's message when the HTTP status is OK, and a
                            // generic message otherwise; either way Submit is enabled again.
                            if (xx.StatusCode == HttpStatusCode.OK)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // Parses the same body as AppSettingsResponse and reads its
                                    // Message through the BaseResponseBody cast; a body that fails
                                    // to parse throws inside the dispatcher call.
                                    var responseobject = (BaseResponseBody)JsonConvert.DeserializeObject<POSApp.Data.DataModels.Settings.AppSettingsResponse>(xx.Content);
                                    MessageBox.Show(responseobject.Message,
                                        ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK,
                                        MessageBoxImage.Asterisk);
                                    pinview.EditSubmit.IsEnabled = true;
                                }));
                            }
                            else
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // Non-OK HTTP status gets a fixed message because the body may
                                    // not hold a usable Message.
                                    MessageBox.Show("Something went wrong",
                                        ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK,
                                        MessageBoxImage.Asterisk);
                                    pinview.EditSubmit.IsEnabled = true;
                                }));
                            }
                        }
                    );
                }
                catch (Exception ex)
                {
                    // Catches exceptions thrown while GetUserPin is called; a callback that runs
                    // later is outside this try. Submit is enabled again so the user can retry.
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    pinview.EditSubmit.IsEnabled = true;
                }
            };
            // Blocks until the dialog closes; the Submit handler must be wired before this call.
            pinview.ShowDialog();
        }

        /// <summary>
        /// Removes the item given by prm, asking for a PIN first unless ValidatePassword accepts
        /// the order's PinPassword.
        /// </summary>
        public void PromptPinCheckForCancel(object prm)
        {

            var pinview = new CustomerPinPopupView();

            // POSOrder being null passes null; any result other than true leads to the PIN dialog.
            var timepasswordcheckresponse = new POSDataAccess().ValidatePassword(POSOrder?.PinPassword);
            if (timepasswordcheckresponse != true)
            {
                // Stamped when the prompt opens; the shortcut path below leaves it unchanged.
                ApplicationData.TimeStamp = DateTime.Now;
                pinview.ShowInTaskbar = false;
                // Cleared before the dialog is shown and set back to true only after ShowDialog
                // returns, whether the PIN was accepted or the dialog was closed.
                ApplicationData.ApplicationAcceptsGenericKeys = false;
                pinview.EditSubmit.Click += (s, ewg) =>
                {
                    pinview.EditSubmit.IsEnabled = false;
                    long? clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                    string password = pinview.PasswordBoxPassword.Password;
                    try
                    {
                        POSDataAccess.GetUserPin(
                            clubId,
                            password,
                            (xx) =>
                            {
                                var model = JsonConvert.DeserializeObject<Views.PinModel>(xx.Content);
                                if (model != null && model.Status == 1)
                                {
                                    if (model.record.Valid)
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                // A valid PIN removes the item, then closes the
                                                // dialog, which lets ShowDialog below return.
                                                RemoveItem(prm);
                                                pinview.Close();
                                            }
                                        ));
                                        return;
                                    }
                                    else
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            pinview.EditSubmit.IsEnabled = true;
                                            System.Windows.Forms.MessageBox.Show(
                                                   model.Message,
                                                   "Fairway Register",
                                                   System.Windows.Forms.MessageBoxButtons.OK,
                                                   System.Windows.Forms.MessageBoxIcon.Information);
                                        }
                    ));
                                        return;
                                    }
                                }

                                if (xx.StatusCode == HttpStatusCode.OK)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        // Same fallback as in the other prompts: the server
                                        // message on HTTP OK, a fixed message otherwise, with
                                        // Submit enabled again.
                                        var responseobject = (BaseResponseBody)JsonConvert.DeserializeObject<POSApp.Data.DataModels.Settings.AppSettingsResponse>(xx.Content);
                                        MessageBox.Show(responseobject.Message,
                                            ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK,
                                            MessageBoxImage.Asterisk);
                                        pinview.EditSubmit.IsEnabled = true;
                                    }));
                                }
                                else
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        MessageBox.Show("Something went wrong",
                                            ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK,
                                            MessageBoxImage.Asterisk);
                                        pinview.EditSubmit.IsEnabled = true;
                                    }));
                                }
                            }
                        );
                    }
                    catch (Exception ex)
                    {
                        // Errors raised while starting the request are shown and the dialog stays
                        // open for another try.
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        pinview.EditSubmit.IsEnabled = true;
                    }
                };
                ApplicationData.ApplicationAcceptsGenericKeys = false;
                pinview.ShowDialog();
                // Runs after the dialog closes on either outcome, so generic keys are always
                // turned back on.
                ApplicationData.ApplicationAcceptsGenericKeys = true;
                pinview.Focus();
            }
            else
            {
                // ValidatePassword returned true, so the item is removed without a dialog.
                RemoveItem(prm);
            }

        }

        /// <summary>
        /// Same flow and same RemoveItem action as PromptPinCheckForCancel, including the
        /// ValidatePassword shortcut; a change to one flow needs the same change in the other to
        /// keep them alike.
        /// </summary>
        public void PromptPinCheckForRemoveFromCart(object prm)
        {
            var pinview = new CustomerPinPopupView();

            // Anything other than true from ValidatePassword leads to the PIN dialog below.
            var timepasswordcheckresponse = new POSDataAccess().ValidatePassword(POSOrder?.PinPassword);
            if (timepasswordcheckresponse != true)
            {
                ApplicationData.TimeStamp = DateTime.Now;
                pinview.ShowInTaskbar = false;
                ApplicationData.ApplicationAcceptsGenericKeys = false;
                pinview.EditSubmit.Click += (s, ewg) =>
                {
                    pinview.EditSubmit.IsEnabled = false;
                    long? clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                    string password = pinview.PasswordBoxPassword.Password;
                    try
                    {
                        POSDataAccess.GetUserPin(
                            clubId,
                            password,
                            (xx) =>
                            {
                                var model = JsonConvert.DeserializeObject<Views.PinModel>(xx.Content);
                                if (model != null && model.Status == 1)
                                {
                                    if (model.record.Valid)
                                    {

                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                // Runs on the UI thread via the dispatcher, then
                                                // closes the dialog so ShowDialog returns.
                                                RemoveItem(prm);
                                                pinview.Close();
                                            }
                                        ));
                                        return;
                                    }
                                    else
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            pinview.EditSubmit.IsEnabled = true;
                                            System.Windows.Forms.MessageBox.Show(
                                                   model.Message,
                                                   "Fairway Register",
                                                   System.Windows.Forms.MessageBoxButtons.OK,
                                                   System.Windows.Forms.MessageBoxIcon.Information);
                                        }
                    ));
                                        return;
                                    }
                                }

                                if (xx.StatusCode == HttpStatusCode.OK)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        var responseobject = (BaseResponseBody)JsonConvert.DeserializeObject<POSApp.Data.DataModels.Settings.AppSettingsResponse>(xx.Content);
                                        MessageBox.Show(responseobject.Message,
                                            ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK,
                                            MessageBoxImage.Asterisk);
                                        pinview.EditSubmit.IsEnabled = true;
                                    }));
                                }
                                else
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        MessageBox.Show("Something went wrong",
                                            ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK,
                                            MessageBoxImage.Asterisk);
                                        pinview.EditSubmit.IsEnabled = true;
                                    }));
                                }
                            }
                        );
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        pinview.EditSubmit.IsEnabled = true;
                    }
                };
                ApplicationData.ApplicationAcceptsGenericKeys = false;
                pinview.ShowDialog();
                // Restores generic key handling after the dialog closes, whether the PIN was
                // accepted or not.
                ApplicationData.ApplicationAcceptsGenericKeys = true;
                pinview.Focus();
            }
            else
            {
                // Accepted without a dialog: the item is removed at once.
                RemoveItem(prm);
            }
        }

        /// <summary>
        /// Guards a typed quantity change on a tee-time line. After a valid PIN it keeps the
        /// quantity already on menuItem; the shortcut path sets intendedItemQuantity instead, and
        /// closing the dialog through Closen reverts the quantity.
        /// </summary>
        public void PromptPinCheckForTeeTimeHoleQuantity(OrderDetails menuItem, int intendedItemQuantity)
        {

            var timepasswordcheckresponse = new POSDataAccess().ValidatePassword(POSOrder?.PinPassword);
            if (timepasswordcheckresponse != true)
            {
                var pinview = new CustomerPinPopupView();
                // Wired to Closen, not Submit, so a valid PIN does not trigger this revert.
                pinview.Closen.Click += (s, ewg) =>
                {
                    // Zero means no earlier quantity was recorded, so the typed value stays.
                    // Example: recorded 4, typed 2, close gives 4 again.
                    if (ItemQuantityAlreadyPresentBeforeTextChange != 0)
                    {
                        menuItem.ItemQuantity = ItemQuantityAlreadyPresentBeforeTextChange;
                    }

                    // Refreshes the menu collection so the grid shows the reverted quantity.
                    RaisePropertyChanged("MenuCollection");
                    RefreshCollection(MenuCollection);
                };

                ApplicationData.TimeStamp = DateTime.Now;
                pinview.ShowInTaskbar = false;
                ApplicationData.ApplicationAcceptsGenericKeys = false;
                pinview.EditSubmit.Click += (s, ewg) =>
                {
                    pinview.EditSubmit.IsEnabled = false;
                    long? clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                    string password = pinview.PasswordBoxPassword.Password;
                    try
                    {
                        POSDataAccess.GetUserPin(
                            clubId,
                            password,
                            (xx) =>
                            {
                                var model = JsonConvert.DeserializeObject<Views.PinModel>(xx.Content);
                                if (model != null && model.Status == 1)
                                {
                                    if (model.record.Valid)
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                            {
                                                // Keeps menuItem.ItemQuantity as already typed and
                                                // only rebuilds the line and order totals from it.
                                                ApplyMenuItemQuantityTextChanged(menuItem);
                                                pinview.Close();
                                            }
                                        ));
                                        return;
                                    }
                                    else
                                    {
                                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            pinview.EditSubmit.IsEnabled = true;
                                            System.Windows.Forms.MessageBox.Show(
                                                   model.Message,
                                                   "Fairway Register",
                                                   System.Windows.Forms.MessageBoxButtons.OK,
                                                   System.Windows.Forms.MessageBoxIcon.Information);
                                        }
                    ));
                                        return;
                                    }
                                }

                                if (xx.StatusCode == HttpStatusCode.OK)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        var responseobject = (BaseResponseBody)JsonConvert.DeserializeObject<POSApp.Data.DataModels.Settings.AppSettingsResponse>(xx.Content);
                                        MessageBox.Show(responseobject.Message,
                                            ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK,
                                            MessageBoxImage.Asterisk);
                                        pinview.EditSubmit.IsEnabled = true;
                                    }));
                                }
                                else
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        MessageBox.Show("Something went wrong",
                                            ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK,
                                            MessageBoxImage.Asterisk);
                                        pinview.EditSubmit.IsEnabled = true;
                                    }));
                                }
                            }
                        );
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        pinview.EditSubmit.IsEnabled = true;
                    }
                };
                ApplicationData.ApplicationAcceptsGenericKeys = false;
                pinview.ShowDialog();
                ApplicationData.ApplicationAcceptsGenericKeys = true;
                pinview.Focus();
            }
            else
            {
                // Shortcut path: sets intendedItemQuantity and recomputes, with no dialog shown.
                ApplyMenuItemQuantityDecreased(menuItem, intendedItemQuantity);
            }
        }

        /// <summary>
        /// Keeps the quantity typed into the line and rebuilds its totals from the per-unit prices.
        /// </summary>
        public void ApplyMenuItemQuantityTextChanged(OrderDetails menuItem)
        {
            // Each line total is the per-unit value times the quantity. Example: per-unit selling
            // price 12.50 and quantity 3 give 37.50; 10 loyalty points per unit give 30.
            menuItem.SellingPrice = menuItem.IndivisualSellingPrice * menuItem.ItemQuantity;
            menuItem.UnitListPrice = menuItem.IndivisualUnitPrice * menuItem.ItemQuantity;
            // A null per-unit loyalty value leaves the line total null instead of 0.
            menuItem.TotalLoyaltyPoint = menuItem.LoyaltyPoint == null ? (long?)null : (long)(menuItem.LoyaltyPoint * menuItem.ItemQuantity);
            // Runs after the line values are set so the order total includes them; the refresh
            // after it updates the grid.
            UpdateTotal();
            RaisePropertyChanged("MenuCollection");
            RefreshCollection(MenuCollection);
        }

        /// <summary>
        /// Sets the quantity first because ApplyMenuItemQuantityTextChanged reads ItemQuantity from
        /// the item.
        /// </summary>
        private void ApplyMenuItemQuantityDecreased(OrderDetails menuItem, int intendedItemQuantity)
        {
            menuItem.ItemQuantity = intendedItemQuantity;
            ApplyMenuItemQuantityTextChanged(menuItem);
        }

        /// <summary>
        /// Always asks for a PIN, with no ValidatePassword shortcut and no Closen revert; a valid
        /// PIN sets intendedItemQuantity and recomputes totals.
        /// </summary>
        public void PromptPinCheckForMenuItemQuantityDecrease(OrderDetails menuItem, int intendedItemQuantity)
        {
            var pinview = new CustomerPinPopupView();
            pinview.EditSubmit.Click += (s, ewg) =>
            {
                // Disabled while the request is pending; each failure path enables it again.
                pinview.EditSubmit.IsEnabled = false;
                long? clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                string password = pinview.PasswordBoxPassword.Password;
                try
                {
                    POSDataAccess.GetUserPin(
                        clubId,
                        password,
                        (xx) =>
                        {
                            var model = JsonConvert.DeserializeObject<Views.PinModel>(xx.Content);
                            if (model != null && model.Status == 1)
                            {
                                if (model.record.Valid)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            // Applies the new quantity and totals on the UI
                                            // thread, then closes the dialog.
                                            ApplyMenuItemQuantityDecreased(menuItem, intendedItemQuantity);
                                            pinview.Close();
                                        }
                                    ));
                                    return;
                                }
                                else
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        pinview.EditSubmit.IsEnabled = true;
                                        System.Windows.Forms.MessageBox.Show(
                                               model.Message,
                                               "Fairway Register",
                                               System.Windows.Forms.MessageBoxButtons.OK,
                                               System.Windows.Forms.MessageBoxIcon.Information);
                                    }
                                    ));
                                    return;
                                }
                            }

                            if (xx.StatusCode == HttpStatusCode.OK)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // Shows the server's message when the HTTP status is OK but
                                    // the PIN reply was not usable, then enables Submit again.
                                    var responseobject = (BaseResponseBody)JsonConvert.DeserializeObject<POSApp.Data.DataModels.Settings.AppSettingsResponse>(xx.Content);
                                    MessageBox.Show(responseobject.Message,
                                        ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK,
                                        MessageBoxImage.Asterisk);
                                    pinview.EditSubmit.IsEnabled = true;
                                }));
                            }
                            else
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MessageBox.Show("Something went wrong",
                                        ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK,
                                        MessageBoxImage.Asterisk);
                                    pinview.EditSubmit.IsEnabled = true;
                                }));
                            }
                        }
                    );
                }
                catch (Exception ex)
                {
                    // Shows exceptions raised while starting the request and enables Submit so the
                    // user can retry.
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    pinview.EditSubmit.IsEnabled = true;
                }
            };
            // Blocks until a valid PIN closes the dialog or the user closes it; closing without a
            // valid PIN leaves the quantity unchanged.
            pinview.ShowDialog();
        }

        #endregion
    }
}

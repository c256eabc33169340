/*
 * Manages the tax and service-charge exemption state of the current order, discount selection and
 * entry, and the list price, discount and tax figures of each order line, including combo
 * children. It also holds the transaction-in-progress popup, tee-sheet quick pay, voucher deposits
 * and the discount lists. Exemption state lives in the string properties TaxExempt and
 * ServiceChargeExempt, which take the values "All", "None" or "Partial" and are derived from the
 * per-line flags in MenuCollection. Tee bookings, group check-ins and punch cards have no flags
 * here and are counted from the previous state. Nearly every mutator ends with UpdateTotal, so
 * totals follow each flag or discount change. Discount handlers reset gift voucher totals and copy
 * the chosen discount back onto POSOrder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.Events;
using POSApp.Extensions;
using POSApp.PrintReceipt;
using POSApp.Views;
using POSApp.Controls;
using POSApp.Data.DataModels;
using System.Runtime.CompilerServices;
using POSApp.ViewModels.Payment;
using System.ComponentModel.Composition;
using Telerik.Windows.Controls;
using System.Dynamic;
using POSApp.ViewModels;
using System.Windows.Documents;
using Microsoft.Reporting.WinForms;
using System.Collections.ObjectModel;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using System.Windows;
using System.Printing;
using System.Windows.Controls;
using System.Windows.Xps;
using System.Windows.Xps.Serialization;
using POSApp.DialogWindows;
using MvvmValidation;
using System.Windows.Markup;
using System.Net.NetworkInformation;
using Telerik.Windows.Controls.ScheduleView;
using Customer = POSApp.Data.DataModels.Customer;
using POSApp.Helpers;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        #region Order level toogle functionality
        /// <summary>
        /// Flips the service-charge exemption of every menu line at once. From "All" each flag is
        /// cleared and the state becomes "None". From any other state ("None", "Partial" or null)
        /// every flag is set and the state becomes "All". Tee bookings and punch cards are not
        /// touched.
        /// </summary>
        public void UpdateServiceChargePrice()
        {
            if (ServiceChargeExempt == "All")
            {
                MenuCollection.ForEach(x =>
                {
                    x.ServiceChargeExempt = false;
                });
                ServiceChargeExempt = "None";
            }
            else
            {
                MenuCollection.ForEach(x =>
                {
                    x.ServiceChargeExempt = true;
                });
                ServiceChargeExempt = "All";
            }
            UpdateTotal();
        }

        /// <summary>
        /// Order-level tax toggle. "Partial" counts as exempt, so one press on a partly exempt
        /// order clears every menu line and drops the reason. From "None" or null it exempts every
        /// menu line.
        /// </summary>
        public void ToggleOrderLevelTaxExemptionAction()
        {
            if (TaxExempt == "All" || TaxExempt == "Partial")
            {
                MenuCollection.ForEach(x =>
            {
                x.TaxExempt = false;

            });
                TaxExempt = "None";
                // The reason is dropped together with the flags, so the next exemption asks for
                // one again through the check below.
                POSOrder.TaxExemptReason = null;
            }
            else
            {
                MenuCollection.ForEach(x =>
                {
                    x.TaxExempt = true;
                });
                TaxExempt = "All";
                // With no POSOrder the null-conditional gives null, so the reason prompt still
                // opens.
                if (string.IsNullOrEmpty(POSOrder?.TaxExemptReason))
                {
                    AddTaxExemptReasonInToExistingOrder();
                }
            }
            UpdateTotal();
        }

        /// <summary>
        /// Runs after a single line's flag has changed. It recomputes the order state and asks for
        /// a reason only when the order moves from no exemption (null or "None") to some exemption.
        /// For example, "Partial" going to "All" gives no prompt, because the reason was requested
        /// when the order first became partial.
        /// </summary>
        public void ToggleItemLevelTaxExemptionAction()
        {
            string currentStatus = TaxExempt;
            // Must run before TaxExempt is read below, since it recomputes the state and calls
            // UpdateTotal.
            UpdateTaxExemption();

            if (currentStatus == null || currentStatus == "None")
            {
                if (TaxExempt == "All" || TaxExempt == "Partial")
                {
                    if (string.IsNullOrEmpty(POSOrder?.TaxExemptReason))
                    {
                        AddTaxExemptReasonInToExistingOrder();
                    }
                }
            }
        }

        /// <summary>
        /// Derives the order-wide tax state by counting exempt and non-exempt items. Tee bookings,
        /// check-ins and punch cards count as exempt only if the previous state was "All". For
        /// example, with 2 tee bookings and 3 menu lines, previous "All" and all lines exempt, the
        /// count is 5 of 5, giving "All". Clearing one line gives 4 exempt and 1 not, giving
        /// "Partial". After that the bookings count as non-exempt, so the state stays "Partial"
        /// while any booking remains.
        /// </summary>
        public void UpdateTaxExemption()
        {
            // A null state is treated as "None", so non-menu items are tallied as non-exempt.
            if (TaxExempt == null) TaxExempt = "None";
            int totalCount = (MenuCollection.Count() + TeeBookings.Count() + TeeGroupBookingCheckins.Count() + PunchCards.Count());
            int itemTrueCount = 0;
            int itemfalseCount = 0;
            if (TeeBookings.Count > 0 || TeeGroupBookingCheckins.Count > 0 || PunchCards.Count>0)
            {
                if (TaxExempt == "None" || TaxExempt == "Partial")
                {
                    itemfalseCount = TeeBookings.Count() + TeeGroupBookingCheckins.Count()+ PunchCards.Count();
                }
                if (TaxExempt == "All")
                {
                    itemTrueCount = TeeBookings.Count() + TeeGroupBookingCheckins.Count() + PunchCards.Count();
                }
            }
            // Combo children are forced to the parent's flag. A line whose flag is neither true
            // nor false joins neither tally, so neither count can reach the total and the result
            // is "Partial".
            MenuCollection.ForEach(x =>
            {
                if (x.TaxExempt == true)
                {
                    itemTrueCount++;
                    // update condition for combo items here
                    if (x.ComboOrderDetails != null) x.ComboOrderDetails.ForEach(c =>
                    {
                        c.TaxExempt = true;
                    });
                }
                if (x.TaxExempt == false)
                {
                    itemfalseCount++;
                    if (x.ComboOrderDetails != null) x.ComboOrderDetails.ForEach(c =>
                    {
                        c.TaxExempt = false;
                    });
                }
            });

            // An order with no lines, bookings, check-ins or punch cards always resets to "None".
            if (totalCount != 0)
            {
                if (itemTrueCount == totalCount)
                {
                    TaxExempt = "All";
                }
                else if (itemfalseCount == totalCount)
                {
                    TaxExempt = "None";
                    // The reason is cleared only when every item is non-exempt; "All" and
                    // "Partial" keep it.
                    POSOrder.TaxExemptReason = null;
                }
                else
                {
                    TaxExempt = "Partial";

                }
            }
            else TaxExempt = "None";
            UpdateTotal();
        }
        #endregion 
        #region discounts      

        /// <summary>
        /// Returns the amount charged for a line, which is the selling price plus every option's
        /// TotalPrice. It also sets the list price and discount against the per-unit price. A
        /// selling price above unit price × quantity is treated as a markup: discount 0 and list
        /// price raised to the selling price. For example, unit 20, quantity 2 and selling 30 give
        /// list 40, discount 10 and a return of 30 plus options. Selling 50 gives list 50 and
        /// discount 0.
        /// </summary>
        public decimal UpdateTeeTimeInventoryBookingTotal(OrderDetails menuItem)
        {
            decimal amount = 0;
            // Combo lines apply the same rule to each child. The parent's list price and discount
            // become the sums over its children, and the parent's own SellingPrice and options are
            // not added to the amount.
            if (menuItem.ComboOrderDetails != null && menuItem.ComboOrderDetails.Count > 0)
            {
                var discountAmountDefaultValue = (decimal?)0.00M;
                // The parent's discount is zeroed before its children are processed and is then
                // overwritten by their sum.
                menuItem.DiscountAmount = discountAmountDefaultValue;
                foreach (var comboOrderDetail in menuItem.ComboOrderDetails)
                {
                    if (comboOrderDetail.SellingPrice>comboOrderDetail.IndivisualUnitPrice* comboOrderDetail.Quantity)
                    {
                        comboOrderDetail.DiscountAmount = discountAmountDefaultValue;
                        (comboOrderDetail.UnitListPrice)= (comboOrderDetail.SellingPrice);
                        RaisePropertyChanged("UnitListPrice");
                    }
                    else
                    {
                        comboOrderDetail.UnitListPrice = comboOrderDetail.IndivisualUnitPrice * comboOrderDetail.Quantity;
                        comboOrderDetail.DiscountAmount = comboOrderDetail.UnitListPrice - comboOrderDetail.SellingPrice;
                    }
                   
                    amount += comboOrderDetail.SellingPrice;
                    // Each child's SelectedOptions is enumerated without a null check, so every
                    // child needs a non-null list.
                    foreach (var option in comboOrderDetail.SelectedOptions)
                    {
                        if (option.TotalPrice != null)
                        {
                            amount += (decimal)option.TotalPrice;
                        }
                    }
                }
                // A child with a null list price or discount adds zero to the sum.
                menuItem.UnitListPrice = menuItem.ComboOrderDetails.Sum(s => s.UnitListPrice ?? 0);
                menuItem.DiscountAmount = menuItem.ComboOrderDetails.Sum(s => s.DiscountAmount ?? 0);
                // GetDiscountPercentage gets the list price and discount as strings. Its first
                // element becomes the applied value and its last the shown value. A single element
                // fills both, and an empty result leaves the default.
                menuItem.SelectedDiscoutToBeApplied = discountPercentageOrder.GetDiscountPercentage(menuItem.UnitListPrice.ToString(), null, menuItem.DiscountAmount.ToString()).FirstOrDefault();
                menuItem.SelectedDiscoutToBeShown = discountPercentageOrder.GetDiscountPercentage(menuItem.UnitListPrice.ToString(), null, menuItem.DiscountAmount.ToString()).LastOrDefault();
                return amount;
            }

            if (menuItem.SellingPrice > menuItem.IndivisualUnitPrice * menuItem.ItemQuantity)
            {
                var discountAmountDefaultValue2 = (decimal?)0.00M;
                menuItem.DiscountAmount = discountAmountDefaultValue2;
                menuItem.UnitListPrice = (menuItem.SellingPrice);
                RaisePropertyChanged("UnitListPrice");
            }
            else
            {
                menuItem.UnitListPrice = menuItem.IndivisualUnitPrice * menuItem.ItemQuantity;
                
                menuItem.DiscountAmount = menuItem.UnitListPrice - menuItem.SellingPrice;
            }
            amount = menuItem.SellingPrice;
            foreach (var option in menuItem.SelectedOptions)
            {
                if (option.TotalPrice != null)
                {
                    amount += (decimal)option.TotalPrice;
                }
            }
            menuItem.SelectedDiscoutToBeApplied = discountPercentageOrder.GetDiscountPercentage(menuItem.UnitListPrice.ToString(), null, menuItem.DiscountAmount.ToString()).FirstOrDefault();
            menuItem.SelectedDiscoutToBeShown = discountPercentageOrder.GetDiscountPercentage(menuItem.UnitListPrice.ToString(), null, menuItem.DiscountAmount.ToString()).LastOrDefault();
            return amount;
        }

        /// <summary>
        /// Recomputes line tax. Each taxable unit with a TaxGroup loads its tax rows and sums them,
        /// rounded to two places with banker's rounding (1.125 → 1.12, 1.135 → 1.14). A null
        /// menuItem, or a non-combo line without a TaxGroup, is left unchanged.
        /// </summary>
        public void UpdateTeeTimeInventoryTaxExempt(OrderDetails menuItem)
        {
            decimal taxAmount = 0;

            if (menuItem?.ComboOrderDetails != null && menuItem.ComboOrderDetails.Count > 0)
            {
                // calculate combo item's tax
                foreach (var comboOrderDetail in menuItem.ComboOrderDetails)
                {
                    decimal comboItemTaxAmount = 0;
                    // A child without a TaxGroup keeps its existing TaxAmount but adds zero to the
                    // parent's total.
                    if (comboOrderDetail.TaxGroup != null)
                    {
                        comboOrderDetail.OrderLineItemTax = LoadComboOrderLineItemTax(comboOrderDetail);
                        if (comboOrderDetail.OrderLineItemTax != null && comboOrderDetail.OrderLineItemTax.Count > 0)
                            comboItemTaxAmount = Math.Round((decimal)comboOrderDetail.OrderLineItemTax.Sum(x => x.TaxAmount), 2, MidpointRounding.ToEven);
                        comboOrderDetail.TaxAmount = comboItemTaxAmount;
                    }
                    taxAmount += comboItemTaxAmount;
                }
                menuItem.TaxAmount = taxAmount;
            }
            // calculate menu-item's tax
            else if (menuItem?.TaxGroup != null)
            {
                menuItem.OrderLineItemTax = LoadOrderLineItemTax(menuItem);
                if (menuItem.OrderLineItemTax != null && menuItem.OrderLineItemTax.Count > 0)
                    taxAmount = Math.Round((decimal)menuItem.OrderLineItemTax.Sum(x => x.TaxAmount), 2, MidpointRounding.ToEven);

                menuItem.TaxAmount = taxAmount;
            }
        }

        /// <summary>
        /// Handles a change of discount type. DiscountType is resolved from SelectedDiscount, then
        /// the order's saved discount, then a placeholder. Preset discounts fill in Discount, the
        /// placeholder zeroes everything, and the result is copied onto POSOrder before totals are
        /// recomputed.
        /// </summary>
        private void DiscountTypeSelection(object radDropDownButton)
        {
            IsApplyDiscountFromDropDown = false;
            SelectedDiscoutToBeApplied = "";
            // A discount with department rules only zeroes Discount and leaves DiscountType as it
            // was.
            if (SelectedDiscount?.DepartmentRules != null && SelectedDiscount?.DepartmentRules.Count() > 0) Discount = 0M;
            else if (SelectedDiscount != null)
            {
                // CostPlusPercent uses the value type rather than the title, because
                // LoadDiscountNameList has added " (%)" to that title.
                if (SelectedDiscount.ValueType == "CostPlusPercent")
                {
                    DiscountType = SelectedDiscount.ValueType;
                }
                else
                {
                    DiscountType = SelectedDiscount.Title;
                }                           
            }
            else if (POSOrder != null && POSOrder.SelectedDiscount != null)
            {
                DiscountType = POSOrder.SelectedDiscount.Title;
                SelectedDiscount = POSOrder.SelectedDiscount;
            }
            else
            {
                SelectedDiscount = new Discount { Title = POSOrder.DiscountTypeValues.Select };
                DiscountType = POSOrder.DiscountTypeValues.Select;
            }

            // The built-in "Dollar" and "Percentage" keep the amount the user typed. Presets take
            // ValueAmount first, or ValuePercentage when there is no amount.
            if (DiscountType != "Select Type" && DiscountType != "Dollar" && DiscountType != "Percentage")
            {
                if (SelectedDiscount != null)
                {
                    if (SelectedDiscount.ValueAmount != null)
                    {
                        Discount = SelectedDiscount.ValueAmount.Value;
                    }
                    else if (SelectedDiscount.ValuePercentage != null)
                    {
                        Discount = SelectedDiscount.ValuePercentage.Value;
                    }
                }
            }

            if (DiscountType.Equals(POSOrder.DiscountTypeValues.Select))
            {
                Discount = 0M;
                CalculatedDiscount = 0M;
                DiscountType = POSOrder.DiscountTypeValues.Select;
            }

            if (POSOrder != null)
            {
                // ToList takes a snapshot, so Vouchers is refilled with the same objects in the
                // same order.
                var voucherList = Vouchers.ToList();

                voucherList.ToList().ForEach(x =>
                {
                    // Applying a discount affected gift cards; reset their total to the voucher amount.
                    if (x.VoucherType == "Gift")
                        x.Total = x.VoucherAmount;
                });

                Vouchers.Clear();
                voucherList.ForEach(Vouchers.Add);

                // SelectedDiscount is non-null here because each branch above either requires it
                // or assigns it, so Title can be read.
                POSOrder.SelectedDiscount = SelectedDiscount;
                POSOrder.DiscountType = SelectedDiscount.Title;
                POSOrder.Discount = Discount;
                POSOrder.CalculatedDiscount = CalculatedDiscount;
                UpdateTotal();
            }

            // The text box stays editable only for titles without "%" or "$", which are the
            // built-in entries. "Dollar" is editable; a custom "Staff (%)" is not.
            if (!DiscountType.Contains("%") && !DiscountType.Contains("$")) IsDiscountTextBoxEnabled = true;
            else IsDiscountTextBoxEnabled = false;
        }

        /// <summary>
        /// Handles an edited discount value. It rounds the value, resets gift vouchers, syncs the
        /// order and recomputes totals. For a real discount it then calls ApplyDiscountsToItems and
        /// writes Discount and CalculatedDiscount to the order again, so the order holds the values
        /// as they stand after that call.
        /// </summary>
        private void DiscountChanged()
        {
            IsApplyDiscountFromDropDown = false;
            SelectedDiscoutToBeApplied = "";
            // Math.Round on a decimal rounds halves to even: 2.345 → 2.34 and 2.355 → 2.36.
            Discount = System.Math.Round(Discount, 2);
            if (POSOrder != null)
            {
                var voucherList = Vouchers.ToList();

                voucherList.ToList().ForEach(x =>
                {
                    // Applying a discount affected gift cards; reset their total to the voucher amount.
                    if (x.VoucherType == "Gift")
                        x.Total = x.VoucherAmount;
                });

                Vouchers.Clear();
                voucherList.ForEach(Vouchers.Add);

                if (SelectedDiscount != null)
                {
                    POSOrder.SelectedDiscount = SelectedDiscount;
                    POSOrder.DiscountType = SelectedDiscount.Title;

                    if (SelectedDiscount.ValueType == "CostPlusPercent")
                    {
                        DiscountType = SelectedDiscount.ValueType;
                    }
                    else
                    {
                        DiscountType = SelectedDiscount.Title;
                    }
                }
                else
                {
                    SelectedDiscount = new Discount { Title = POSOrder.DiscountTypeValues.Select };
                    POSOrder.DiscountType = SelectedDiscount.Title;
                    DiscountType = SelectedDiscount.Title;
                }

                POSOrder.Discount = Discount;
                POSOrder.CalculatedDiscount = CalculatedDiscount;
                UpdateTotal();
            }
            if (SelectedDiscount != null && SelectedDiscount.Title != "Select Type") ApplyDiscountsToItems();
            if (POSOrder != null)
            {
                if (SelectedDiscount == null)
                    POSOrder.DiscountType = "Select Type";
                else
                {
                    POSOrder.DiscountType = SelectedDiscount.Title;
                    // When an order exists, its SelectedDiscount was set from this same value
                    // above, so this read restores the same reference.
                    SelectedDiscount = POSOrder.SelectedDiscount;
                }

                POSOrder.Discount = Discount;
                POSOrder.CalculatedDiscount = CalculatedDiscount;
            }
        }

        /// <summary>
        /// Clears the IsChecked mark on every order held in ApplicationData.
        /// </summary>
        private void LoadSelectedDiscountOnTabChange()
        {
            ApplicationData.Instance.POSOrders.ToList().ForEach(x =>
            {
                x.IsChecked = false;
            });
            if (POSOrder == null)
            {
                List<Discount> DiscountList = new List<Discount>();
                DiscountList.Add(new Discount { Title = POSOrder.DiscountTypeValues.Select });
            }
        }
        #endregion
        private void OpenRegisterReceipt()
        {
            // The open-register data is saved before the receipt object is created.
            this.SaveOpenRegisterData();
            var openRegisterReceipt = new PrintOpenRegisterReceipt();
        }

        /// <summary>
        /// Builds the order request marked as not completed and places it without payment. This
        /// only happens when an order is open.
        /// </summary>
        private void PrintTipsReceipt()
        {
            if (POSOrder != null)
            {
                var createOrderRequestBody = CreateOrder();
                createOrderRequestBody.IsCompleted = false;
                PlaceOrderWithoutPayment(createOrderRequestBody, true);
            }
        }

        private void StartTransactionProcessing()
        {
        }

        private void TransactionProcessingFinished()
        {
        }

        /// <summary>
        /// Shared by the show and close methods below. It is read and written only inside
        /// dispatcher callbacks, so every access runs on the UI thread.
        /// </summary>
        TransactionProcessPopup transactionProcessPopup = null;
        /// <summary>
        /// Queues work on the UI thread that closes any open popup and shows a fresh one, owned by
        /// the main window, as a modal dialog. BeginInvoke returns to the caller at once;
        /// ShowDialog blocks only the queued callback.
        /// </summary>
        public void StartTransactionProcessing2()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (transactionProcessPopup != null)
                {
                    transactionProcessPopup?.Close();
                    transactionProcessPopup = null;
                }
                // Always true at this point, because the block above has just cleared the field.
                if (transactionProcessPopup == null)
                {
                    transactionProcessPopup = new TransactionProcessPopup();
                    transactionProcessPopup.Owner = Application.Current.MainWindow;
                }
                transactionProcessPopup.ShowDialog();
            }));
        }

        /// <summary>
        /// Same as the method above, but the popup gets no owner window.
        /// </summary>
        public void StartTransactionProcessing3()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (transactionProcessPopup != null)
                {
                    transactionProcessPopup?.Close();
                    transactionProcessPopup = null;
                }
                if (transactionProcessPopup == null)
                {
                    transactionProcessPopup = new TransactionProcessPopup();
                }
                transactionProcessPopup.ShowDialog();
            }));
        }

        /// <summary>
        /// Closes and clears the popup only when its ShowActivated is true; a null field compares
        /// false and nothing happens. While ShowDialog runs its nested message loop, this queued
        /// callback can still run and close the open dialog.
        /// </summary>
        public void TransactionProcessingFinished2()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (transactionProcessPopup?.ShowActivated == true)
                {
                    transactionProcessPopup?.Close();
                    transactionProcessPopup = null;
                }
            }));
        }

        /// <summary>
        /// Builds 101 entries, "0%" through "100%". This happens only when the list is null or
        /// empty; an existing list is kept.
        /// </summary>
        public void DiscountPercentageListBinding()
        {
            if (ItemDiscountPercentList == null || ItemDiscountPercentList?.Count() == 0)
            {
                ItemDiscountPercentList = new List<string>();
                for (int i = 0; i <= 100; i++)
                {
                    ItemDiscountPercentList.Add((i + "%").ToString());
                }
            }
        }

        /// <summary>
        /// Quick pay from the tee sheet. It creates a new order for the current pin-lock user,
        /// attaches the group check-in, marks the order as quick pay, registers and selects it, and
        /// opens the payment options window.
        /// </summary>
        public async void TeeGroupBookingQuickQuickPayment(ReserveTeeViewModel reserveTeeViewModel, Customer customer, TeeGroupBookingCheckin teeGroupBookingCheckin, Decimal Price, IEventAggregator eventAggregator)
        {
            try
            {
                this.reserveTeeViewModel = reserveTeeViewModel;
                EventAggregator = eventAggregator;
                // The customer is copied with GolferId forced to 0. A null customer becomes a
                // blank one with gender "M".
                Customer customerFromTeeBooking = customer == null ? new Customer() { CustomerId = 0, Email = "", FirstName = "", LastName = "", MobileNo = "", GolferId = 0, Gender = "M" } : new Customer() { CustomerId = customer.CustomerId, Email = customer.Email, FirstName = customer.FirstName, LastName = customer.LastName, MobileNo = customer.MobileNo, GolferId = 0, Gender = customer.Gender };
                var selectedGolfUsersForTeeBooking = PrepareSelectedEmployeForOrder(ApplicationData.Instance.CurrentPinLockUser);
                var posOrder = new POSOrder();
                var result = await CreateNewOrderWithoutAdding2(customerFromTeeBooking, selectedGolfUsersForTeeBooking);
                if (result.Status)
                {
                    posOrder = result.ReturnObject as POSOrder;
                }
                else
                {
                    AlertManager.ShowAlert(result.ErrorMessage());
                    return;
                }
                posOrder.TeeGroupBookingCheckins.Add(teeGroupBookingCheckin);
                posOrder.ISQuickPayFromTeeSheet = true;
                ApplicationData.Instance.AddOrder(posOrder);
                RefreshSelectedOrder();
                LaunchPaymentMethodOptionsWindow(false);
            }
            catch (Exception)
            {
            }
        }

        public async void AddVoucherDepositToOrder(VoucherDeposit voucherDeposit, Customer customer)
        {
            var posOrder = POSOrder;
            if (posOrder == null)
            {

                // Without a current order, a new one is created for the customer. The deposit is
                // added, and the order registered, in both cases.
                var result = await CreateNewOrderWithoutAdding2(customer, null, null, null, true);
                if (result.Status)
                {
                    posOrder = result.ReturnObject as POSOrder;
                }
                else
                {
                    AlertManager.ShowAlert(result.ErrorMessage());
                    return;
                }
            }
            posOrder.VoucherDeposits.Add(voucherDeposit);
            ApplicationData.Instance.AddOrder(posOrder);
            RefreshSelectedOrder();
        }

        /// <summary>
        /// Rebuilds the discount list: three fixed entries, then copies of every custom discount
        /// not marked deleted. Copying keeps the " (%)" and " ($)" suffixes off the discounts held
        /// in ApplicationData. For example, "Staff" of type Percent is listed as "Staff (%)".
        /// </summary>
        public void LoadDiscountNameList()
        {
            if (DiscountList != null && DiscountList.Count > 0)
            {
                DiscountList.Clear();
            }
            DiscountList = new ObservableCollection<Discount>();
            DiscountList.Add(new Discount { Title = "Select Type" });
            DiscountList.Add(new Discount { Title = "Percentage" });
            DiscountList.Add(new Discount { Title = "Dollar" });

            if (ApplicationData.Instance.CustomDiscount != null)
            {
                List<Discount> discountList = ApplicationData.Instance.CustomDiscount.Where(x => x.IsDeleted == false).ToList();

                List<Discount> finalizedDiscountList = new List<Discount>();
                finalizedDiscountList.AddRange(discountList);

                foreach (Discount data in finalizedDiscountList)
                {
                    DiscountList.Add(new Discount { Id = data.Id, ClubId = data.ClubId, Title = data.Title, ValueType = data.ValueType, ValueAmount = data.ValueAmount, ValuePercentage = data.ValuePercentage, IsDeleted = data.IsDeleted, CreatedAt = data.CreatedAt, UpdatedAt = data.UpdatedAt, DepartmentRules = data.DepartmentRules });

                    // Percent and CostPlusPercent get " (%)"; "Fixed $" gets " ($)"; any other
                    // value type is left without a suffix.
                    if (data.ValueType == "Percent")
                    {
                        Discount percent = DiscountList.FirstOrDefault(x => x.Id == data.Id);
                        if (percent != null)
                        {
                            percent.Title = percent.Title + " (%)";
                        }
                    }
                    else if (data.ValueType == "Fixed $")
                    {
                        Discount dollar = DiscountList.FirstOrDefault(x => x.Id == data.Id);
                        if (dollar != null)
                        {
                            dollar.Title = dollar.Title + " ($)";
                        }
                    }
                    else if (data.ValueType == "CostPlusPercent")
                    {
                        Discount percent = DiscountList.FirstOrDefault(x => x.Id == data.Id);
                        if (percent != null)
                        {
                            percent.Title = percent.Title + " (%)";
                        }
                    }
                }
            }
        }       
    }
}

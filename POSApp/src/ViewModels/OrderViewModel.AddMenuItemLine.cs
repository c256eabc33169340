/*
 * Builds a new order line from a chosen menu item and appends it to the given order. It finds the
 * item's subcategory in the selected course to fill in the category and department. It copies the
 * menu item into an OrderDetails through a JSON round trip and ties the line to the seat selected
 * in ApplicationData.Instance. It then clears copied identifiers and builds default option
 * selections for the item and for each combo component, keeping any selections the copy already
 * carried. Finally it prices the line from the override amount, the default prices or the
 * customer's pricing schedule, applies the largest matching customer discount, and adds the line
 * to order.Items.
 */
using Microsoft.Practices.Prism.Commands;
using MTLIB;
using Newtonsoft.Json;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using POSApp.ViewModels.Payment;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Printing;
using System.Runtime.CompilerServices;
using Telerik.Windows.Controls;
using POSApp.Data.DataModels.Register;
using POSApp.Services;

namespace POSApp.ViewModels
{
    [Export(typeof(OrderViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class OrderViewModel : PaymentBaseViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Callers must pass a non-null order, because order.TaxExempt, order.Customer and
        /// order.Items are read without a null check. The selected course must also hold a
        /// subcategory that contains this item; otherwise the lookup below returns null and the
        /// assignment from it throws.
        /// </summary>
        private void AddMenuItemInOrderAsNewLine(MenuItem menuItem, POSOrder order)
        {
            // Flattens the subcategories of every menu in the selected course and sorts them by
            // DisplayOrder. Each one is projected into a copy whose MenuItems are only the entries
            // with this item's CourseFoodItemDetailID, and the first copy with any match is taken.
            // FindAll builds a new list, so the course's own lists are left unchanged. For
            // example, if subcategories with DisplayOrder 3 and 1 both list the item, the one with
            // DisplayOrder 1 is chosen.
            var selectedSubCategory = ApplicationData.Instance.SelectedCourse.Menus.SelectMany(y => y.SubCategory)
                                             .OrderBy(z => z.DisplayOrder).ToList()
                                             .Select(z => new SubCategory
                                             {
                                                 ID = z.ID,
                                                 CategoryID = z.CategoryID,
                                                 Name = z.Name,
                                                 DisplayOrder = z.DisplayOrder,
                                                 MenuItems = z.MenuItems.FindAll(menuitem => menuitem.CourseFoodItemDetailID == menuItem.CourseFoodItemDetailID)
                                             }).Where(x => x.MenuItems.Count > 0).FirstOrDefault();

            menuItem.CategoryID = selectedSubCategory.CategoryID;
            // The department comes from the first matching entry in the chosen subcategory, so it
            // can be null if that entry has no department name.
            menuItem.DepartmentName = selectedSubCategory.MenuItems.Where(x => x.CourseFoodItemDetailID == menuItem.CourseFoodItemDetailID)?.FirstOrDefault()?.DepartmentName;

            menuItem.MealCourseTypeList = ApplicationData.Instance.MealCourseTypes;

            DiscountPercentageListBinding(); 
            // Json.NET maps properties by name, so the round trip turns the MenuItem into a new
            // OrderDetails. Properties with no counterpart are dropped, and the copied collections
            // are new objects rather than the menu item's own.
            string strSerializedMenuItemObj = JsonConvert.SerializeObject(menuItem);
            OrderDetails menuItemObj = JsonConvert.DeserializeObject<OrderDetails>(strSerializedMenuItemObj);

            // Stays null when no order is selected or the selected seat index is out of range,
            // leaving the line unassigned to a seat.
            int? orderSeatNumberObj = null;
            if (ApplicationData.Instance.SelectedPOSOrderIndex > -1)
            {
                // The seat is read from the order selected in ApplicationData, not from the order
                // parameter.
                POSOrder orderObj = ApplicationData.Instance.POSOrders.ElementAt(ApplicationData.Instance.SelectedPOSOrderIndex);
                // Range(0, Count) accepts only valid positions. With 3 seats, index 2 is accepted,
                // while 3 or -1 leave the seat number null.
                if ((Enumerable.Range(0, orderObj.OrderSeats.Count).Contains(ApplicationData.Instance.SelectedIntendedOrderSeatIndex)) && ApplicationData.Instance.SelectedIntendedOrderSeatIndex > -1 && orderObj.OrderSeats.Count() > 0)
                {
                    orderSeatNumberObj = orderObj.OrderSeats.ElementAt(ApplicationData.Instance.SelectedIntendedOrderSeatIndex).SeatNumber;
                }
            }

            // Clears any identifier the round trip copied over. Json.NET matches names without
            // regard to case, so the menu item's Id can land in ID. That Id is kept in
            // CourseFoodItemDetailId instead.
            menuItemObj.ID = 0;
            menuItemObj.CourseFoodItemDetailId = menuItem.Id;
            menuItemObj.CategoryID = menuItem.CategoryID;
            menuItemObj.DepartmentName = menuItem.DepartmentName;
            menuItemObj.MealCourse = menuItem.MealCourse;
            // Widens the nullable id to long?, and null stays null.
            menuItemObj.MealCourseId = menuItem.MealCoursesId == null ? null : (long?)menuItem.MealCoursesId;
            menuItemObj.DisplaySequence = menuItem.DisplaySequence;
            menuItemObj.MealCourseTypeList = menuItem.MealCourseTypeList;
            // Picks the meal course type whose Id equals the item's MealCoursesId. The result is
            // null when the list is null or no entry matches.
            menuItemObj.SelectedMealCourse = menuItem.MealCourseTypeList?.FirstOrDefault(x => x.Id == (menuItem.MealCoursesId == null ? null : (long?)menuItem.MealCoursesId));
            menuItemObj.TotalLoyaltyPoint = menuItem.LoyaltyPoint;
            // Only the exact, case-sensitive value "All" marks the line tax exempt; any other
            // value, including null, gives false.
            menuItemObj.TaxExempt = order.TaxExempt == "All" ? true : false;  
            menuItemObj.OrderSeatNumber = orderSeatNumberObj;
            // Keeps the selections carried over by the copy. When they are non-null, they replace
            // the defaults built below, so the defaults survive only when the copy had no
            // selections.
            ObservableCollection<MenuOption> selectedMenuOptionObjBackUp = menuItemObj.SelectedOptions;
            ObservableCollection<MenuOptionCategory> selectedMenuOptionCategoryObjBackUp = menuItemObj.SelectedOptionCategories;

            // New collections are used so the defaults do not go into the backed-up ones.
            // ComboOrderDetails starts empty, so the combo loop below does nothing unless the menu
            // item has combo details.
            menuItemObj.SelectedOptions = new ObservableCollection<MenuOption>();
            menuItemObj.SelectedOptionCategories = new ObservableCollection<MenuOptionCategory>();
            menuItemObj.ComboOrderDetails = new ObservableCollection<ComboOrderDetail>();

            if (menuItemObj.MenuOption != null)
            {
                foreach (var menuOptionObj in menuItemObj.MenuOption)
                {
                    // Each default option becomes a new selected option with ID 0, a link to the
                    // source option's ID, and TotalPrice starting at the option's Price.
                    if (menuOptionObj.ShouldApplyByDefault)
                    {
                        menuItemObj.SelectedOptions.Add(new MenuOption()
                        {
                            ID = 0,
                            CourseFoodItemOptionID = menuOptionObj.ID,
                            Name = menuOptionObj.Name,
                            Highlight = null,
                            Price = menuOptionObj.Price,
                            UnitPrice = menuOptionObj.UnitPrice,
                            TotalPrice = menuOptionObj.Price,
                            ShouldApplyByDefault = menuOptionObj.ShouldApplyByDefault,
                            CourseFoodItemOptionCategoryId = menuOptionObj.CourseFoodItemOptionCategoryId,
                            IsUpcharged = menuOptionObj.IsUpcharged,
                            UpchargeAmount = menuOptionObj.UpchargeAmount,
                            IsExtra = menuOptionObj.IsExtra,
                            ExtraAmount = menuOptionObj.ExtraAmount,
                            MealCourse = menuOptionObj.MealCourse,
                            SelectedMealCourse = menuOptionObj.SelectedMealCourse,
                            MealCourseTypeList = menuOptionObj.MealCourseTypeList,
                            PriceIfExtra = menuOptionObj.PriceIfExtra,
                        });
                    }
                }
            }
            // A category is added only if it has at least one default option, and it then holds
            // copies of just those options. Each category's MenuOption list must be non-null for
            // the filter to run.
            if (menuItemObj.MenuOptionCategory != null)
            {
                foreach (MenuOptionCategory menuOptionCategoryObj in menuItemObj.MenuOptionCategory)
                {
                    // Here the link is taken from the option's CourseFoodItemOptionID, not from
                    // its ID as in the loop over plain options.
                    List<MenuOption> menuOptions = menuOptionCategoryObj.MenuOption.Where(f => f.ShouldApplyByDefault).ToList();
                    if (menuOptions.Any())
                    {
                        menuItemObj.SelectedOptionCategories.Add(new MenuOptionCategory()
                        {
                            Id = menuOptionCategoryObj.Id,
                            Name = menuOptionCategoryObj.Name,
                            MaxSelectableOptionsLimit = menuOptionCategoryObj.MaxSelectableOptionsLimit,
                            MinSelectableOptionsLimit = menuOptionCategoryObj.MinSelectableOptionsLimit,
                            MenuOption = menuOptions.Select(s => new MenuOption()
                            {
                                ID = 0,
                                CourseFoodItemOptionID = s.CourseFoodItemOptionID,
                                Name = s.Name,
                                Highlight = null,
                                Price = s.Price,
                                UnitPrice = s.UnitPrice,
                                TotalPrice = s.Price,
                                ShouldApplyByDefault = s.ShouldApplyByDefault,
                                CourseFoodItemOptionCategoryId = s.CourseFoodItemOptionCategoryId,
                                IsUpcharged = s.IsUpcharged,
                                UpchargeAmount = s.UpchargeAmount,
                                IsExtra = s.IsExtra,
                                ExtraAmount = s.ExtraAmount,
                                PriceIfExtra = s.PriceIfExtra
                            }).ToList()
                        });
                    }
                }
            }

            // Combo components are converted to ComboOrderDetail through the same JSON round trip.
            // Their Ids are zeroed so none keeps an identifier from the inventory data.
            if (menuItem.ComboInventoryDetails != null && menuItem.ComboInventoryDetails.Count > 0)
            {
                string comboInventoryDetailsObjDataSerialized = JsonConvert.SerializeObject(menuItem.ComboInventoryDetails);
                menuItemObj.ComboOrderDetails = JsonConvert.DeserializeObject<ObservableCollection<ComboOrderDetail>>(comboInventoryDetailsObjDataSerialized);

                foreach (var x in menuItemObj.ComboOrderDetails)
                {
                    x.Id = 0;
                }
            }

            // Repeats, for each combo component, the same steps used for the item: back up the
            // selections, build defaults from options and categories, then restore the backups if
            // they are non-null. Unlike the item's own options, these copies do not carry the meal
            // course fields.
            foreach (var xx in menuItemObj.ComboOrderDetails)
            {
                ObservableCollection<MenuOption> selectedMenuOptionObjBackUpStated = xx.SelectedOptions;
                ObservableCollection<MenuOptionCategory> selectedMenuOptionCategoryObjBackUpStated = xx.SelectedOptionCategories;

                xx.SelectedOptions = new ObservableCollection<MenuOption>();
                xx.SelectedOptionCategories = new ObservableCollection<MenuOptionCategory>();

                if (xx.MenuOption != null)
                {
                    foreach (var menuOptionObj in xx.MenuOption)
                    {
                        if (menuOptionObj.ShouldApplyByDefault)
                        {
                            xx.SelectedOptions.Add(new MenuOption()
                            {
                                ID = 0,
                                CourseFoodItemOptionID = menuOptionObj.ID,
                                Name = menuOptionObj.Name,
                                Highlight = null,
                                Price = menuOptionObj.Price,
                                UnitPrice = menuOptionObj.UnitPrice,
                                TotalPrice = menuOptionObj.Price,
                                ShouldApplyByDefault = menuOptionObj.ShouldApplyByDefault,
                                CourseFoodItemOptionCategoryId = menuOptionObj.CourseFoodItemOptionCategoryId,
                                IsUpcharged = menuOptionObj.IsUpcharged,
                                UpchargeAmount = menuOptionObj.UpchargeAmount,
                                IsExtra = menuOptionObj.IsExtra,
                                ExtraAmount = menuOptionObj.ExtraAmount,
                                PriceIfExtra = menuOptionObj.PriceIfExtra,
                            });
                        }
                    }
                }
                if (xx.MenuOptionCategory != null)
                {
                    foreach (MenuOptionCategory menuOptionCategoryObj in xx.MenuOptionCategory)
                    {
                        List<MenuOption> menuOptions = menuOptionCategoryObj.MenuOption.Where(f => f.ShouldApplyByDefault).ToList();
                        if (menuOptions.Any())
                        {
                            xx.SelectedOptionCategories.Add(new MenuOptionCategory()
                            {
                                Id = menuOptionCategoryObj.Id,
                                Name = menuOptionCategoryObj.Name,
                                MaxSelectableOptionsLimit = menuOptionCategoryObj.MaxSelectableOptionsLimit,
                                MinSelectableOptionsLimit = menuOptionCategoryObj.MinSelectableOptionsLimit,
                                MenuOption = menuOptions.Select(s => new MenuOption()
                                {
                                    ID = 0,
                                    CourseFoodItemOptionID = s.CourseFoodItemOptionID,
                                    Name = s.Name,
                                    Highlight = null,
                                    Price = s.Price,
                                    UnitPrice = s.UnitPrice,
                                    TotalPrice = s.Price,
                                    ShouldApplyByDefault = s.ShouldApplyByDefault,
                                    CourseFoodItemOptionCategoryId = s.CourseFoodItemOptionCategoryId,
                                    IsUpcharged = s.IsUpcharged,
                                    UpchargeAmount = s.UpchargeAmount,
                                    ExtraAmount = s.ExtraAmount,
                                    IsExtra = s.IsExtra,
                                    PriceIfExtra = s.PriceIfExtra
                                }).ToList()
                            });
                        }
                    }
                }

                // Restores the component's carried selections, which overrides the defaults just
                // built for it.
                if (selectedMenuOptionObjBackUpStated != null)
                {
                    xx.SelectedOptions = selectedMenuOptionObjBackUpStated;
                }
                if (selectedMenuOptionCategoryObjBackUpStated != null)
                {
                    xx.SelectedOptionCategories = selectedMenuOptionCategoryObjBackUpStated;
                }
            }

            // Restored after the combo loop, so the item's own carried selections take precedence
            // over the defaults built earlier.
            if (selectedMenuOptionObjBackUp != null)
            {
                menuItemObj.SelectedOptions = selectedMenuOptionObjBackUp;
            }
            if (selectedMenuOptionCategoryObjBackUp != null)
            {
                menuItemObj.SelectedOptionCategories = selectedMenuOptionCategoryObjBackUp;
            }
            // A quantity of 0 becomes 1, and any other quantity is kept. For example, a copied
            // quantity of 3 stays 3.
            menuItemObj.ItemQuantity = menuItemObj.ItemQuantity == 0 ? 1 : menuItemObj.ItemQuantity;               

            // With price override allowed, the menu item's Amount sets both the unit and the
            // selling price. The customer schedule below then leaves that price alone.
            if (menuItem.AllowPriceOverrideInRegister)
            {
                menuItemObj.IndivisualUnitPrice = menuItem.Amount;
                menuItemObj.IndivisualSellingPrice = menuItem.Amount;
            }
            else
            {
                AssignDefaultPricesForOrderDetails(menuItemObj, menuItem);
            }
            if (order != null)
            {
                // A customer price schedule replaces the default price, but never an overridden
                // price. With a null Customer or a null schedule the null-conditional makes the
                // comparison false, so this is skipped.
                if (order.Customer?.MultipleInventoryPricingSchedule?.Count > 0)
                {
                    if (!menuItem.AllowPriceOverrideInRegister)
                    {
                        // The amount read from the customer's schedule replaces both prices set by
                        // the default branch.
                        decimal amount = menuItem.GetCurrentAmountForCustomer(order.Customer.MultipleInventoryPricingSchedule);
                        menuItemObj.IndivisualUnitPrice = amount;
                        menuItemObj.IndivisualSellingPrice = amount;                        
                    }
                }
            }
            menuItemObj.ResetPrice();           

            // Subcategory rules come first: those with the same department and a SubDepartmentId
            // equal to the line's CategoryID. Only if there are none are department-wide rules
            // with a null SubDepartmentId used. In either group the highest percentage wins. For
            // example, subcategory rules of 5% and 10% give 10%, and a 15% department-wide rule is
            // then ignored. CustomerDiscountRule must be non-null when a customer is set.
            if (order.Customer != null && order.Customer.CustomerDiscountRule.Count > 0)
            {
                List<CustomerDiscountRule> filteredDiscountListBySubCategory = order.Customer.CustomerDiscountRule.Where(x => x.DepartmentName == menuItemObj.DepartmentName && x.SubDepartmentId == menuItemObj.CategoryID).ToList();
                if (filteredDiscountListBySubCategory.Count > 0)
                {
                    decimal maxDiscount = filteredDiscountListBySubCategory.Max(x => x.DiscountPercentage);
                    ApplyDiscountRuleToItem(maxDiscount, menuItemObj);
                }
                else
                {
                    List<CustomerDiscountRule> filteredDiscountListByDepartment = order.Customer.CustomerDiscountRule.Where(x => x.DepartmentName == menuItemObj.DepartmentName && x.SubDepartmentId == null).ToList();
                    if (filteredDiscountListByDepartment.Count > 0)
                    {
                        decimal maxDiscount = filteredDiscountListByDepartment.Max(x => x.DiscountPercentage);
                        ApplyDiscountRuleToItem(maxDiscount, menuItemObj);
                    }
                }
            }

            // Resets the manual discount selection to "0" and to the first entry of
            // ItemDiscountPercentList, which is null if that list is empty.
            menuItemObj.SelectedDiscoutToBeApplied = "0";
            menuItemObj.SelectedDiscoutToBeShown = ItemDiscountPercentList.FirstOrDefault();
            // The line is appended only after its prices, options and discounts are all set.
            order.Items.Add(menuItemObj);
        }
    }
}

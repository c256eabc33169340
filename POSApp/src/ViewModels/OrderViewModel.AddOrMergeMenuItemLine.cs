/*
 * Turns a menu item picked in the register into an order line on the given order, or merges it
 * into a matching line already on that order. The item is first placed in its subcategory from the
 * selected course and copied into an OrderDetails through a JSON round trip. Ids, options and
 * combo entries are then reset and seeded with defaults. Prices come from the override amount, the
 * default prices or the customer's schedule, and the customer's best discount rule is applied.
 * Seat position, the selected course and meal course types are read from the shared
 * ApplicationData.Instance.
 */
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using POSApp.ViewModels.Payment;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using POSApp.Data.DataModels.Register;
using POSApp.Helpers;
using POSApp.Services;

namespace POSApp.ViewModels
{
    public partial class OrderViewModel : PaymentBaseViewModel, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        private void AddMenuItemInOrderAsNewLineEx(MenuItem menuItem, POSOrder order)
        {
            // Takes the first subcategory by DisplayOrder, across all menus of the selected
            // course, that holds an item with the same CourseFoodItemDetailID. Each subcategory is
            // projected with only its matching items, so the Where can drop subcategories that
            // have no match.
            var subcategory = ApplicationData.Instance.SelectedCourse.Menus
                .SelectMany(y => y.SubCategory)
                .OrderBy(z => z.DisplayOrder)
                .ToList()
                .Select(z => new SubCategory
                {
                    ID = z.ID,
                    CategoryID = z.CategoryID,
                    Name = z.Name,
                    DisplayOrder = z.DisplayOrder,
                    MenuItems = z.MenuItems.FindAll(menuitem => menuitem.CourseFoodItemDetailID == menuItem.CourseFoodItemDetailID)
                })
                .Where(x => x.MenuItems.Count > 0)
                .FirstOrDefault();

            menuItem.CategoryID = Convert.ToInt64(subcategory.CategoryID);
            // The department name comes from the matching item inside that filtered subcategory.
            // It is null if that item has no department name.
            menuItem.DepartmentName = subcategory.MenuItems.Where(x => x.CourseFoodItemDetailID == menuItem.CourseFoodItemDetailID)
           .FirstOrDefault()?.DepartmentName;
            menuItem.MealCourseTypeList = ApplicationData.Instance.MealCourseTypes;
            DiscountPercentageListBinding();

            // The serialize/deserialize pair builds a separate OrderDetails whose same-named
            // properties take the menu item's values, so later edits to the line do not reach the
            // menu item's own collections.
            var menuItemJsonData = JsonConvert.SerializeObject(menuItem);

            var menuItemObj = JsonConvert.DeserializeObject<OrderDetails>(menuItemJsonData);

            // The seat stays null unless an order is selected and the intended seat index falls
            // inside that order's OrderSeats. The Range check alone already rejects -1 and empty
            // seat lists. With 3 seats, index 2 gives the third seat's SeatNumber and index 3
            // gives null. The seat comes from the order at SelectedPOSOrderIndex, not from the
            // order parameter.
            int? selectedSeatNumber = null;
            if (ApplicationData.Instance.SelectedPOSOrderIndex > -1)
            {
                POSOrder existingOrder = ApplicationData.Instance.POSOrders.ElementAt(ApplicationData.Instance.SelectedPOSOrderIndex);
                if (Enumerable.Range(0, existingOrder.OrderSeats.Count).Contains(ApplicationData.Instance.SelectedIntendedOrderSeatIndex) &&
                    ApplicationData.Instance.SelectedIntendedOrderSeatIndex > -1 &&
                    existingOrder.OrderSeats.Count() > 0)
                {
                    selectedSeatNumber = existingOrder.OrderSeats.ElementAt(ApplicationData.Instance.SelectedIntendedOrderSeatIndex).SeatNumber;
                }
            }

            // The copied id is cleared. The menu item's own Id is kept in CourseFoodItemDetailId
            // instead.
            menuItemObj.ID = 0;
            menuItemObj.CourseFoodItemDetailId = menuItem.Id;
            menuItemObj.CategoryID = menuItem.CategoryID;
            menuItemObj.DepartmentName = menuItem.DepartmentName;
            menuItemObj.MealCourse = menuItem.MealCourse;
            menuItemObj.MealCourseId = menuItem.MealCoursesId == null ? (long?)null : menuItem.MealCoursesId;
            menuItemObj.DisplaySequence = menuItem.DisplaySequence;
            menuItemObj.MealCourseTypeList = menuItem.MealCourseTypeList;
            // Picks the entry of the meal course type list whose Id equals the item's
            // MealCoursesId. It is null when the list is null or nothing matches.
            menuItemObj.SelectedMealCourse = menuItem.MealCourseTypeList?.FirstOrDefault(x => x.Id == menuItem.MealCoursesId);
            menuItemObj.TotalLoyaltyPoint = menuItem.LoyaltyPoint;
            // Only the exact string "All" marks the line tax exempt. Any other value gives false.
            menuItemObj.TaxExempt = (order.TaxExempt == "All") ? true : false;
            menuItemObj.OrderSeatNumber = selectedSeatNumber;
            // Any selections carried over by the copy are set aside and replaced with empty
            // collections, which are then filled with default options. The set-aside collections
            // are restored further down whenever they are not null, so the defaults survive only
            // when the menu item carried no selections at all. An empty but non-null collection
            // still replaces the defaults.
            var selectedOptions = menuItemObj.SelectedOptions;
            var selectedOptionCategories = menuItemObj.SelectedOptionCategories;
            menuItemObj.SelectedOptions = new ObservableCollection<MenuOption>();
            menuItemObj.SelectedOptionCategories = new ObservableCollection<MenuOptionCategory>();
            menuItemObj.ComboOrderDetails = new ObservableCollection<ComboOrderDetail>();

            if (menuItemObj.MenuOption != null)
            {
                // Each option flagged ShouldApplyByDefault is added as a fresh MenuOption with ID
                // 0. The source option's ID goes into CourseFoodItemOptionID, and TotalPrice
                // starts at Price.
                foreach (var pq in menuItemObj.MenuOption)
                {
                    if (pq.ShouldApplyByDefault)
                    {
                        menuItemObj.SelectedOptions.Add(new MenuOption() { ID = 0, CourseFoodItemOptionID = pq.ID, Name = pq.Name, Highlight = null, Price = pq.Price, UnitPrice = pq.UnitPrice, TotalPrice = pq.Price, ShouldApplyByDefault = pq.ShouldApplyByDefault, CourseFoodItemOptionCategoryId = pq.CourseFoodItemOptionCategoryId, IsUpcharged = pq.IsUpcharged, UpchargeAmount = pq.UpchargeAmount, IsExtra = pq.IsExtra, ExtraAmount = pq.ExtraAmount, MealCourse = pq.MealCourse, SelectedMealCourse = pq.SelectedMealCourse, MealCourseTypeList = pq.MealCourseTypeList, PriceIfExtra = pq.PriceIfExtra });
                    }
                }
            }

            if (menuItemObj.MenuOptionCategory != null)
            {
                foreach (var menuOptionCategory in menuItemObj.MenuOptionCategory)
                {
                    // Within each category only the default options are kept, each copying the
                    // source's CourseFoodItemOptionID. A category with no default option is not
                    // added at all.
                    var applyByDefaultMenuOption = menuOptionCategory.MenuOption.Where(f => f.ShouldApplyByDefault).ToList();

                    if (applyByDefaultMenuOption.Any())
                    {
                        menuItemObj.SelectedOptionCategories.Add(new MenuOptionCategory()
                        {
                            Id = menuOptionCategory.Id,
                            Name = menuOptionCategory.Name,
                            MaxSelectableOptionsLimit = menuOptionCategory.MaxSelectableOptionsLimit,
                            MinSelectableOptionsLimit = menuOptionCategory.MinSelectableOptionsLimit,
                            MenuOption = applyByDefaultMenuOption.Select(s => new MenuOption { ID = 0, CourseFoodItemOptionID = s.CourseFoodItemOptionID, Name = s.Name, Highlight = null, Price = s.Price, UnitPrice = s.UnitPrice, TotalPrice = s.Price, ShouldApplyByDefault = s.ShouldApplyByDefault, CourseFoodItemOptionCategoryId = s.CourseFoodItemOptionCategoryId, IsUpcharged = s.IsUpcharged, UpchargeAmount = s.UpchargeAmount, IsExtra = s.IsExtra, ExtraAmount = s.ExtraAmount, PriceIfExtra = s.PriceIfExtra }).ToList()
                        });
                    }
                }
            }
            // Combo entries are copied by JSON into ComboOrderDetail objects, and each Id is
            // cleared. With no combo details the collection stays the empty one created above, so
            // the loop below does nothing.
            if (menuItem.ComboInventoryDetails != null && menuItem.ComboInventoryDetails.Count > 0)
            {
                var menuItemComboDetail = JsonConvert.SerializeObject(menuItem.ComboInventoryDetails);
                menuItemObj.ComboOrderDetails = JsonConvert.DeserializeObject<ObservableCollection<ComboOrderDetail>>(menuItemComboDetail);
                foreach (var comboItems in menuItemObj.ComboOrderDetails)
                {
                    comboItems.Id = 0;
                }
            }

            // Each combo entry goes through the same steps as the main line: set aside its
            // selections, seed default options and categories, then restore any selections that
            // were not null. Combo default options do not copy the meal course fields.
            foreach (var item in menuItemObj.ComboOrderDetails)
            {
                var selectedComboOptions = item.SelectedOptions;
                var selectedCombooptionCat = item.SelectedOptionCategories;

                item.SelectedOptions = new ObservableCollection<MenuOption>();
                item.SelectedOptionCategories = new ObservableCollection<MenuOptionCategory>();

                if (item.MenuOption != null)
                {
                    foreach (var pq in item.MenuOption)
                    {
                        if (pq.ShouldApplyByDefault)
                        {
                            item.SelectedOptions.Add(new MenuOption() { ID = 0, CourseFoodItemOptionID = pq.ID, Name = pq.Name, Highlight = null, Price = pq.Price, UnitPrice = pq.UnitPrice, TotalPrice = pq.Price, ShouldApplyByDefault = pq.ShouldApplyByDefault, CourseFoodItemOptionCategoryId = pq.CourseFoodItemOptionCategoryId, IsUpcharged = pq.IsUpcharged, UpchargeAmount = pq.UpchargeAmount, IsExtra = pq.IsExtra, ExtraAmount = pq.ExtraAmount, PriceIfExtra = pq.PriceIfExtra });
                        }
                    }
                }

                if (item.MenuOptionCategory != null)
                {
                    foreach (var menuOptionCategory in item.MenuOptionCategory)
                    {
                        var applyByDefaultMenuOption = menuOptionCategory.MenuOption.Where(f => f.ShouldApplyByDefault).ToList();

                        if (applyByDefaultMenuOption.Any())
                        {
                            item.SelectedOptionCategories.Add(new MenuOptionCategory()
                            {
                                Id = menuOptionCategory.Id,
                                Name = menuOptionCategory.Name,
                                MaxSelectableOptionsLimit = menuOptionCategory.MaxSelectableOptionsLimit,
                                MinSelectableOptionsLimit = menuOptionCategory.MinSelectableOptionsLimit,
                                MenuOption = applyByDefaultMenuOption.Select(s => new MenuOption { ID = 0, CourseFoodItemOptionID = s.CourseFoodItemOptionID, Name = s.Name, Highlight = null, Price = s.Price, UnitPrice = s.UnitPrice, TotalPrice = s.Price, ShouldApplyByDefault = s.ShouldApplyByDefault, CourseFoodItemOptionCategoryId = s.CourseFoodItemOptionCategoryId, IsUpcharged = s.IsUpcharged, UpchargeAmount = s.UpchargeAmount, ExtraAmount = s.ExtraAmount, IsExtra = s.IsExtra, PriceIfExtra = s.PriceIfExtra }).ToList()
                            });
                        }
                    }
                }
                if (selectedComboOptions != null)
                {
                    item.SelectedOptions = selectedComboOptions;
                }
                if (selectedCombooptionCat != null)
                {
                    item.SelectedOptionCategories = selectedCombooptionCat;
                }
            }

            if (selectedOptions != null)
            {
                menuItemObj.SelectedOptions = selectedOptions;
            }
            if (selectedOptionCategories != null)
            {
                menuItemObj.SelectedOptionCategories = selectedOptionCategories;
            }

            // A copied quantity of 0 becomes 1. Any other quantity is kept.
            menuItemObj.ItemQuantity = menuItemObj.ItemQuantity == 0 ? 1 : menuItemObj.ItemQuantity;

            // When the register may override the price, menuItem.Amount becomes both unit and
            // selling price. Otherwise the default-price helper fills them.
            if (menuItem.AllowPriceOverrideInRegister)
            {
                menuItemObj.IndivisualUnitPrice = menuItem.Amount;
                menuItemObj.IndivisualSellingPrice = menuItem.Amount;
            }
            else
            {
                AssignDefaultPricesForOrderDetails(menuItemObj, menuItem);
            }
            if(order != null)
            {
                // A customer pricing schedule replaces the default price. A null customer or a
                // null schedule leaves the default price in place.
                if (order.Customer?.MultipleInventoryPricingSchedule?.Count > 0 && !menuItem.AllowPriceOverrideInRegister)
                {
                    // A schedule price replaces both the unit and the selling price with the same
                    // amount.
                    var amount = menuItem.GetCurrentAmountForCustomer(order.Customer.MultipleInventoryPricingSchedule);
                    menuItemObj.IndivisualUnitPrice = amount;
                    menuItemObj.IndivisualSellingPrice = amount;
                }
            }
            
            menuItemObj.ResetPrice();


            // Rules matching both the department and a SubDepartmentId equal to the line's
            // CategoryID win, and the highest percentage among them is applied. Only when none
            // match are department-wide rules with a null SubDepartmentId used. For example,
            // specific rules of 5% and 10% apply 10%, even if a department-wide 15% rule exists.
            if (order.Customer != null && order.Customer.CustomerDiscountRule.Count > 0)
            {
                var applicableDiscounts = order.Customer.CustomerDiscountRule.Where(x => x.DepartmentName == menuItemObj.DepartmentName && x.SubDepartmentId == menuItemObj.CategoryID)
                    .ToList();

                if (applicableDiscounts.Count > 0)
                {
                    var maximumPercentage = applicableDiscounts.Max(x => x.DiscountPercentage);
                    ApplyDiscountRuleToItem(maximumPercentage, menuItemObj);
                }
                else
                {
                    var applicableDiscounts1 = order.Customer.CustomerDiscountRule.Where(x => x.DepartmentName == menuItemObj.DepartmentName && x.SubDepartmentId == null)
                   .ToList();
                    if (applicableDiscounts1.Count > 0)
                    {
                        var maximumPercentage = applicableDiscounts1.Max(x => x.DiscountPercentage);
                        ApplyDiscountRuleToItem(maximumPercentage, menuItemObj);
                    }
                }
            }

            // The new line's discount choice starts at "0" and at the first entry of
            // ItemDiscountPercentList.
            menuItemObj.SelectedDiscoutToBeApplied = "0";
            menuItemObj.SelectedDiscoutToBeShown = this.ItemDiscountPercentList.FirstOrDefault();
            bool hasComboDetails = (menuItemObj.ComboOrderDetails != null && menuItemObj.ComboOrderDetails.Count > 0);
            // A line counts as seated if it has a seat number or the order has any seats. Seated
            // lines and combo lines are never merged; they are always added as new lines.
            bool hasSeatNumberSet = menuItemObj.OrderSeatNumber != null ||
                                        (order.OrderSeats != null && order.OrderSeats.Count > 0);
            if (!hasComboDetails && !hasSeatNumberSet)
            {
                // An existing line matches only with the same CourseFoodItemDetailID, no
                // preparation instructions and no selected options.
                var existItem = order.Items.FirstOrDefault(x => x.CourseFoodItemDetailID == menuItemObj.CourseFoodItemDetailId & string.IsNullOrEmpty(x.PreparationInstructions) & (x.SelectedOptions == null || x.SelectedOptions.Count == 0));
                if (existItem != null)
                {
                    var discountValue = 0M;
                    // The existing line's discount percentage is read back from
                    // SelectedDiscoutToBeApplied only when it already has a discount amount. If
                    // parsing fails, the value stays 0 and no discount is re-applied.
                    if (existItem.DiscountAmount > 0)
                    {
                        Decimal.TryParse(existItem.SelectedDiscoutToBeApplied, out discountValue);
                    }
                    // Totals are rebuilt from the per-unit prices. For example, quantity 2 at 4.50
                    // plus 1 more gives quantity 3 and a SellingPrice of 13.50.
                    existItem.ItemQuantity += menuItemObj.ItemQuantity;
                    existItem.SellingPrice = existItem.IndivisualSellingPrice * existItem.ItemQuantity;
                    existItem.UnitListPrice = existItem.IndivisualUnitPrice * existItem.ItemQuantity;
                    // Loyalty points are the per-unit points times the new quantity, or null when
                    // the line has no per-unit points.
                    existItem.TotalLoyaltyPoint = existItem.LoyaltyPoint == null ? (long?)null : (long)(existItem.LoyaltyPoint * existItem.ItemQuantity);
                    // Re-applying the parsed percentage recomputes the discount for the larger
                    // quantity. Without a discount only the totals are refreshed. The return then
                    // discards the freshly built line.
                    if (discountValue > 0)
                        ApplyDiscountRuleToItem(discountValue, existItem);
                    else
                        UpdateTotal();
                    return;
                }
            }
            // No mergeable line was found, so the new line is appended to the order.
            order.Items.Add(menuItemObj);
        }
    }
}

/*
 * Represents one point-of-sale order line, with its chosen menu options, option categories, combo
 * components, taxes and service charges, and computes prices and discounts for it.
 * OrderDetailsForMOvingToNewOrder copies the line through a JSON round trip, rebuilds its options
 * with zero IDs, then calls ResetPrice. ResetPrice sets the line and combo selling prices from
 * unit price times quantity, resets each option's own price, and ends with UpdateMenuOptions.
 * UpdateMenuOptions sets each option total to its price times the line quantity and clears its
 * discount. ComboOrderDetail offers the same discount and option-flattening helpers, but prices
 * them with its own Quantity.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace POSApp.Models
{
    public class OrderDetails
    {
        public decimal? ItemPrice { get; set; }
        public String Name { get; set; }

        public int ID { get; set; }
        public int CourseFoodItemDetailId { get; set; }
        public int? MenuItemID { get; set; }
        public decimal SellingPrice { get; set; } = 0;
        public int ItemQuantity { get; set; }
            public int? OrderSeatNumber { get; set; }
        public decimal? UnitListPrice { get; set; } = 0;
        public long? CategoryID { get; set; } = 0;
        public string DepartmentName { get; set; }
        public string MealCourse { get; set; }
        public long? MealCourseId { get; set; }
        public int? DisplaySequence { get; set; }

        public List<MealCourse> MealCourseTypeList { get; set; }

        public MealCourse SelectedMealCourse { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal CostPrice { get; set; } = 0;
        /// <summary>
        /// Per-unit base price without options. ResetPrice, TotalIndivisualUnitPrice and
        /// GetPercentageDiscount build their results from it, so changing it has no effect until
        /// one of those runs.
        /// </summary>
        public decimal IndivisualSellingPrice { get; set; } = 0;
        public decimal IndivisualUnitPrice { get; set; } = 0;
        public decimal Amount { get; set; } = 0;

        public decimal TaxAmount { get; set; } = 0;
        public bool TaxExempt { get; set; } = false;
        public decimal ServiceCharge { get; set; } = 0;
        public bool ServiceChargeExempt { get; set; } = false;
        public decimal TaxPercentage { get; set; }
        public bool IsItemSoldOut { get; set; } = false;
        public string PreparationInstructions { get; set; }
        public long? CourseFoodItemDetailID { get; set; }
        public ErangeDetail ErangeDetails { get; set; }
        public long? ErangePin { get; set; }
        public decimal? DiscountedFloorPrice { get; set; }
        public decimal? ServicePercentage { get; set; }
        public string SelectedDiscoutToBeApplied { get; set; }
        public string SelectedDiscoutToBeShown { get; set; }
        public int itemQuantityAlreadySentToKitchen { get; set; } = 0;
        public bool ItemFire { get; set; } = false;
        public bool ItemFireColor { get; set; } = false;
        public int newQuantityToBeSent { get; set; } = 0;
        public string printerIdentifier { get; set; }
        public long? LoyaltyPoint { get; set; }
        public long? TotalLoyaltyPoint { get; set; }


        public ObservableCollection<OrderLineItemTax> OrderLineItemTax { get; set; }

        public ObservableCollection<OrderLineItemServiceCharge> OrderLineItemServiceCharge { get; set; }

        public TaxGroup TaxGroup { get; set; }

        public TaxGroup ServiceChargeTaxGroup { get; set; }

        public List<MenuOption> MenuOption { get; set; }
        public List<MenuOptionCategory> MenuOptionCategory { get; set; }

        public ObservableCollection<MenuOption> SelectedOptions { get; set; }
        public ObservableCollection<MenuOptionCategory> SelectedOptionCategories { get; set; }
        /// <summary>
        /// Combo components ordered as part of this line. ResetPrice reprices each of them using
        /// this line's ItemQuantity, not the component's own Quantity, and it enumerates this
        /// collection without a null check.
        /// </summary>
        public ObservableCollection<ComboOrderDetail> ComboOrderDetails { get; set; }

        /// <summary>
        /// Combo component definitions, kept apart from ComboOrderDetails. No pricing method here
        /// reads or changes them.
        /// </summary>
        public List<ComboDetail> ComboInventoryDetails { get; set; }
        public ObservableCollection<OrderDetailPreperation> OrderDetailPreperations { get; set; }

        public Visibility DiscountabilitySettingVisibility { get; set; } =  Visibility.Visible;
        public Visibility ItemTaxExemptVisibility { get; set; } =  Visibility.Visible;


        public Guid PosUniqueItemNumber { get; set; }


        /// <summary>
        /// Builds an independent copy of this line, suitable for adding to another order, with
        /// fresh option objects and recalculated prices.
        /// </summary>
        public OrderDetails OrderDetailsForMOvingToNewOrder()
        {
            // The JSON round trip copies every serializable property into new objects, so later
            // edits to the copy do not reach the source line.
            OrderDetails orderDetails = JsonConvert.DeserializeObject<OrderDetails>(JsonConvert.SerializeObject(this));
            // A zero ID separates the copy from the stored identity of the source line.
            orderDetails.ID = 0;
            orderDetails.SelectedOptions = new ObservableCollection<MenuOption>();
            orderDetails.SelectedOptionCategories = new ObservableCollection<MenuOptionCategory>();
            // The copy starts with no combo components. This also lets the ResetPrice call below
            // loop over an empty collection instead of a null one.
            orderDetails.ComboOrderDetails = new ObservableCollection<ComboOrderDetail>();
            var singleOptions = SelectedOptions;
            if(singleOptions != null) {
                foreach (var item in singleOptions)
                {
                    // Each copied option gets ID 0 and records the source option's ID as its
                    // CourseFoodItemOptionID. TotalPrice is set only provisionally here, because
                    // ResetPrice recomputes it below.
                    orderDetails.SelectedOptions.Add(new MenuOption()
                    {
                        ID = 0,
                        CourseFoodItemOptionID = item.ID,
                        Name = item.Name,
                        Price = item.Price,
                        UnitPrice = item.UnitPrice,
                        TotalPrice = item.Price,
                        ShouldApplyByDefault = item.ShouldApplyByDefault,
                        CourseFoodItemOptionCategoryId = item.CourseFoodItemOptionCategoryId
                    });
                }
            }
            // Categories are rebuilt from SelectedOptionCategories, so the clone keeps the
            // options chosen in each category.
            var OptionCategories = SelectedOptionCategories;
            if(OptionCategories != null) {
                foreach (var item in OptionCategories)
                {
                    // Throws if a category has a null MenuOption list.
                    var selectedoptions = item.MenuOption.ToList();
                    // Categories with no chosen options are left out of the clone entirely.
                    if (selectedoptions.Any())
                    {
                        // Only Id, Name and the min/max selection limits of each category are
                        // carried over. Any other category fields that came from the JSON copy are
                        // dropped, because the copy's whole collection was replaced above.
                        orderDetails.SelectedOptionCategories.Add(new MenuOptionCategory()
                        {
                            Id = item.Id,
                            Name = item.Name,
                            MaxSelectableOptionsLimit = item.MaxSelectableOptionsLimit,
                            MinSelectableOptionsLimit = item.MinSelectableOptionsLimit,
                            MenuOption = selectedoptions.Select(s => new MenuOption()
                            {
                                ID = 0,
                                CourseFoodItemOptionID = s.CourseFoodItemOptionID,
                                Name = s.Name,
                                Price = s.Price,
                                UnitPrice = s.UnitPrice,
                                TotalPrice = s.Price,
                                ShouldApplyByDefault = s.ShouldApplyByDefault,
                                CourseFoodItemOptionCategoryId = s.CourseFoodItemOptionCategoryId
                            }).ToList()
                        });
                    }
                }
            }
            
            // Preparation records are not carried to the copy.
            orderDetails.OrderDetailPreperations = new ObservableCollection<OrderDetailPreperation>();
            // Recalculates prices after the rebuild. With quantity 2 and an option priced 1.25,
            // that option's TotalPrice becomes 2.50.
            orderDetails.ResetPrice();
            return orderDetails;
        }

        /// <summary>
        /// Returns (unit price + sum of SelectedOptions prices) × quantity, e.g. (10 + 1.50 + 0.50)
        /// × 3 = 36. Options held only under SelectedOptionCategories are not counted.
        /// </summary>
        public decimal TotalIndivisualUnitPrice()
        {
            // A null SelectedOptions contributes 0.
            var totalSelectedOptions = SelectedOptions?.Sum(x => x.Price) ?? 0;
            return (IndivisualUnitPrice + totalSelectedOptions) * ItemQuantity;
        }

        /// <summary>
        /// Returns a percentage of IndivisualUnitPrice × |ItemQuantity|, rounded to two places with
        /// halves rounded away from zero.
        /// </summary>
        public decimal GetPercentageDiscount(decimal discountPercentage)
        {
            // The absolute value keeps the discount non-negative when the quantity is negative.
            // For example, a unit price of 19.99, quantity -3 and 15% gives 8.9955, which rounds
            // to 9.00.
            var quantityWithoutNegativeSign = Math.Abs(ItemQuantity);
            var discountAmount = (IndivisualUnitPrice * quantityWithoutNegativeSign * discountPercentage) / 100;
            // AwayFromZero turns 0.125 into 0.13, where the default banker's rounding would give
            // 0.12.
            return decimal.Round(discountAmount, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Works like GetPercentageDiscount, but uses CostPrice instead of the unit price. With
        /// cost 4.00, quantity 5 and 10%, it returns 2.00.
        /// </summary>
        public decimal GetCostPlusPercentageDiscount(decimal discountPercentage)
        {
            var quantityWithoutNegativeSign = Math.Abs(ItemQuantity);
            var discountAmount = (CostPrice * quantityWithoutNegativeSign * discountPercentage) / 100;
            return decimal.Round(discountAmount, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Sets every option total on this line and its combo components to option price ×
        /// ItemQuantity and zeroes each option's Discount, so any option discount must be applied
        /// again after this runs.
        /// </summary>
        public void UpdateMenuOptions()
        {
            if (SelectedOptions != null && SelectedOptions.Count > 0)
            {
                //calculate options price
                SelectedOptions.ToList().ForEach(x =>
                {
                    x.TotalPrice = x.Price * ItemQuantity;
                    x.Discount = decimal.Zero;
                });
            }
            if (SelectedOptionCategories != null && SelectedOptionCategories.Count > 0)
            {
                SelectedOptionCategories?.ToList().ForEach(s =>
                {
                    // Categories whose MenuOption list is null are skipped.
                    s.MenuOption?.ToList().ForEach(x =>
                    {
                        x.TotalPrice = x.Price * ItemQuantity;
                        x.Discount = decimal.Zero;
                    });
                });
            }
            if (ComboOrderDetails != null && ComboOrderDetails.Count > 0)
            {
                foreach (var comboOrderDetail in ComboOrderDetails)
                {
                    if (comboOrderDetail.SelectedOptions != null && comboOrderDetail.SelectedOptions.Count > 0)
                    {
                        //calculate options price
                        comboOrderDetail.SelectedOptions.ToList().ForEach(x =>
                        {
                            // Combo options are multiplied by the parent line's ItemQuantity. With
                            // option price 2 and line quantity 3, each total becomes 6, whatever
                            // the component's own Quantity is.
                            x.TotalPrice = x.Price * ItemQuantity;
                            x.Discount = decimal.Zero;
                        });
                    }
                    if (comboOrderDetail.SelectedOptionCategories != null && comboOrderDetail.SelectedOptionCategories.Count > 0)
                    {
                        comboOrderDetail.SelectedOptionCategories?.ToList().ForEach(s =>
                        {
                            s.MenuOption?.ToList().ForEach(x =>
                            {
                                x.TotalPrice = x.Price * ItemQuantity;
                                x.Discount = decimal.Zero;
                            });
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the line's prices from unit prices and quantity. Options must be reset before
        /// UpdateMenuOptions runs last, so that their totals are built from the reset prices.
        /// </summary>
        public void ResetPrice()
        {
            // For example, unit price 12.00 and quantity 2 give SellingPrice 24.00. Options are
            // not included in this figure.
            SellingPrice = IndivisualUnitPrice * ItemQuantity;
            // ComboOrderDetails must be non-null here, because no null-conditional guard is
            // applied to this collection.
            foreach (var comboOrderDetail in ComboOrderDetails)
            {
                // A component with unit price 4 on a line of quantity 2 gets SellingPrice 8.
                comboOrderDetail.SellingPrice = comboOrderDetail.IndivisualUnitPrice * ItemQuantity;
                comboOrderDetail.SelectedOptions?.ToList().ForEach(x =>
                {
                    x.ResetPrice();
                });
                comboOrderDetail.SelectedOptionCategories?.ToList().ForEach(s =>
                {
                    s.MenuOption?.ToList().ForEach(x =>
                    {
                        x.ResetPrice();
                    });
                });
            }
            // Top-level option collections may be null. The null-conditional calls skip them.
            SelectedOptions?.ToList().ForEach(x =>
            {
                x.ResetPrice();
            });
            SelectedOptionCategories?.ToList().ForEach(s =>
            {
                s.MenuOption?.ToList().ForEach(x =>
                {
                    x.ResetPrice();
                });
            });
            UpdateMenuOptions();
        }

        /// <summary>
        /// Flattens every option under SelectedOptionCategories into a list of anonymous objects
        /// for serialization or binding. Entries in SelectedOptions are not included.
        /// </summary>
        public object GetSelectedOptions()
        {
            // SelectedOptionCategories and each category's MenuOption must be non-null, otherwise
            // SelectMany throws.
            var optionList = SelectedOptionCategories.SelectMany(c => c.MenuOption)
                .Select(menuOptionItem => new
                {
                    menuOptionItem.ID,
                    menuOptionItem.CourseFoodItemOptionID,
                    MenuItemOptionID = menuOptionItem.MenuItemOptionID == 0 ? null : menuOptionItem.MenuItemOptionID,
                    menuOptionItem.Name,
                    menuOptionItem.Price,
                    menuOptionItem.UnitPrice,
                    menuOptionItem.Discount
                }).ToList();
            // The declared return type is object, so callers can only serialize or reflect over
            // the list of anonymous items.
            return optionList;
        }

        /// <summary>
        /// Clears the seat assignment only when it is a positive number.
        /// </summary>
        public void ResetIntendedSeatNumber()
        {
            // Lifted comparison: a null seat compares as false, and zero or negative values are
            // left unchanged.
            if (OrderSeatNumber > 0)
            {
                OrderSeatNumber = null;
            }
        }

        public DateTime OrderDate { get; set; }
        public decimal MenuPredefinedAmount { get; set; }
        public string MenuPredefindDescription { get; set; }
        public int OrderTypeId { get; set; }
        public long? SeatId { get; set; }
        public string IsReadyToSelected { get; set; }
        public bool TimerFlag { get; set; }
        public long? TaxGroupOne { get; set; }
        public long? TaxGroupTwo { get; set; }
        public bool TaxInclusive { get; set; }
        public long? MenuId { get; set; }
        public long? MenuItemGroupId { get; set; }
        public long? CreditCardId { get; set; }
        public string CreditCardNumber { get; set; }
        public bool IsPayment { get; set; }
        public string AuthorizationNumber { get; set; }
        public decimal DetailLowerLimit { get; set; }
        public decimal DetailUpperLimit { get; set; }
        public List<OrderDetailAdditionalPrice> OrderDetailAdditionalPrice { get; set; }
        public List<PaymentMethodlist> PaymentMethodlist { get; set; }
        public List<PackageVipFee> PackageVipFee { get; set; }
    }

    public class ErangeDetail
    {
        public int Id { get; set; }
        public int BucketSize { get; set; }
    }

    /// <summary>
    /// One tax entry applied to an order line. It holds links to both a combo component and an
    /// order line.
    /// </summary>
    public class OrderLineItemTax
    {
        public long Id { get; set; }
        public long? ClubId { get; set; }
        public long? TaxGroupId { get; set; }
        public long? TaxId { get; set; }
        public decimal? TaxPercentage { get; set; }
        public decimal? TaxAmount { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public string EntityComponent { get; set; }
        public ComboOrderDetail OrderLineItem { get; set; }
        public OrderDetails TeeTimeInventory { get; set; }
    }

    /// <summary>
    /// One service-charge entry for an order line or combo component, holding its percentage and
    /// amount.
    /// </summary>
    public class OrderLineItemServiceCharge
    {
        public long Id { get; set; }
        public long? ClubId { get; set; }
        public decimal? ServiceChargePercentage { get; set; }
        public decimal? ServiceCharge { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
    }

    /// <summary>
    /// Definition of a combo's component item, stored in OrderDetails.ComboInventoryDetails. No
    /// method here changes its prices.
    /// </summary>
    public class ComboDetail
    {
        public long Id { get; set; }
        public long ComboDetailId { get; set; }
        public long? CourseFoodItemDetailId { get; set; }
        public string Name { get; set; }
        public int Quantity { get; set; }
        public TaxGroup TaxGroup { get; set; }
        public TaxGroup ServiceChargeTaxGroup { get; set; }
        public decimal? Price { get; set; }
        public decimal TaxAmount { get; set; }
        public string DepartmentName { get; set; }
        public long? MenuItemID { get; set; }
        public decimal SellingPrice { get; set; } = 0;
        public decimal CostPrice { get; set; }
        public decimal? DiscountedFloorPrice { get; set; }
        public decimal? IndividualFixedTaxAmount { get; set; }
        public decimal? IndividualTaxPercentage { get; set; }
        public decimal? UnitListPrice { get; set; }
        public decimal TaxPercentage { get; set; }
        public decimal Amount { get; set; }
        public decimal ServiceChargePercentage { get; set; }
        public string InventoryType { get; set; }
        public string InventorySubType { get; set; }
        public List<MenuOption> MenuOption { get; set; }
        public List<MenuOptionCategory> MenuOptionCategory { get; set; }
        public ObservableCollection<MenuOption> SelectedOptions { get; set; }
        public List<MenuOptionCategory> SelectedOptionCategories { get; set; }
        public decimal? LoyaltyPoint { get; set; }
    }

    /// <summary>
    /// A combo component as ordered. Its SellingPrice and option prices are reset by the parent
    /// OrderDetails.ResetPrice.
    /// </summary>
    public class ComboOrderDetail
    {
        public decimal? ItemPrice { get; set; }

        public long Id { get; set; }
        public long ComboDetailId { get; set; }
        public long? CourseFoodItemDetailId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The component's own quantity. It is used by this class's discount and option methods,
        /// while the parent's ResetPrice uses the parent's ItemQuantity instead.
        /// </summary>
        public int Quantity { get; set; }
        public string MealCourse { get; set; }
        public string MenuType { get; set; }
        public long? MealCourseId { get; set; }
        public List<MealCourse> MealCourseTypeList { get; set; }

        public MealCourse SelectedMealCourse { get; set; }
        public TaxGroup TaxGroup { get; set; }
        public TaxGroup ServiceChargeTaxGroup { get; set; }
        public decimal? Price { get; set; }
        public ObservableCollection<OrderLineItemTax>  OrderLineItemTax { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal IndivisualSellingPrice { get; set; } = 0;
        public decimal IndivisualUnitPrice { get; set; } = 0;
        public string DepartmentName { get; set; }
        public long? MenuItemID { get; set; }
        public decimal SellingPrice { get; set; } = 0;
        public decimal? CostPrice { get; set; }
        public decimal? DiscountedFloorPrice { get; set; }
        public decimal? IndividualFixedTaxAmount { get; set; }
        public decimal? IndividualTaxPercentage { get; set; }
        public decimal? UnitListPrice { get; set; }
        public decimal TaxPercentage { get; set; }
        public bool TaxExempt { get; set; }
        public decimal Amount { get; set; } = 0;
        public decimal? DiscountAmount { get; set; }
        public string InventoryType { get; set; }
        public string InventorySubType { get; set; }
        public List<MenuOption> MenuOption { get; set; }
        public List<MenuOptionCategory> MenuOptionCategory { get; set; }
        public ObservableCollection<MenuOption> SelectedOptions { get; set; }
        public ObservableCollection<MenuOptionCategory> SelectedOptionCategories { get; set; }
        public string SelectedDiscoutToBeApplied { get; set; }
        public string SelectedDiscoutToBeShown { get; set; }
        public decimal? ServiceChargePercentage { get; set; }
        public decimal? ServiceCharge { get; set; }
        public string PreparationInstructions { get; set; }
        public long? LoyaltyPoint { get; set; }
        public ObservableCollection<OrderLineItemServiceCharge> OrderLineItemServiceCharge { get; set; }
        public bool IsFixedPrice { get; set; }

        /// <summary>
        /// Percentage of IndivisualUnitPrice × |Quantity|, rounded to two places with halves away
        /// from zero. Unit price 3.00, quantity -2 and 25% give 1.50.
        /// </summary>
        public decimal GetPercentageDiscount(decimal discountPercentage)
        {
            var quantityWithoutNegativeSign = Math.Abs(Quantity);
            var discountAmount = (IndivisualUnitPrice * quantityWithoutNegativeSign * discountPercentage) / 100;
            return decimal.Round(discountAmount, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Sets SelectedOptions totals to price × this component's Quantity and clears their
        /// discounts. Options under SelectedOptionCategories are not touched here.
        /// </summary>
        public void UpdateMenuOptions()
        {
            if (SelectedOptions != null && SelectedOptions.Count > 0)
            {
                //calculate options price
                SelectedOptions.ToList().ForEach(x =>
                {
                    x.TotalPrice = x.Price * Quantity;
                    x.Discount = decimal.Zero;
                });
            }
        }

        /// <summary>
        /// Same flattening as OrderDetails.GetSelectedOptions. SelectedOptionCategories and every
        /// MenuOption list inside it must be non-null.
        /// </summary>
        public object GetSelectedOptions()
        {
            var optionList = SelectedOptionCategories.SelectMany(c => c.MenuOption)
               .Select(menuOptionItem => new
               {
                   menuOptionItem.ID,
                   menuOptionItem.CourseFoodItemOptionID,
                   MenuItemOptionID = menuOptionItem.MenuItemOptionID == 0 ? null :  menuOptionItem.MenuItemOptionID,
                   menuOptionItem.Name,
                   menuOptionItem.Price,
                   menuOptionItem.UnitPrice,
                   menuOptionItem.Discount
               }).ToList();
            return optionList;
        }

        /// <summary>
        /// A null CostPrice counts as 0, which makes the discount 0. Cost 2.50, quantity 4 and 20%
        /// give 2.00.
        /// </summary>
        public decimal GetCostPlusPercentageDiscount(decimal discountPercentage)
        {
            var quantityWithoutNegativeSign = Math.Abs(Quantity);
            var discountAmount = (CostPrice.GetValueOrDefault() * quantityWithoutNegativeSign * discountPercentage) / 100;
            return decimal.Round(discountAmount, 2, MidpointRounding.AwayFromZero);
        }
        public Combo Combo { get; set; }
        public decimal UnitDiscount { get; set; }
        public decimal? PriceDiscount { get; set; }
        public decimal? UnitPrice { get; set; }
        public List<MenuTax> Taxes { get; set; }
        public bool IsRemoved { get; set; }
    }
}

/*
 * Holds a sellable menu item for the register and works out its price at the moment it is read.
 * The price starts from Amount. Combo items keep Amount as it is. For other items, a time-of-day
 * rule from InventoryPricingSchedule that fits now replaces it, and only when none fits are the
 * MultipleInventoryPricingSchedule rules tried. Those rules are matched to the item through a JSON
 * selection of products, categories, sub-departments or departments, then narrowed to the ones
 * active now, and the shortest active window sets an adjustment applied to Amount. Every price
 * read depends on the local clock, so the same item can price differently across calls.
 */
using Newtonsoft.Json;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace POSApp.Models
{
    public class MenuItem 
    {
        public string Name { get; set; }

        public int Id { get; set; }

        public int? MenuItemID { get; set; }

        public int? MealCoursesId { get; set; }

        public string MealCourse { get; set; }
        public int? DisplaySequence { get; set; }

        public List<MealCourse> MealCourseTypeList { get; set; }

        public MealCourse SelectedMealCourse { get; set; }
        public decimal SellingPrice { get; set; }

        public Int32 ItemQuantity { get; set; }
        public decimal? UnitListPrice { get; set; }
        public decimal? DiscountAmount { get; set; }

        public decimal CostPrice { get; set; }
        /// <summary>
        /// Base price for all pricing in this class: combos return it unchanged, item rules without
        /// a sale price fall back to it, and every percent or fixed adjustment is applied to it;
        /// SellingPrice takes no part in that.
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Recomputed on every read through GetCurrenAmount, so it follows the clock and any change
        /// to the schedule lists; nothing is cached.
        /// </summary>
        public decimal CurrentAmount
        {
            get
            {
                return GetCurrenAmount();
            }
        }

        public decimal TaxAmount { get; set; }

        public bool TaxExempt { get; set; }

        public decimal TaxPercentage { get; set; }

        public bool IsItemSoldOut { get; set; }

        public string Barcode { get; set; }
        public List<string> Barcodes { get; set; }

        public string PreparationInstructions { get; set; }


        public long? CourseFoodItemDetailID { get; set; }
        /// <summary>
        /// A combo sub-item that is billed to the member (their pricing plan's item).
        /// </summary>
        public bool IsBillingItem { get; set; }
        /// <summary>
        /// Used as the sub-department id when matching multi-item pricing rules.
        /// </summary>
        public long? CategoryID { get; set; }

        /// <summary>
        /// Matched by exact name against the departments of multi-item pricing rules.
        /// </summary>
        public string DepartmentName { get; set; }
        public ErangeDetail ErangeDetails { get; set; }
        public long? LoyaltyPoint { get; set; }
        public long? ErangePin { get; set; }

        public bool IsQuickMenu { get; set; } = false;

        public bool RegisterVisibility { get; set; }

        public string SKU { get; set; }

        public string PLU { get; set; }

        public string TaxType { get; set; }
        public decimal? DiscountedFloorPrice { get; set; }

        public decimal? ServicePercentage { get; set; }
        public int itemQuantityAlreadySentToKitchen { get; set; } = 0;
        public string PosRegisterColor { get; set; }
        public long? RateID { get; set; }
        public string ItemType { get; set; }
        public string InventoryType { get; set; }
        public string InventorySubType { get; set; }
        public TaxGroup TaxGroup { get; set; }
        public TaxGroup ServiceChargeTaxGroup { get; set; }
        public List<MenuOption> MenuOption { get; set; }

        public List<ComboDetail> ComboInventoryDetails { get; set; }
        public List<MenuOptionCategory> MenuOptionCategory { get; set; }
        public List<ComboOrderDetail> ComboOrderDetails { get; set; }

        public ObservableCollection<MenuOption> SelectedOptions { get; set; }
        public List<MenuOptionCategory> SelectedOptionCategories { get; set; }
        /// <summary>
        /// Single-item time rules; when one is active now, it decides the price and the multi-item
        /// rules are not consulted.
        /// </summary>
        public List<InvPricingSchedule> InventoryPricingSchedule { get; set; }
        /// <summary>
        /// Rules that pick items through a JSON selection stored in each rule; consulted only when
        /// no InventoryPricingSchedule rule is active.
        /// </summary>
        public List<MultipleInventoryPricingSchedule> MultipleInventoryPricingSchedule { get; set; }
        /// <summary>
        /// Used as the category id when matching multi-item pricing rules.
        /// </summary>
        public long? CourseFoodItemID { get; set; } = null;
        public bool AllowPriceOverrideInRegister { get; set; }
        /// <summary>
        /// Kind of fee the item stands for inside a tee-time combo; a shortfall of the chosen
        /// price is taken off cart fees first, then other fees.
        /// </summary>
        public bool? GreenFee { get; set; }
        public bool? CartFee { get; set; }
        public bool? OtherFee { get; set; }
        public MenuItem()
        {
            
        }

        /// <summary>
        /// Tries the item-specific schedule first and falls back to the multi-item rules; if
        /// neither yields a value, Amount is returned. Example: Amount 10, no active item rule, and
        /// an active multi-item rule of type Increase Rate Percent with value 20 gives 12.
        /// </summary>
        public decimal GetCurrenAmount()
        {
            var currentAmount = Amount;
            // The exact text COMBO skips all pricing rules, so a combo is priced from Amount
            // alone.
            if (!string.IsNullOrEmpty(this.InventoryType) && this.InventoryType == "COMBO")
            {
                return currentAmount;
            }
            var amountIsEvaluated = false;
            var amount = this.FetchCurrentAmountForMenuItemFromInventorySpecicifcRules();
            // A non-null value stops the multi-item rules from being consulted, even when it
            // equals Amount.
            if (amount != null)
            {
                currentAmount = (decimal)amount;
                amountIsEvaluated = true;
            }
            if (!amountIsEvaluated)
            {
                // A null result means no rule selected this item, and Amount stays.
                currentAmount = this.EvaluateCurrentAmountForMenuItemFromMultipleInventoryPricingSchedule(this.MultipleInventoryPricingSchedule) ?? currentAmount;
            }
            
            return currentAmount;
        }

        /// <summary>
        /// Same order as GetCurrenAmount, except that the customer's rules are appended after the
        /// item's own rules before evaluation. The customer list is passed to AddRange, which throws
        /// on a null list, so callers must pass a non-null customer list. A null item
        /// MultipleInventoryPricingSchedule is skipped.
        /// </summary>
        public decimal GetCurrentAmountForCustomer(List<MultipleInventoryPricingSchedule> multipleInventoryPricingScheduleForCustomer)
        {
            var currentAmount = Amount;
            if (!string.IsNullOrEmpty(this.InventoryType) && this.InventoryType == "COMBO")
            {
                return currentAmount;
            }
            var amountIsEvaluated = false;
            var amount = this.FetchCurrentAmountForMenuItemFromInventorySpecicifcRules();
            if (amount != null)
            {
                currentAmount = (decimal)amount;
                amountIsEvaluated = true;
            }

            if (!amountIsEvaluated)
            {
                // Item rules go first and customer rules last; when two active rules have windows
                // of equal length the later one in this list is picked, so a customer rule wins
                // such a tie.
                var combinedPricingSchedule = new List<MultipleInventoryPricingSchedule>();
                if (this.MultipleInventoryPricingSchedule != null)
                    combinedPricingSchedule.AddRange(this.MultipleInventoryPricingSchedule);
                combinedPricingSchedule.AddRange(multipleInventoryPricingScheduleForCustomer);
                currentAmount = this.EvaluateCurrentAmountForMenuItemFromMultipleInventoryPricingSchedule(combinedPricingSchedule) ?? currentAmount;
            }

            return currentAmount;
        }

        /// <summary>
        /// Returns null when the list is empty or no rule is active right now; otherwise returns
        /// the sale price of the active rule with the shortest daily window, or Amount when that
        /// rule has no sale price.
        /// </summary>
        public decimal? FetchCurrentAmountForMenuItemFromInventorySpecicifcRules()
        {
            decimal? currentAmount = null;
            if (this.InventoryPricingSchedule != null && this.InventoryPricingSchedule.Count > 0)
            {

                // Each DateTime.Now read is separate, and time, date and weekday are all local.
                TimeSpan currentTime = DateTime.Now.TimeOfDay;
                DateTime currentDate = DateTime.Now.Date;
                DayOfWeek dayOfTheWeek = DateTime.Now.DayOfWeek;

                // A rule is active when now falls within [StartTime, EndTime) and today lies
                // within whichever dates it has; a missing StartDate or EndDate leaves that side
                // open. A window whose EndTime is not after its StartTime matches no time of day.
                var eligiblePricingSchedule = InventoryPricingSchedule.Where(w => w.StartTime <= currentTime
                                                && w.EndTime > currentTime
                                                && ((w.StartDate != null && w.StartDate <= currentDate
                                                    && w.EndDate != null && w.EndDate >= currentDate)
                                                    || (w.StartDate == null && w.EndDate == null)
                                                    || (w.StartDate != null && w.StartDate <= currentDate
                                                        && w.EndDate == null)
                                                    || (w.EndDate != null && w.EndDate >= currentDate
                                                        && w.StartDate == null)));
                // Keeps only rules whose flag for today is set, so a rule with no weekday flags
                // never applies.
                switch (dayOfTheWeek)
                {
                    case DayOfWeek.Sunday: eligiblePricingSchedule = eligiblePricingSchedule.Where(x => x.Sunday); break;
                    case DayOfWeek.Monday: eligiblePricingSchedule = eligiblePricingSchedule.Where(x => x.Monday); break;
                    case DayOfWeek.Tuesday: eligiblePricingSchedule = eligiblePricingSchedule.Where(x => x.Tuesday); break;
                    case DayOfWeek.Wednesday: eligiblePricingSchedule = eligiblePricingSchedule.Where(x => x.Wednesday); break;
                    case DayOfWeek.Thursday: eligiblePricingSchedule = eligiblePricingSchedule.Where(x => x.Thursday); break;
                    case DayOfWeek.Friday: eligiblePricingSchedule = eligiblePricingSchedule.Where(x => x.Friday); break;
                    case DayOfWeek.Saturday: eligiblePricingSchedule = eligiblePricingSchedule.Where(x => x.Saturday); break;
                    default: break;
                }
                // Sorting by window length descending and taking the last element picks the
                // shortest window. Example: at 13:00 a 09:00–17:00 rule (480 minutes) and a
                // 12:00–14:00 rule (120 minutes) are both active, so the 120-minute rule's price
                // is used. Date ranges play no part in this choice.
                var mostSpecificForParticularTime = eligiblePricingSchedule.Select(x => new
                {
                    x.SalePrice,
                    TimeElapsed = (x.EndTime - x.StartTime).TotalMinutes
                }).OrderByDescending(p => p.TimeElapsed).LastOrDefault();
                if (mostSpecificForParticularTime != null)
                {
                    currentAmount = mostSpecificForParticularTime.SalePrice == null ? Amount : (decimal)mostSpecificForParticularTime.SalePrice;
                }
            }
            return currentAmount;
        }

        /// <summary>
        /// Returns null when no rule selects this item, which lets callers keep their own fallback.
        /// Once any rule selects the item the result is a number, and it is Amount when none of the
        /// selecting rules is active now.
        /// </summary>
        public decimal? EvaluateCurrentAmountForMenuItemFromMultipleInventoryPricingSchedule(List<MultipleInventoryPricingSchedule> multipleInventoryPricingSchedule)
        {
            decimal? currentAmount = null;
            List<MultipleInventoryPricingSchedule> eligibleMultipleInventoryPricingSchedule = new List<MultipleInventoryPricingSchedule>();
            if (multipleInventoryPricingSchedule != null && multipleInventoryPricingSchedule.Count > 0)
            {
                foreach (var item in multipleInventoryPricingSchedule)
                {
                    // Each rule's InventorySelectionCriteria is JSON; a value that deserializes to
                    // null adds nothing.
                    CombinedInventoryWithClassType invSelectionCriteria = JsonConvert.DeserializeObject<CombinedInventoryWithClassType>(item.InventorySelectionCriteria);
                    if (invSelectionCriteria != null)
                    {
                        bool hasProducts = invSelectionCriteria.Products != null && invSelectionCriteria.Products.Any();
                        bool hasCategories = invSelectionCriteria.Categories != null && invSelectionCriteria.Categories.Any();
                        bool hasSubDepartments = invSelectionCriteria.SubDepartments != null && invSelectionCriteria.SubDepartments.Any();
                        bool hasDepartments = invSelectionCriteria.Departments != null && invSelectionCriteria.Departments.Any();

                        // Only the most specific populated level of a selection is checked:
                        // products first, then categories, then sub-departments, then departments.
                        // Example: a selection listing product 5 and department Bar does not pick
                        // item 7 from Bar, because the department list is ignored once products
                        // are present.
                        if (hasProducts)
                        {
                            if (invSelectionCriteria?.Products != null)
                            {
                                foreach (var product in invSelectionCriteria.Products)
                                {
                                    // Products match on Id, not on MenuItemID.
                                    if (this.Id == product.ID)
                                    {
                                        eligibleMultipleInventoryPricingSchedule.Add(item);
                                    }
                                }
                            }
                        }

                        if (hasCategories && !hasProducts)
                        {
                            if (invSelectionCriteria?.Categories != null)
                            {
                                // Category entries are compared with CourseFoodItemID; a null or
                                // non-positive value never matches.
                                if (this.CourseFoodItemID != null)
                                {
                                    var menuCategoryId = (long)this.CourseFoodItemID;
                                    if (menuCategoryId > 0)
                                    {
                                        if (invSelectionCriteria.Categories.Any(sd => sd.ID == menuCategoryId))
                                        {
                                            eligibleMultipleInventoryPricingSchedule.Add(item);
                                        }
                                    }
                                }
                            }
                        }


                        if (hasSubDepartments && !hasProducts && !hasCategories)
                        {
                            if (invSelectionCriteria?.SubDepartments != null)
                            {
                                // Sub-department entries are compared with CategoryID, again only
                                // when it is positive.
                                if (this.CategoryID != null)
                                {
                                    var menuSubDepartmentId = (long)this.CategoryID;
                                    if (menuSubDepartmentId > 0)
                                    {
                                        if (invSelectionCriteria.SubDepartments.Any(sd => sd.ID == menuSubDepartmentId))
                                        {
                                            eligibleMultipleInventoryPricingSchedule.Add(item);
                                        }
                                    }
                                }
                            }
                        }

                        if (hasDepartments && !hasProducts && !hasCategories && !hasSubDepartments)
                        {
                            // Departments match by exact, case-sensitive name, and a blank
                            // DepartmentName never matches.
                            if (invSelectionCriteria?.Departments != null && !string.IsNullOrWhiteSpace(this.DepartmentName))
                            {
                                if (invSelectionCriteria.Departments.Any(d => d.Name == this.DepartmentName))
                                {
                                    eligibleMultipleInventoryPricingSchedule.Add(item);
                                }
                            }
                        }

                    }
                }
            }

            // The adjustment is applied to this item's Amount, including when the rules came from
            // a customer list.
            if (eligibleMultipleInventoryPricingSchedule.Count > 0)
            {
                var availableSchedule = this.GetAvailableMultipleInventoryPricingSchedule(eligibleMultipleInventoryPricingSchedule);
                currentAmount = this.CalculateAmountForMenuItemFromMultipleInventoryPricingSchedule(availableSchedule, this.Amount);
            }
            return currentAmount;
        }
        /// <summary>
        /// Applies the same active-now and weekday tests as the item rules and returns the active
        /// rule with the shortest daily window, or null when none is active. Where never returns
        /// null, so the initial new instance is always replaced by the LastOrDefault result.
        /// </summary>
        public MultipleInventoryPricingSchedule GetAvailableMultipleInventoryPricingSchedule(List<MultipleInventoryPricingSchedule> multipleInventoryPricingSchedule)
        {
            MultipleInventoryPricingSchedule returnScheduleItem = new MultipleInventoryPricingSchedule();
            TimeSpan currentTime = DateTime.Now.TimeOfDay;
            DateTime currentDate = DateTime.Now.Date;
            DayOfWeek dayOfTheWeek = DateTime.Now.DayOfWeek;

            var eligiblePricingSchedule = multipleInventoryPricingSchedule.Where(w => w.StartTime <= currentTime
                                            && w.EndTime > currentTime
                                            && ((w.StartDate != null && w.StartDate <= currentDate
                                                && w.EndDate != null && w.EndDate >= currentDate)
                                                || (w.StartDate == null && w.EndDate == null)
                                                || (w.StartDate != null && w.StartDate <= currentDate
                                                    && w.EndDate == null)
                                                || (w.EndDate != null && w.EndDate >= currentDate
                                                    && w.StartDate == null)));
            if (eligiblePricingSchedule != null)
            {
                switch (dayOfTheWeek)
                {
                    case DayOfWeek.Sunday: eligiblePricingSchedule = eligiblePricingSchedule.Where(x => x.Sunday); break;
                    case DayOfWeek.Monday: eligiblePricingSchedule = eligiblePricingSchedule.Where(x => x.Monday); break;
                    case DayOfWeek.Tuesday: eligiblePricingSchedule = eligiblePricingSchedule.Where(x => x.Tuesday); break;
                    case DayOfWeek.Wednesday: eligiblePricingSchedule = eligiblePricingSchedule.Where(x => x.Wednesday); break;
                    case DayOfWeek.Thursday: eligiblePricingSchedule = eligiblePricingSchedule.Where(x => x.Thursday); break;
                    case DayOfWeek.Friday: eligiblePricingSchedule = eligiblePricingSchedule.Where(x => x.Friday); break;
                    case DayOfWeek.Saturday: eligiblePricingSchedule = eligiblePricingSchedule.Where(x => x.Saturday); break;
                    default: break;

                }
                // The sort is stable, so rules of equal length keep their input order and the
                // later one wins.
                returnScheduleItem = eligiblePricingSchedule.OrderByDescending(x => (x.EndTime - x.StartTime).TotalMinutes).LastOrDefault();

            }
            return returnScheduleItem;
        }

        /// <summary>
        /// A null rule, or ValueType text matching no case (null included), returns menuItemAmount
        /// unchanged. Decreases are clamped at zero: Amount 20 with Decrease Rate Percent 25 gives
        /// 15, and with Decrease Rate Fixed Amount 30 gives 0. A null ValueAmount counts as zero,
        /// so Flat Rate then gives 0.
        /// </summary>
        public decimal CalculateAmountForMenuItemFromMultipleInventoryPricingSchedule(MultipleInventoryPricingSchedule multipleInventoryPricingSchedule, decimal menuItemAmount)
        {
            decimal currentAmount = menuItemAmount;

            if (multipleInventoryPricingSchedule != null)
            {
                decimal pricingRuleValueAmount = multipleInventoryPricingSchedule?.ValueAmount ?? 0;
                switch (multipleInventoryPricingSchedule.ValueType)
                {
                    case "Decrease Rate Percent":
                        currentAmount = menuItemAmount - this.CalculateAmountFromPercentage(pricingRuleValueAmount, menuItemAmount) >= 0 ? menuItemAmount - this.CalculateAmountFromPercentage(pricingRuleValueAmount, menuItemAmount) : 0;
                        break;
                    case "Increase Rate Percent":
                        // Example: Amount 20 with value 10 gives 20 + 2 = 22; increases have no
                        // upper cap.
                        currentAmount = menuItemAmount + this.CalculateAmountFromPercentage(pricingRuleValueAmount, menuItemAmount);
                        break;
                    case "Decrease Rate Fixed Amount":
                        currentAmount = menuItemAmount - (multipleInventoryPricingSchedule.ValueAmount ?? 0) >= 0 ? menuItemAmount - (multipleInventoryPricingSchedule.ValueAmount ?? 0) : 0;
                        break;
                    case "Increase Rate Fixed Amount":
                        currentAmount = menuItemAmount + (multipleInventoryPricingSchedule.ValueAmount ?? 0);
                        break;
                    case "Flat Rate":
                        currentAmount = multipleInventoryPricingSchedule.ValueAmount ?? 0;
                        break;
                }
            }
            return currentAmount;
        }

        /// <summary>
        /// valueAmount is a percent: 15 on 40 gives 6.
        /// </summary>
        public decimal CalculateAmountFromPercentage(decimal valueAmount, decimal amount)
        {
            return amount * (valueAmount / 100);
        }

        public string DisplayName
        {
            // Shows Amount, not CurrentAmount, so a rule-adjusted price is not reflected; the
            // number is formatted with the current culture, giving for example "Soda ,  $2.50".
            get { return String.Concat(Name, " ,  $", Amount.ToString()); }
        }

        /// <summary>
        /// Shallow copy: lists, SelectedOptions, TaxGroup and other reference members stay shared
        /// with the original, so changing their contents affects both items.
        /// </summary>
        public MenuItem Clone()
        {
            return (MenuItem)this.MemberwiseClone();
        }
    }
}

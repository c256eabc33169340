/*
 * Holds one club discount: a title, an amount or percentage with a type string, per-department
 * rules, and two UI flags with methods that can only switch them on.
 */
using System.Collections.Generic;
using System;

namespace POSApp.Data.DataModels.Settings
{
    public class Discount
    {
        public int ClubId { get; set; }
        public DateTime CreatedAt { get; set; }
        public bool IsDiscountRuleEnabled { get; set; }
        public bool IsViewEditEnabled { get; set; }
        public int? Id { get; set; }
        public string Title { get; set; }
        public DateTime UpdatedAt { get; set; }
        /// <summary>
        /// ValueAmount and ValuePercentage are both nullable and independent; nothing here ties
        /// ValueType to either one.
        /// </summary>
        public decimal? ValueAmount { get; set; }
        public decimal? ValuePercentage { get; set; }
        public string ValueType { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>Per-department percentages; a discount with rules is applied line by line.</summary>
        public List<DiscountDepartmentRule> DepartmentRules { get; set; }
        /// <summary>
        /// Only ever sets the flag to true; turning it off means assigning IsDiscountRuleEnabled
        /// directly.
        /// </summary>
        public void EnbaleDiscountRule()
        {
            IsDiscountRuleEnabled = true;
        }
        /// <summary>
        /// Sets the flag to true only; there is no matching method to clear it.
        /// </summary>
        public void EnbaleViewEdit()
        {
            IsViewEditEnabled = true;
        }
    }
}

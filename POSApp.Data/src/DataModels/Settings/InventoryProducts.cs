/*
 * Holds one inventory product's settings: identity codes, department and category, pricing,
 * account links, tax groups and register display options, all plain properties with no logic apart
 * from IsEditable starting true. Several facts appear twice, once as a display string and once as
 * an id or object, and nothing in the class keeps any such pair in step.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class InventoryProducts
    {
        public int ID { get; set; }
        public string AssetAccount { get; set; }
        public bool AvailableForOnDemand { get; set; }
        public string Barcode { get; set; }
        public string BarcodeType { get; set; }
        public string COGGLCode { get; set; }
        /// <summary>
        /// COGS and income accounts each have a display string and a nullable id; AssetAccount has
        /// only the string.
        /// </summary>
        public string COGSAccount { get; set; }
        public long? COGSAccountId { get; set; }
        public string Category { get; set; }
        public long? ChartOfAccountClassificationId { get; set; }
        public long? ChartOfAccountId { get; set; }
        public string Department { get; set; }
        public string Description { get; set; }
        public decimal? DiscountedFloorPrice { get; set; }
        public string GLCode { get; set; }
        public string INVGLCode { get; set; }
        public string IncomeAccount { get; set; }
        public long? IncomeAccountId { get; set; }
        public string InventorySubType { get; set; }
        public string InventoryType { get; set; }
        public bool IsQuickbookSync { get; set; }
        public bool IsSelected { get; set; }
        public string ItemType { get; set; }
        public string Loyalty { get; set; }
        public string Manufacturer { get; set; }
        public string Modifiers { get; set; }
        public string Name { get; set; }
        public string PLU { get; set; }
        public string PosRegisterColor { get; set; }
        public string PreprationTime { get; set; }
        public decimal? PurchasePrice { get; set; }
        public long? Quantity { get; set; }
        public long? RateID { get; set; }
        public string RegisterVisibility { get; set; }
        public string SKU { get; set; }
        public decimal? SellingPrice { get; set; }
        public string ServiceCharge { get; set; }
        public string SubDepartmentName { get; set; }
        public string Vendor { get; set; }
        public string FullName { get; set; }
        /// <summary>
        /// An instance built without setting IsEditable keeps true, the only default in this class.
        /// </summary>
        public bool IsEditable { get; set; } = true;
        /// <summary>
        /// TaxGroup and TaxGroupId are separate; ServiceChargeTaxGroup has no id property of its
        /// own.
        /// </summary>
        public TaxGroup TaxGroup { get; set; }
        public TaxGroup ServiceChargeTaxGroup { get; set; }
        public long? TaxGroupId { get; set; }
        public bool IsUpdate { get; set; }
        /// <summary>
        /// SubDepartmentId and CategoryId are non-nullable, so unset they read as 0, unlike the
        /// nullable ids above.
        /// </summary>
        public long SubDepartmentId { get; set; }
        public long CategoryId { get; set; }
        public string EventDescription { get; set; }
    }
}

namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// One product line in a sales report. Nearly every numeric field is nullable, so a value the
    /// server leaves out stays null rather than 0. Sum with a null check or use GetValueOrDefault.
    /// </summary>
    public class LinearizedProdct
    {
        /// <summary>
        /// Type of the order record
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Title of the order record
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Name of the order record
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Units sold of the order record
        /// </summary>
        public int? UnitsSold { get; set; }
        /// <summary>
        /// Total sale of the order record
        /// </summary>
        public decimal? TotalSales { get; set; }
        /// <summary>
        /// Total Cost of the order record
        /// </summary>
        public decimal? TotalCost { get; set; }
        /// <summary>
        /// Cost Average of the order record
        /// </summary>
        public decimal? CostAverage { get; set; }
        /// <summary>
        /// Sales Average of the order record
        /// </summary>
        public decimal? SalesAverage { get; set; }
        /// <summary>
        /// Profit Margin of the order record
        /// </summary>
        public decimal? ProfitMargin { get; set; }
        /// <summary>
        /// Primary key of Light Snack
        /// </summary>
        public long? CourseFoodItemDetailId { get; set; }
        /// <summary>
        /// Primary key of Generic Food Item
        /// </summary>
        public long? MenuItemID { get; set; }
        /// <summary>
        /// Food Item Pre Tax
        /// </summary>
        public decimal? PreTaxValue { get; set; }
        /// <summary>
        ///  Food Item Discount
        /// </summary>
        public decimal? Discount { get; set; }
        /// <summary>
        /// Food Item Tax
        /// </summary>
        public decimal? TaxTTL { get; set; }
        /// <summary>
        ///  Food Item Extension
        /// </summary>
        public decimal? Extension { get; set; }
        /// <summary>
        /// Product identifier for rows that are neither a light snack nor a generic food item. Any
        /// of the three identifiers may be null.
        /// </summary>
        public long? ProductId { get; set; }

        /// <summary>
        /// Rate value sent by the server. Its unit is not defined by this model.
        /// </summary>
        public decimal? RatePer { get; set; }
        /// <summary>
        /// Product Service Charge
        /// </summary>
        public decimal? ServiceCharge { get; set; }
        /// <summary>
        /// Product Service Charge Rate
        /// </summary>
        public decimal? ServiceChargeRate { get; set; }
        /// <summary>
        /// Product Service Charge Tax Rate
        /// </summary>
        public decimal? ServiceChargeTaxRate { get; set; }
        /// <summary>
        /// Product Service Charge Tax amount
        /// </summary>
        public decimal? ServiceChargeTax { get; set; }
        /// <summary>
        /// Product Non Tax Amount
        /// </summary>
        public decimal? NonTaxAmount { get; set; }
        /// <summary>
        /// Product Non Tax Quantity
        /// </summary>
        public int? NonTaxQuantity { get; set; }
    }
    /// <summary>
    /// One product compared across two date ranges. The delta fields come from the server as given
    /// and are not recalculated here. If either range is null, the matching delta may be null too.
    /// </summary>
    public class ComparativeLinearizedProduct
    {
        /// <summary>
        /// Type of the order record
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Title of the order record
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Name of the order record
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Units sold of the order record Period 1
        /// </summary>
        public int? Range1UnitsSold { get; set; }
        /// <summary>
        /// Total sale of the order record Period 1
        /// </summary>
        public decimal? Range1TotalSales { get; set; }
        /// <summary>
        /// Units sold of the order record Period 2
        /// </summary>
        public int? Range2UnitsSold { get; set; }
        /// <summary>
        /// Total sale of the order record Period 2
        /// </summary>
        public decimal? Range2TotalSales { get; set; }
        /// <summary>
        /// Units delta of the order record
        /// </summary>
        public int? UnitsSoldDelta { get; set; }
        /// <summary>
        /// Total sale delta of the order record
        /// </summary>
        public decimal? TotalSaleDelta { get; set; }
        /// <summary>
        /// Percentage of the order record
        /// </summary>
        public decimal? PercentageDelta { get; set; }
    }
}

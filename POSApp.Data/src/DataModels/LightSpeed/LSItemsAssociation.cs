namespace POSApp.Data.DataModels.LightSpeed
{
    /// <summary>
    /// A LightSpeed item linked to a POS entity (EntityType names the kind, EntityId the record).
    /// SelectedLsItem and IsReadOnlyModeRow are screen state.
    /// </summary>
    public class LSItemsAssociation
    {
        public long Id { get; set; }

        public long ClubId { get; set; }

        public long? LSItemId { get; set; }

        public string LSItemName { get; set; }

        public decimal? Price { get; set; }

        public long? EntityId { get; set; }

        public string EntityType { get; set; }

        public Item SelectedLsItem { get; set; }

        public bool IsReadOnlyModeRow { get; set; }
    }
}

using System.Collections.Generic;

namespace POSApp.Data.DataModels.LightSpeed
{
    /// <summary>
    /// Body of SaveLsItemsAssociation: the LightSpeed items linked to one POS entity
    /// (EntityType names the kind of entity, EntityId its id).
    /// </summary>
    public class ItemsAssociation
    {
        public long ClubId { get; set; }

        public long? EntityId { get; set; }

        public string EntityType { get; set; }

        public List<LSItemsAssociation> LSItemsAssociations { get; set; }
    }
}

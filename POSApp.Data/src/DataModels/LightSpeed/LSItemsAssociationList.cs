/*
 * Holds a list of LightSpeed item links to POS entities.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.LightSpeed
{
    public class LSItemsAssociationList
    {
        public List<LSItemsAssociation> LSItemsAssociations { get; set; }
    }
}

/*
 * Pairs a saved floor plan with the list of pending orders returned with it.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class FlooPlansRecord
    {
        public FloorPlans FloorPlans { get; set; }

        public List<PendingOrders> PendingOrders { get; set; }
    }
}

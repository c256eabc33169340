using Newtonsoft.Json;
using POSApp.Data.DataModels;
using System.Collections.Generic;

namespace POSApp.ViewModels
{
    public static class PosManager
    {
        /// <summary>
        /// The gift cards an order stores as JSON text (POSOrder.RegisterGiftCardAmount); null when there is none.
        /// </summary>
        public static List<CustomerGiftCards> GetGiftCardListFromString(string giftCards)
        {
            if (string.IsNullOrWhiteSpace(giftCards))
                return null;
            return JsonConvert.DeserializeObject<List<CustomerGiftCards>>(giftCards);
        }
    }
}

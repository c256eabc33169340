/*
 * Loyalty card state; it tells only whether the card is used.
 */
namespace POSApp.Data.DataModels
{
    public class LoyaltyCard
    {
        public bool IsCardUsed { get; set; }
    }
}

/*
 * A No/Yes choice, where No is 0 and Yes is 1.
 */
namespace POSApp
{
    public enum CommonClubsForGiftCards
    {
        No, Yes
    }
}

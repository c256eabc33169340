/*
 * Wraps one Invitee as a reference to a player.
 */
namespace POSApp.Data.DataModels
{
    public class PlayerReference
    {
        public Invitee Invitee { get; set; }
    }
}

/*
 * Holds one invitee's display name, its only field.
 */
namespace POSApp.Data.DataModels
{
    public class Invitee
    {
        public string DisplayName { get; set; }
    }
}

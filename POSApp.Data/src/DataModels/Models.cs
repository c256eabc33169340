/*
 * Empty class with only a parameterless constructor and no other members.
 */
namespace POSApp.Data.DataModels
{
    public class Models
    {
        public Models()
        {
        }
    }
}

/*
 * A team given its id and name through the constructor; both values stay settable afterwards.
 */
namespace POSApp.Data.DataModels
{
    public class Team
    {
        public Team(int id,string name)
        {
            ID = id;
            Name = name;
        }
        public string Name { get; set; }
        public int ID { get; set; }
    }

}

/*
 * Named group with an observable team list that the constructor creates empty, so Teams is
 * non-null after construction.
 */
using System.Collections.ObjectModel;


namespace POSApp.Data.DataModels
{
    public class Division
    {
        public string Name { get; set; }
        public Division(string name)
        {
            Name = name;
            Teams = new ObservableCollection<Team>();
        }

        public ObservableCollection<Team> Teams { get; set; }
    }
}

/*
 * Keeps the list of users on the terminal. ProcessUser creates the list on first use and adds a
 * CourseUser once, matched by ID. QueryMultipleUsers finds the entry with that same ID.
 */
using System.Collections.ObjectModel;
using System.Linq;
using POSApp.Data.DataModels.Settings;

namespace POSApp
{
    public class MultipleUserViewModel
    {
        public ObservableCollection<MultipleUser> MultipleUsers { get; set; }

        /// <summary>
        /// Registers the user on this terminal, keeping the authentication of an existing entry.
        /// </summary>
        public void ProcessUser(CourseUser user)
        {
            if (user == null)
                return;
            if (MultipleUsers == null)
                MultipleUsers = new ObservableCollection<MultipleUser>();
            // A user already listed is left untouched, so a second call neither adds a duplicate
            // nor resets IsAuthenticated.
            if (QueryMultipleUsers(user) == null)
                MultipleUsers.Add(new MultipleUser { UserId = user.ID, UserName = user.UserName, IsAuthenticated = true });
        }

        public MultipleUser QueryMultipleUsers(CourseUser user)
        {
            // Returns null for a null user, a list that was never created, or an ID with no entry.
            return user == null ? null : MultipleUsers?.FirstOrDefault(u => u.UserId == user.ID);
        }
    }
}

/*
 * Tip amount credited to an admin user, with a WPF Visibility controlling whether it is shown.
 */
using System.Windows;

namespace POSApp.Data.DataModels
{
    public class Tip
    {
        public long Id { get; set; }

        public decimal Amount { get; set; }

        public long AdminUserId { get; set; }

        public string AdminUserName { get; set; }

        public Visibility Visibility { get; set; }

    }
}

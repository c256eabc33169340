/*
 * A department row and its chart-of-accounts mapping: the account and classification ids, which
 * may be null, and a sync flag. It also carries the lists of accounts and classes to choose from,
 * and the chosen items.
 */
using POSApp.Data.DataModels.Settings;
using System.Collections.ObjectModel;
namespace POSApp.Data.DataModels.EventManager
{
    public class ManageDepartment
    {
        /// <summary>
        /// The ids here are int, while most models in this namespace use long.
        /// </summary>
        public int Id { get; set; }
        public int? DepartmentId { get; set; }
        public string Name { get; set; }
        public string DepartmentName { get; set; }
        public long? ChartOfAccountId { get; set; }
        public long? ChartOfAccountClassificationId { get; set; }
        public bool? IsQuickBookSync { get; set; }
        /// <summary>
        /// ObservableCollection raises change notices when items are added or removed, unlike a
        /// plain List.
        /// </summary>
        public ObservableCollection<ChartOfAccounts> AccountNames { get; set; }
        public ObservableCollection<ChartOfAccountClassifications> ClassNames { get; set; }
        public ChartOfAccounts SelectedAccount { get; set; }
        public ChartOfAccountClassifications SelectedAccountClassification { get; set; }
    }
}

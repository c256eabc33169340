/*
 * Response whose record holds two observable lists of tag associations, one named for the customer
 * and one for a parent.
 */
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels
{
    public class CustomerTagTypeResponse : BaseResponseBody
    {
        public CustomerTagRecord Record { get; set; }
    }

    public class CustomerTagRecord
    {
        public ObservableCollection<CustomerTagAssociationModel> CustomerTagAssociationModels { get; set; }
        public ObservableCollection<CustomerTagAssociationModel> ParentCustomerTagAssociationModels { get; set; }
    }
}

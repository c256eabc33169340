/*
 * Response body whose record is an observable list of customer tags.
 */
namespace POSApp.Data.DataModels
{
    public class CustomerTagResponse : BaseResponseBody
    {
        public System.Collections.ObjectModel.ObservableCollection<CustomerTagAssociationModel> Record { get; set; }
    }
}

/*
 * Pairs a class type name with lifetime and active membership counts; the response's Record holds
 * these rows in a bindable collection.
 */
using POSApp.Data.DataModels;
using System.Collections.ObjectModel;

namespace POSApp.Models
{
    public class MembershipDetails
    {
        public string ClassTypeName { get; set; }
        public int LifeTimeCount { get; set; }
        public int ActiveCount { get; set; }
   
    }
    public class MembershipDetailsResponse : BaseResponseBody
    {
        public ObservableCollection<MembershipDetails> Record { get; set; }
    }

}

using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The reservation resource type list of the manage screen; the event aggregator comes
    /// through the base class import.
    /// </summary>
    [Export(typeof(ManageReservationResourceTypeViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ManageReservationResourceTypeViewModel : ReservationResourceTypeViewModel
    {
        public ManageReservationResourceTypeViewModel() : base(null)
        {
        }
    }
}

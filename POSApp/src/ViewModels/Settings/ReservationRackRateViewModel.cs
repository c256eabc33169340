namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The RACK rates screen of the reservation settings; it lists and searches the same rates.
    /// </summary>
    public class ReservationRackRateViewModel : RACKRateViewModel
    {
        public ReservationRackRateViewModel() : base(null)
        {
        }
    }
}

// Stand-in for MagTek MTLIB's MTDeviceInformation: one reader found by a device-list request.
namespace MTLIB
{
    public class MTDeviceInformation
    {
        public string Address { get; set; }
    }
}

// Stand-in for MagTek MTLIB's MTConnectionType: the ways a MagTek reader can be reached.
namespace MTLIB
{
    public enum MTConnectionType
    {
        USB = 1,
        MTUSBHID = 2,
    }
}

// Stand-in for PAX POSLink's ProcessTransResultCode: OK, timed out, or failed.
namespace POSLink
{
    public enum ProcessTransResultCode
    {
        OK,
        Timeout,
        ERROR,
    }
}

// Stand-in for PAX POSLink's ProcessTransResult: how a PosLink.ProcessTrans call ended.
namespace POSLink
{
    public class ProcessTransResult
    {
        public ProcessTransResultCode Code { get; set; }

        public string Msg { get; set; }
    }
}

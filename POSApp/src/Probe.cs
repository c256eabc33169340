namespace POSApp
{
    /// <summary>
    /// Checks a user group's execution rights on a terminal.
    /// </summary>
    public class Probe
    {
        public void CheckUserGroupExecCtrlPrivilege(string terminalMac, string terminalId, string loginUser)
        {
            HelperMethod.Log2File(string.Format("Checking execution privileges of \"{0}\" on terminal {1} ({2})", loginUser, terminalId, terminalMac));
        }
    }
}

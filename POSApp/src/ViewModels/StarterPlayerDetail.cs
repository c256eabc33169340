namespace POSApp.ViewModels
{
    /// <summary>
    /// A player row of a starter sheet booking; the waiver button is enabled once the waiver is
    /// signed or a cart number is entered.
    /// </summary>
    public class StarterPlayerDetail : PlayerDetail
    {
        private bool isWaiverButtonEnable;
        public bool IsWaiverButtonEnable
        {
            get { return isWaiverButtonEnable; }
            set { isWaiverButtonEnable = value; RaisePropertyChanged("IsWaiverButtonEnable"); }
        }
    }
}

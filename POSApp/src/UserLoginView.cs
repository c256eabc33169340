namespace POSApp
{
    /// <summary>
    /// Holds the users logged in on this terminal.
    /// </summary>
    public class UserLoginView
    {
        private static readonly UserLoginView instance = new UserLoginView();

        public static UserLoginView Instance
        {
            get { return instance; }
        }

        public MultipleUserViewModel MultipleUserViewModel { get; } = new MultipleUserViewModel();
    }
}

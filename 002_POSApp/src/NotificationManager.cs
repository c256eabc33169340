using Telerik.Windows.Controls;

namespace POSApp
{
    /// <summary>
    /// Does not show anything: the method only substitutes the title for an empty message.
    /// </summary>
    public class NotificationManager
    {

        public static void ShowInformation(string title, string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                message = title;
            }
        }

    }
}

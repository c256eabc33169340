using System;
using System.Windows;

namespace POSApp.ViewModels
{
    public class NewTeesheetViewModel
    {
        /// <summary>
        /// Left and top (in that order) that centre a window of the given size on the primary
        /// screen.
        /// </summary>
        public static Tuple<int, int> GetCenterCoordinates(int width, int height)
        {
            var left = (int)((SystemParameters.PrimaryScreenWidth - width) / 2);
            var top = (int)((SystemParameters.PrimaryScreenHeight - height) / 2);
            return Tuple.Create(left, top);
        }
    }
}

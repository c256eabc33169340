using System;

namespace POSApp.Data.DataModels.Helpers
{
    public static class CommonFunctions
    {
        /// <summary>
        /// Builds a date from a month and day stored without a year. February 28 and 29 are swapped
        /// to match the year, so a range ending on February 28 also takes in February 29 of a leap
        /// year. Any year divisible by 4 counts as a leap year.
        /// </summary>
        public static DateTime GenerateDateFromYearandDay(int year, int month, int day)
        {
            // Adjust for leap year
            // Since due date is not stored with Year only Month and Day, need to have the correct year
            if (year % 4 != 0)
            {
                // if it is not a leap year, make sure if day is 29, it will be moved to 28
                if (month == 2 && day == 29)
                    day = 28;
            }
            else
            {
                // In a leap year, a range ending on February 28 is stretched to February 29.
                if (month == 2 && day == 28)
                    day = 29;
            }

            return new DateTime(year, month, day);

        }

        /// <summary>
        /// The environment the program runs against: the one saved at login, else the configured
        /// SelectedEnvironment.
        /// </summary>
        public static string GetEnvironment()
        {
            string saved = POSApp.Data.Repository.DataAccess.GetSavedEnvironmentIntoDb();
            return string.IsNullOrEmpty(saved) ? POSApp.Config.RestConfig.SelectedEnvironment : saved;
        }
    }
}

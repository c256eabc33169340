/*
 * Static wrappers that send messages at each log4net level to one logger named
 * "ApplicationLogger". AppLogger is a public, non-readonly field, so assigning it redirects every
 * wrapper.
 */
using log4net;
using POSApp.Extensions;
using System;

namespace POSApp.ApplicationModules.Logging
{
    class ApplicationLogger
    {
        //App Logger
        public static ILog AppLogger = LogManager.GetLogger("ApplicationLogger");

        public static void Debug(string log)
        {
            AppLogger.Debug(log);
        }

        public static void Info(string log)
        {
            AppLogger.Info(log);
        }

        public static void Warn(string log)
        {
            AppLogger.Warn(log);
        }

        public static void Error(string log)
        {
            AppLogger.Error(log);
        }

        public static void Error(Exception exception)
        {
            // The exception is logged as the text from ToDetailedString, not as an exception
            // object.
            AppLogger.Error(exception.ToDetailedString());
        }

        public static void Fatal(string log)
        {
            AppLogger.Fatal(log);
        }





    }
}

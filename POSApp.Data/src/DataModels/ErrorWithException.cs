/*
 * Pairs an error message string with an Exception object, both settable.
 */
using System;

namespace POSApp.Data.DataModels
{
    public class ErrorWithException
    {
        public string ErrorMessage { get; set; }
        public Exception Exception { get; set; }
    }
}

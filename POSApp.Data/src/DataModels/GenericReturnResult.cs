using System.Collections.Generic;
using System.Linq;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// Outcome of an app-side operation: Status, the errors met on the way and an optional result
    /// object. Errors starts empty so callers can add to it directly.
    /// </summary>
    public class GenericReturnResult
    {
        public GenericReturnResult()
        {
            this.Errors = new List<ErrorWithException>();
        }

        public bool Status { get; set; }
        public List<ErrorWithException> Errors { get; set; }
        public object ReturnObject { get; set; }

        /// <summary>
        /// The messages of all errors, one per line; null when there are none.
        /// </summary>
        public string ErrorMessage()
        {
            if (Errors == null || Errors.Count == 0)
            {
                return null;
            }
            return string.Join("\n", Errors.Where(e => !string.IsNullOrEmpty(e?.ErrorMessage)).Select(e => e.ErrorMessage));
        }
    }
}

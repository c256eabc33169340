/*
 * An error reply: a list of keyed errors plus one overall message.
 */
using System.Collections.Generic;

namespace POSApp.Models
{
    public class AuthErrorResponse
    {
        public List<ErrorDetails> errors { get; set; }
        public string errorMessage { get; set; }
    }
}

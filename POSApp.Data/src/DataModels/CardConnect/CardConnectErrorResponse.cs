/*
 * CardConnect error answer: a list of errors, each with its own message.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.CardConnect
{
    public class CardConnectErrorResponse
    {
        public List<CardConnectErrorDetails> errors { get; set; }
    }
}

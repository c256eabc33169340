/*
 * Event arguments with one flag, set by the constructor, telling whether a receipt should be
 * printed.
 */
using System;

namespace POSApp.DialogWindows
{
    public class CardSwipeEventHandlerArguments : EventArgs
    {
        public bool ShouldPrintReceipt { get; set; }
        public CardSwipeEventHandlerArguments(bool shouldPrintReceipt)
        {
            this.ShouldPrintReceipt = shouldPrintReceipt;
        }
    }
}

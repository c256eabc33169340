/*
 * Carries a flag with a card-swipe event telling handlers whether a receipt should be printed.
 */
using System;

namespace POSApp.DialogWindows
{
    public class CardSwipeEventHandlerArguments2 : EventArgs
    {
        public bool ShouldPrintReceipt { get; set; }
        public CardSwipeEventHandlerArguments2(bool shouldPrintReceipt)
        {
            this.ShouldPrintReceipt = shouldPrintReceipt;
        }
    }
}

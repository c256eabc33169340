/*
 * Declares two card-swipe event-handler delegates that differ only in their argument class.
 */
namespace POSApp.DialogWindows
{
    public delegate void CardSwipeCustomEventHandler(object sender, CardSwipeEventHandlerArguments e);

    public delegate void CardSwipeCustomEventHandler2(object sender, CardSwipeEventHandlerArguments2 e);
}

/*
 * Defines an Ok/Cancel result enum, with Ok as 0 and Cancel as 1.
 */
namespace POSApp.DialogWindows
{
    public enum ChorumRoomChargeDialogResult { Ok, Cancel }
}

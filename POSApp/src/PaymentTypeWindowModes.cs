/// <summary>
/// Exposes seven payment entry mode keys as static string properties. Each property returns text
/// identical to its own property name, so callers compare against these properties instead of
/// typing the strings by hand.
/// </summary>
public class PaymentTypeWindowModes
{
    #region Properties

    public static string InsertSwipeTapOnReaderClover => "InsertSwipeTapOnReaderClover";
    public static string InsertSwipeTapOnReader => "InsertSwipeTapOnReader";
    public static string EnterManuallyOnReader => "EnterManuallyOnReader";
    public static string AddManuallyinPOS => "AddManuallyinPOS";
    public static string AddManuallyinPOSFirstPay => "AddManuallyinPOSFirstPay";
    public static string AddManuallyinPOSFirstPayMagTekHID => "AddManuallyinPOSFirstPayMagTekHID";
    public static string SwipeonMagtekAugusta => "SwipeonMagtekAugusta";
    #endregion
}

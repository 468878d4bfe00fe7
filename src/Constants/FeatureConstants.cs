namespace IxdaLix.Constants;

/// <summary>
/// Mirror of feature flags defined in Optimizely
/// </summary>
/// <b>Note:</b> When creating a new feature it's recommended to use a matching const here
public static class FeatureConstants
{
    /// <summary>
    /// Flag keys must match the names defined in Optimizely exactly, or the lookup will find no
    /// flag.
    /// </summary>
    public static string QrScanFeature => "qr_scan";
    public static string WelnovelFeature => "welnovel";

    /// <summary>
    /// Attribute keys sent for targeting; they must match the attribute names set up remotely.
    /// </summary>
    public static string IataAttribute => "Iata";
    public static string OsAttribute => "OS";

    public static string LoggedInAttribute => "LoggedIn";
}

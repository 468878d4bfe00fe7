/*
 * Holds one Optimizely client and one user context, both created in the constructor, to answer
 * feature-flag and A/B-variation questions and to send tracking events. The user context starts
 * with an empty user id and the device platform as an attribute. SetLoggedInAttribute and
 * SetIataAttribute add attributes that later Decide calls are evaluated against, so they need to
 * be set before the decisions that depend on them. Variation keys are compared without regard to
 * case and mapped to a bool or an AppFeatureVersion, with false or VersionA as the fallback.
 */
using OptimizelySDK;
using OptimizelySDK.Entity;
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Services.Models;

namespace IxdaLix.Services;

public class OptimizelyService : IOptimizelyService
{
    private readonly Optimizely _optimizelyInstance;
    private readonly OptimizelyUserContext _user;

    private readonly string SDK_Key = "YOUR_OPTIMIZELY_SDK_KEY";

    public OptimizelyService()
    {
        _optimizelyInstance = OptimizelyFactory.NewDefaultInstance(SDK_Key);
        // Every decision and event from this service uses this one context, so attributes set on
        // it apply to all later calls.
        _user = _optimizelyInstance.CreateUserContext("", null);
        _user.SetAttribute(FeatureConstants.OsAttribute, Microsoft.Maui.Devices.DeviceInfo.Platform);
    }

    public void SetLoggedInAttribute(string loggedIn)
    {
        _user!.SetAttribute(FeatureConstants.LoggedInAttribute, loggedIn);
    }

    public void SetIataAttribute(string iata)
    {
        _user!.SetAttribute(FeatureConstants.IataAttribute, iata);
    }

    public bool IsWelnovelFeatureOn()
    {
        // Only the variation key is checked, not whether the decision is enabled; the match
        // ignores case. Without a datafile the decision has no variation key: off.
        return _user.Decide(FeatureConstants.WelnovelFeature).VariationKey?.Equals("On", StringComparison.InvariantCultureIgnoreCase) == true;
    }

    /// <summary>
    /// Maps variation keys a to e, in any case, to VersionA to VersionE. An empty feature name, a
    /// disabled decision or any other key gives VersionA; for example, an enabled decision with key
    /// "C" returns VersionC.
    /// </summary>
    public AppFeatureVersion GetAppFeatureVersion(string feature)
    {
        if(feature.NotPresent())
            return AppFeatureVersion.VersionA;
        
        var decision = _user.Decide(feature);
        if (!decision.Enabled)
        {
            return AppFeatureVersion.VersionA;
        }
        if (decision.VariationKey.Equals("a", StringComparison.InvariantCultureIgnoreCase))
        {
            return AppFeatureVersion.VersionA;
        }
        if (decision.VariationKey.Equals("b", StringComparison.InvariantCultureIgnoreCase))
        {
            return AppFeatureVersion.VersionB;
        }
        if (decision.VariationKey.Equals("c", StringComparison.InvariantCultureIgnoreCase))
        {
            return AppFeatureVersion.VersionC;
        }
        if (decision.VariationKey.Equals("d", StringComparison.InvariantCultureIgnoreCase))
        {
            return AppFeatureVersion.VersionD;
        }
        if (decision.VariationKey.Equals("e", StringComparison.InvariantCultureIgnoreCase))
        {
            return AppFeatureVersion.VersionE;
        }

        return AppFeatureVersion.VersionA;
    }

    /// <summary>
    /// True only when the decision is enabled and its variation key is "on" in any case. An enabled
    /// decision with another key, such as "off" or "b", returns false.
    /// </summary>
    public bool IsFeatureEnabled(string feature)
    {
        if(feature.NotPresent())
            return false;
        
        var decision = _user.Decide(feature);

        if (!decision.Enabled)
        {
            return false;
        }
        if (decision.VariationKey.Equals("On", StringComparison.InvariantCultureIgnoreCase))
        {
            return true;
        }
        return false;

    }

    public void TrackQRScanOpened()
    {
        _user!.TrackEvent("QR_Scan_Opened");
    }

    public void TrackQRScanned()
    {
        _user!.TrackEvent("QR_Scan_Scanned");
    }

    public void TrackQRScannedResult(string type)
    {
        // The type is appended directly to the event name: type "Url" sends
        // "QR_Scan_ScanneResult_Url", so each distinct type is counted as its own event.
        _user!.TrackEvent("QR_Scan_ScanneResult_" + type);
    }

    public void TrackQRFollowed()
    {
        _user!.TrackEvent("QR_Scan_Followed");
    }
}

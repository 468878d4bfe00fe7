/*
 * Names five feature variants whose letters prefix page-tracking categories.
 */
namespace IxdaLix.AppAnalytics
{
    public enum AppFeatureVersion
    {
        VersionA,
        VersionB,
        VersionC,
        VersionD,
        VersionE
    }
}

/*
 * Distinguishes having security info, lacking it, and an IS_NULL state.
 */
namespace IxdaLix.Enums
{
    public enum SecurityTileStatus
    {
        HAS_SECURITY_INFO,
        HAS_NO_SECURITY_INFO,
        IS_NULL
    }
}

/*
 * Names airport location areas with lowercase names, beforeSecurityCheck last.
 */
namespace IxdaLix.Services.Enums
{
	public enum AirportLocation
	{
		international,
		domestic,
		beforeSecurityCheck,
	}
}

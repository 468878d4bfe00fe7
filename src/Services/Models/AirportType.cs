/*
 * Two airport kinds: Airport at 0 and Heliport at 1.
 */
namespace IxdaLix.Services.Models
{
	public enum AirportType
	{
		Airport,
		Heliport
	}
}

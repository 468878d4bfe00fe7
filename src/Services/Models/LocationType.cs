/*
 * Location kinds: Gate, Area, Utsalgssted, and None with value 3.
 */
namespace IxdaLix.Services.Models
{
	public enum LocationType
	{
		Gate,
		Area,
		Utsalgssted,
		None
	}
}

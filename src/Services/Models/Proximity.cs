/*
 * Three relative positions in order: Before 0, At 1, After 2.
 */
namespace IxdaLix.Services.Models
{
	public enum Proximity
	{
	    Before,
	    At,
		After
	}
}

/*
 * Stores each direction as its letter's character code, with None stored as 'N'.
 */
namespace IxdaLix.Enums
{
	public enum Direction
	{
	    Arrival = 'A', // ASCII 65
	    Departure = 'D', // ASCII 68
	    None = 'N'
	}
}

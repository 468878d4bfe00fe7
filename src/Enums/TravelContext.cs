namespace IxdaLix.Enums
{
	/// <summary>
	/// Member names are lower case, so ToString yields "travel", "pickup" and "dropoff" exactly.
	/// </summary>
	public enum TravelContext
	{
		travel,
		pickup,
		dropoff
	}
}

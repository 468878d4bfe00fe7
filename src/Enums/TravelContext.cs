namespace IxdaLix.Enums
{
	/// <summary>
	/// Member names are lower case, so ToString yields "travel", "pickup" and "dropoff" exactly.
	/// </summary>
	public enum TravelContext
	{
		travel,
		pickup,
		dropoff,
		// The app's own values, after the server's three: never sent as an intention.
		travelinternational,
		Departure,
		DepartureFlight,
		ArrivalFlight
	}
}

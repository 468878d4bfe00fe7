/*
 * Numbers the flight tile layouts, marked with the Flags attribute.
 */
using System;

namespace IxdaLix.Enums
{
	[Flags]
	public enum FlightTileTemplate
	{
	    Regular = 0,
	    FlightImage = 1,
	    Image = 2,
	    /// <summary>
	    /// Image (2) OR FlightImage (1) gives 3.
	    /// </summary>
	    Split = Image | FlightImage,
	    UntilDeparture = 4,
        CheckIn = 5,
        Gate = 6,
        BaggageBelt = 7,
        UntilArrival = 8,
        StatusArrival = 9,
        Security = 10
    }
}

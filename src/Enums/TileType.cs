/*
 * Names tile kinds; values run from zero in declared order, TIME_UNTIL_DEPARTURE first.
 */
namespace IxdaLix.Enums
{
	public enum TileType
	{
		TIME_UNTIL_DEPARTURE,
		TIME_UNTIL_ARRIVAL,
		ENTUR_PARKING,
		CHECKIN,
		SECURITY,
		GATE,
		SHOPPING_FOOD_TIPS,
		PLANE_IMAGE,
		STATUS_ARRIVAL,
		BAGGAGE_BELT
	}
}

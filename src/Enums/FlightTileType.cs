/*
 * Names the flight tile kinds; they are unnumbered, so each member's value follows declaration
 * order from zero.
 */
namespace IxdaLix.Enums
{
    public enum FlightTileType
    {
        FlightInfoTile,
        AddedFavsTile,
        BaggageBeltTile,
        WelnovelTile,
        CheckInTile,
        ParkingTransportTile,
        TimeUntilTile,
        TimeInSecurityTile,
        TipsOffersTile,
        WebcamTile,
        LostLuggage
    }
}

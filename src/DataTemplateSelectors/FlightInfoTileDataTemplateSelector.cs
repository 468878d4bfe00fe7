/*
 * Picks the view template for each flight-page tile from its FlightTileType. Favourite tiles get
 * AddedFavsTile and WelnovelTile gets WelnovelInfoTile. Flight info, baggage belt, time-until and
 * time-in-security tiles share FlightInfoTile, as does any other value.
 */
using IxdaLix.Enums;using IxdaLix.ViewModels;

namespace IxdaLix.DataTemplateSelectors
{
    public class FlightInfoTileDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FlightInfoTile { get; set; }
        public DataTemplate AddedFavsTile { get; set; }
        public DataTemplate WelnovelInfoTile { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The direct cast throws if the bound item is not a FlightPageTileModel, so only
            // collections of that type may use this selector.
            var tileModel = (FlightPageTileModel)item;

            return tileModel.FlightTileType switch
            {
                FlightTileType.AddedFavsTile => AddedFavsTile,
                FlightTileType.FlightInfoTile => FlightInfoTile,
                FlightTileType.BaggageBeltTile => FlightInfoTile,
                FlightTileType.TimeUntilTile => FlightInfoTile,
                FlightTileType.TimeInSecurityTile => FlightInfoTile,
                FlightTileType.WelnovelTile => WelnovelInfoTile,
                _ => FlightInfoTile,
            };
        }
    }
}

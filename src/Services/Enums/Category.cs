/*
 * Lists categories of stops, stations and other places; the members have no explicit values.
 */
using Newtonsoft.Json;

namespace IxdaLix.Services.Enums
{
    /// <summary>
    /// Newtonsoft routes every read and write of this enum through CategoryTypeEnumConverter in the
    /// Entur.Converters namespace.
    /// </summary>
    [JsonConverter(typeof(Entur.Converters.CategoryTypeEnumConverter))]
    public enum Category
	{
		OnstreetBus,
		RailStation,
		Street,
		GroupOfStopPlaces,
		MetroStation,
		Poi,
		BusStation,
		Airport,
		OnstreetTram,
		FerryStop,
		Vegadresse,
		HarbourPort,
		CoachStation,
		TramStation,
		FerryPort,
		LiftStation,
		VehicleRailInterchange,
		Places,
		Bydel,
		Mall,
		Dentist,
		Hotel,
		Sports_centre,
		School,
		Kindergarten,
    }
}

/*
 * Weather symbol codes, some of them split into day and night variants.
 */
namespace IxdaLix.Services.Models
{
	public enum SymbolCode
	{
		ClearskyDay,
		ClearskyNight,
		Cloudy,
		FairDay,
		FairNight,
		Lightrain,
		PartlycloudyDay,
		PartlycloudyNight,
		Rain
	}
}

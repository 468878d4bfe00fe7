/*
 * Models a tracked flight leg as read from JSON, with schedule, airline and airport codes and a
 * metadata block about the trip. Identity rests only on FlightLegId: Equals compares it, and
 * ToString embeds it, which GetHashCode then hashes. MetadataObj holds optional trip flags and an
 * intention read as an enum name.
 */
using System;
using IxdaLix.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace IxdaLix.Services.Models
{
    public class EarlyBirdFlight : IEquatable<EarlyBirdFlight>
    {
        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("flightLegId")]
        public string FlightLegId { get; set; }

        [JsonProperty("flightId")]
        public string FlightId { get; set; }

        [JsonProperty("scheduleTime")]
        public DateTime? ScheduleTime { get; set; }

        [JsonProperty("operatingAirlineIata")]
        public string OperatingAirlineIATA { get; set; }

        [JsonProperty("departureAirportIata")]
        public string DepartureAirportIATA { get; set; }

        [JsonProperty("arrivalAirportIata")]
        public string ArrivalAirportIATA { get; set; }

        [JsonProperty("metadata")]
        public MetadataObj Metadata { get; set; }

        /// <summary>
        /// Two flights are equal only when both share the same non-null FlightLegId; a null id on
        /// this side, or a null argument, gives false, so two flights without ids never match.
        /// </summary>
        public bool Equals(EarlyBirdFlight obj)
        {
            return FlightLegId?.Equals(obj?.FlightLegId) ?? false;
        }

        /// <summary>
        /// Hashes the ToString text, so flights with equal ids hash alike; every flight without an
        /// id shares the hash of the fixed empty-id text.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            if(FlightLegId != null)
            {
                 return string.Format("[EarlybirdFlight: Id={0}]", FlightLegId);
            }
            return "EarlybirdFlight Id is empty";
        }
    }

    public class MetadataObj
    {
        [JsonProperty("added")]
        public DateTime? Added { get; set; }

        /// <summary>
        /// The JSON keys for these two flags contain spaces, so the attribute strings must match
        /// them exactly.
        /// </summary>
        [JsonProperty("with children")]
        public bool? WithChildren { get; set; }

        [JsonProperty("business trip")]
        public bool? BusinessTrip { get; set; }

        /// <summary>
        /// Intention is read and written as the enum member's name rather than its number, and may
        /// be absent.
        /// </summary>
        [JsonProperty("intention")]
        [JsonConverter(typeof(StringEnumConverter))]
        public TravelContext? Intention { get; set; }
    }
}

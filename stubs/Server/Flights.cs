// Small working replacement for the airport operator's flight information API
// (api.airportoperator.example/flight-api/v1) that the app's FlightWebService calls: a flight leg by
// id (GET /flightlegs/{id}), legs by ids (GET /flightlegs?ids=a,b) and the flights at an airport
// in one direction within a time window (GET /flights?airport=&direction=D|A&from=&to=, UTC).
// Legs are computed from data.json's "flights" section: every "schedule" entry flies every day at
// its local departure time ("HH:mm" in the departure airport's time zone) for "minutes"; a leg's id
// is the flight number and its local departure date ("DY602-20250601"). Its status follows the
// server's clock: an entry's "delayMinutes" gives a new time (code E), "cancelled" cancels it (C),
// and past the expected times the flight has departed (D) and landed (A); the gate opens 60
// minutes before departure (G), boards from 20 minutes (B) and closes at departure (C); the belt
// shows bags once landed (F). Status texts come from "statusTexts" in the language asked for.
using System.Globalization;
using System.Text.Json.Nodes;

namespace IxdaLix.Stubs.Server;

public static class Flights
{
    const string Base = "/api.airportoperator.example/flight-api/v1";

    public static IEndpointRouteBuilder MapFlights(this IEndpointRouteBuilder app, State state)
    {
        app.MapGet(Base + "/flightlegs/{id}", (string id, string language) =>
        {
            var leg = state.Read(_ => Leg(state, id, language));
            return leg is null ? StubServer.NotFound($"no flight leg {id}") : Json(leg);
        });
        app.MapGet(Base + "/flightlegs", (string ids, string language) => Json(state.Read(_ => new JsonArray(
            (ids ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(id => Leg(state, id, language)).Where(leg => leg is not null).ToArray()))));
        app.MapGet(Base + "/flights", (string airport, string direction, string from, string to, string language) =>
        {
            if (string.IsNullOrEmpty(airport) || direction is not ("D" or "A"))
                return StubServer.Error(StatusCodes.Status400BadRequest, "airport and direction D or A are required");
            if (!TryUtc(from, out var fromUtc) || !TryUtc(to, out var toUtc))
                return StubServer.Error(StatusCodes.Status400BadRequest, "from and to: UTC times are required");
            return Json(state.Read(_ => new JsonObject { ["flights"] = FlightsAt(state, airport, direction == "D", fromUtc, toUtc, language) }));
        });
        return app;
    }

    static IResult Json(JsonNode node) => Results.Content(node.ToJsonString(), "application/json");

    static bool TryUtc(string text, out DateTime utc)
        => DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out utc);

    static JsonObject Section(State state) => state.Section("flights");

    static JsonArray FlightsAt(State state, string iata, bool departures, DateTime fromUtc, DateTime toUtc, string language)
    {
        var legs = new List<(DateTime time, JsonObject leg)>();
        foreach (var entry in (Section(state)["schedule"] as JsonArray ?? []).OfType<JsonObject>())
        {
            if ((string)entry[departures ? "from" : "to"] != iata)
                continue;
            for (var day = DateOnly.FromDateTime(fromUtc).AddDays(-2); day <= DateOnly.FromDateTime(toUtc).AddDays(1); day = day.AddDays(1))
            {
                var times = Times(state, entry, day);
                var time = departures ? times.departureUtc : times.arrivalUtc;
                if (time >= fromUtc && time < toUtc)
                    legs.Add((time, Build(state, entry, day, language)));
            }
        }
        return new JsonArray(legs.OrderBy(l => l.time).Select(l => (JsonNode)l.leg).ToArray());
    }

    /// <summary>The leg an id names ("FLIGHT-yyyyMMdd"), null when no such flight flies.</summary>
    static JsonObject Leg(State state, string id, string language)
    {
        var dash = id?.LastIndexOf('-') ?? -1;
        if (dash <= 0 || !DateOnly.TryParseExact(id[(dash + 1)..], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
            return null;
        var flight = id[..dash];
        var entry = (Section(state)["schedule"] as JsonArray ?? []).OfType<JsonObject>()
            .FirstOrDefault(e => string.Equals((string)e["flight"], flight, StringComparison.OrdinalIgnoreCase));
        return entry is null ? null : Build(state, entry, day, language);
    }

    static JsonObject Airport(State state, string iata)
        => (Section(state)["airports"] as JsonArray ?? []).OfType<JsonObject>().FirstOrDefault(a => (string)a["iata"] == iata);

    static TimeZoneInfo Zone(JsonObject airport) => TimeZoneInfo.FindSystemTimeZoneById((string)airport?["timeZone"] ?? "UTC");

    static (DateTime departureUtc, DateTime arrivalUtc) Times(State state, JsonObject entry, DateOnly day)
    {
        var local = day.ToDateTime(TimeOnly.ParseExact((string)entry["departure"], "HH:mm", CultureInfo.InvariantCulture));
        var departureUtc = TimeZoneInfo.ConvertTimeToUtc(local, Zone(Airport(state, (string)entry["from"])));
        return (departureUtc, departureUtc.AddMinutes((int)entry["minutes"]));
    }

    static JsonObject Build(State state, JsonObject entry, DateOnly day, string language)
    {
        var from = Airport(state, (string)entry["from"]);
        var to = Airport(state, (string)entry["to"]);
        var (departureUtc, arrivalUtc) = Times(state, entry, day);
        var delay = (int?)entry["delayMinutes"] ?? 0;
        var cancelled = (bool?)entry["cancelled"] ?? false;
        var expectedDeparture = departureUtc.AddMinutes(delay);
        var expectedArrival = arrivalUtc.AddMinutes(delay);
        var now = state.Now.UtcDateTime;
        var departed = !cancelled && now >= expectedDeparture;
        var arrived = !cancelled && now >= expectedArrival;

        string Text(string group, string code) => code is null ? null
            : (string)Section(state)["statusTexts"]?[group]?[code]?[language == "no" ? "no" : "en"] ?? code;
        DateTime Local(DateTime utc, JsonObject airport) => TimeZoneInfo.ConvertTimeFromUtc(utc, Zone(airport));

        var departureCode = cancelled ? "C" : departed ? "D" : delay > 0 ? "E" : null;
        var arrivalCode = cancelled ? "C" : arrived ? "A" : delay > 0 ? "E" : null;
        var minutesToDeparture = (expectedDeparture - now).TotalMinutes;
        var gateCode = cancelled ? null : departed ? "C" : minutesToDeparture <= 20 ? "B" : minutesToDeparture <= 60 ? "G" : null;
        var beltCode = arrived ? "F" : null;

        var flight = (string)entry["flight"];
        var flightIds = new JsonArray();
        foreach (var number in new[] { flight }.Concat((entry["codeshares"] as JsonArray ?? []).Select(c => (string)c)))
            flightIds.Add(new JsonObject
            {
                ["airlineIata"] = number[..2],
                ["airlineName"] = (string)Section(state)["airlines"]?[number[..2]] ?? number[..2],
                ["flightId"] = number,
            });

        string flightStatus = cancelled ? Text("flight", "C") : delay > 0 ? Text("flight", "E") : null;
        DateTime? flightStatusTime = cancelled || delay == 0 ? null : departed ? Local(expectedArrival, to) : Local(expectedDeparture, from);

        return new JsonObject
        {
            ["id"] = $"{flight}-{day:yyyyMMdd}",
            ["flightIds"] = flightIds,
            ["departure"] = new JsonObject
            {
                ["airportIata"] = (string)from["iata"],
                ["airportName"] = (string)from["name"],
                ["flightDepartureDate"] = Utc(departureUtc),
                ["flightDepartureDateLocal"] = Plain(Local(departureUtc, from)),
                ["statusCode"] = departureCode,
                ["statusCodeDescription"] = Text("departure", departureCode),
                ["statusTime"] = departureCode is "D" or "E" ? Utc(expectedDeparture) : null,
                ["statusTimeLocal"] = departureCode is "D" or "E" ? Plain(Local(expectedDeparture, from)) : null,
                ["isDepartured"] = departed,
                ["isDelayed"] = delay > 0 && !cancelled && !departed,
                ["gate"] = entry["gate"] is null ? null : new JsonObject
                {
                    ["gate"] = (string)entry["gate"],
                    ["status"] = gateCode,
                    ["statusDescription"] = Text("gate", gateCode),
                },
                ["checkInZones"] = entry["checkInZones"]?.DeepClone(),
            },
            ["arrival"] = new JsonObject
            {
                ["airportIata"] = (string)to["iata"],
                ["airportName"] = (string)to["name"],
                ["flightArrivalDate"] = Utc(arrivalUtc),
                ["flightArrivalDateLocal"] = Plain(Local(arrivalUtc, to)),
                ["statusCode"] = arrivalCode,
                ["statusCodeDescription"] = Text("arrival", arrivalCode),
                ["statusTime"] = arrivalCode is "A" or "E" ? Utc(expectedArrival) : null,
                ["statusTimeLocal"] = arrivalCode is "A" or "E" ? Plain(Local(expectedArrival, to)) : null,
                ["isArrived"] = arrived,
                ["isDelayed"] = delay > 0 && !cancelled && !arrived,
                ["belt"] = entry["belt"] is null ? null : new JsonObject
                {
                    ["belt"] = (string)entry["belt"],
                    ["status"] = beltCode,
                    ["statusDescription"] = Text("belt", beltCode),
                },
            },
            ["departureMetadata"] = Metadata(from),
            ["arrivalMetadata"] = Metadata(to),
            ["flightStatus"] = flightStatus,
            ["flightStatusTimeLocal"] = flightStatusTime is DateTime t ? Plain(t) : null,
            ["isDelayed"] = delay > 0 && !cancelled,
            ["isDomestic"] = !((bool?)from["international"] ?? false) && !((bool?)to["international"] ?? false),
        };
    }

    static JsonObject Metadata(JsonObject airport) => new()
    {
        ["iata"] = (string)airport["iata"],
        ["name"] = (string)airport["name"],
        ["nameCompact"] = (string)airport["nameCompact"],
        ["international"] = (bool?)airport["international"] ?? false,
        ["city"] = new JsonObject { ["name"] = (string)airport["city"] },
        ["country"] = new JsonObject { ["name"] = (string)airport["country"] },
    };

    static string Utc(DateTime utc) => utc.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);

    static string Plain(DateTime local) => local.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
}

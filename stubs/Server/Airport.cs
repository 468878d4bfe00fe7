// Small working replacement for the airport operator's app content API (api.airports.example,
// /app-api/v1) that the app's airport services call: tips and offers (TipsWebService), shops and
// eateries (FacilitiesWebService), travel information (InformationService), hotels (HotelService),
// lost-luggage handlers (BaggageService), status messages (StatusMessagesWebService), the
// assistance service (AssistantService), the app and parking status (AppInformationService),
// security queue times (QueueWebService), webcam images (InternalService) and airports outside the
// operator's own (AirportService). Answers come from data.json's "airport" section, filtered by
// the airport (iata) and, for status messages, by language and the server's clock.
using System.Text.Json.Nodes;

namespace IxdaLix.Stubs.Server;

public static class Airport
{
    const string Base = "/api.airports.example/app-api/v1";

    public static IEndpointRouteBuilder MapAirport(this IEndpointRouteBuilder app, State state)
    {
        app.MapGet(Base + "/offers", (string iata) => Json(state, a => ForAirport(a["offers"], iata)));
        app.MapGet(Base + "/offers/travel", (string departure, string arrival) => Json(state, a => new JsonObject
        {
            ["departure"] = ForAirport(a["offers"], departure),
            ["arrival"] = ForAirport(a["offers"], arrival),
        }));
        app.MapGet(Base + "/facilities", (string iata) => Json(state, a =>
        {
            var facilities = ForAirport(a["facilities"], iata);
            JsonArray Kind(string kind) => new(facilities.OfType<JsonObject>()
                .Where(f => (string)f["kind"] == kind).Select(f => f.DeepClone()).ToArray());
            return new JsonObject { ["shopping"] = Kind("shopping"), ["food"] = Kind("food") };
        }));
        app.MapGet(Base + "/information", (string iata) => Json(state, a => ForAirport(a["information"], iata)));
        app.MapGet(Base + "/hotels", (string iata) => Json(state, a => ForAirport(a["hotels"], iata)));
        app.MapGet(Base + "/baggage-handlers", (string iata) => Json(state, a => ForAirport(a["baggageHandlers"], iata)));
        app.MapGet(Base + "/status-messages", (string iata, string language) => Json(state, a =>
        {
            var now = state.Now.ToUnixTimeMilliseconds();
            return new JsonArray((a["statusMessages"] as JsonArray ?? []).OfType<JsonObject>()
                .Where(m => language is null || (string)m["lang"] == language)
                .Where(m => iata is null || (string)m["airport"] == iata || ((bool?)m["global"] ?? false))
                .Where(m => (long?)m["item"]?["startDate"] <= now && now < ((long?)m["item"]?["expireDate"] ?? long.MaxValue))
                .Select(m => m.DeepClone()).ToArray());
        }));
        app.MapGet(Base + "/assistance", () => Json(state, a => a["assistance"]?.DeepClone()));
        app.MapGet(Base + "/app-status", () => Json(state, a => a["appStatus"]?.DeepClone()));
        app.MapGet(Base + "/parking-status/{iata}", (string iata) => Json(state, a =>
            (a["parkingStatus"] as JsonArray ?? []).OfType<JsonObject>().FirstOrDefault(p => (string)p["iata"] == iata)?.DeepClone()));
        app.MapGet(Base + "/parking-status", () => Json(state, a =>
        {
            var statuses = (a["parkingStatus"] as JsonArray ?? []).OfType<JsonObject>().ToList();
            var invalid = statuses.FirstOrDefault(p => (bool?)p["valid"] != true);
            return new JsonObject { ["valid"] = invalid is null, ["errorMessage"] = (string)invalid?["errorMessage"] };
        }));
        app.MapGet(Base + "/queue-times", (string iata) => Json(state, a =>
        {
            var queues = ForAirport(a["queueTimes"], iata);
            foreach (var queue in queues.OfType<JsonObject>())
                queue["lastUpdated"] = state.Now.ToString("o");
            return queues;
        }));
        app.MapGet(Base + "/webcam/{iata}", (string iata, HttpResponse response) =>
        {
            var image = state.Read(_ => (string)(state.Section("airport")["webcams"] as JsonArray ?? [])
                .OfType<JsonObject>().FirstOrDefault(w => (string)w["iata"] == iata)?["image"]);
            if (image is null)
                return StubServer.NotFound($"no webcam at {iata}");
            // The frame counts as taken at the start of the current minute.
            var now = state.Now;
            response.Headers.LastModified = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerMinute)).ToString("R");
            return Results.Bytes(Convert.FromBase64String(image), "image/png");
        });
        app.MapGet(Base + "/international-airports/{iata}", (string iata) => Json(state, a =>
        {
            var airport = InternationalAirport(a, iata);
            return airport is null ? null : new JsonObject
            {
                ["iata"] = iata, ["name"] = (string)airport["name"], ["location"] = airport["location"]?.DeepClone(),
            };
        }));
        app.MapGet(Base + "/international-airports/{iata}/city", (string iata) => Json(state, a =>
        {
            var airport = InternationalAirport(a, iata);
            return airport is null ? null : new JsonObject
            {
                ["iata"] = iata, ["city"] = (string)airport["city"], ["country"] = (string)airport["country"],
            };
        }));
        return app;
    }

    /// <summary>The answer built from the "airport" section; 404 when there is none.</summary>
    static IResult Json(State state, Func<JsonObject, JsonNode> build)
    {
        var body = state.Read(_ => build(state.Section("airport"))?.ToJsonString());
        return body is null ? StubServer.NotFound() : Results.Content(body, "application/json");
    }

    /// <summary>Copies of the entries whose "iata" is the airport's (every entry when no airport is asked for).</summary>
    static JsonArray ForAirport(JsonNode list, string iata)
        => new((list as JsonArray ?? []).OfType<JsonObject>()
            .Where(e => iata is null || (string)e["iata"] == iata)
            .Select(e => e.DeepClone()).ToArray());

    static JsonObject InternationalAirport(JsonObject airport, string iata)
        => (airport["internationalAirports"] as JsonArray ?? []).OfType<JsonObject>().FirstOrDefault(i => (string)i["iata"] == iata);
}

// Small working replacement for the airport operator's follow-flight API
// (api.airportoperator.example/followflight-api/v1) that the app's FollowFlightService calls with
// the signed-in user's bearer token (401 without one): the user's followed flights (GET /flights),
// following one more (POST /flights, an EarlyBirdFlight; the same leg and intention twice is kept
// once) and replacing the list with the flights left after a removal (PUT /flights). The list is
// data.json's "followFlight" section's "flights"; an entry may name its leg by "flight" and
// "dayOffset" (days from the server's today in Norway) instead of "flightLegId". Flights whose
// schedule time is more than a day past are no longer listed, as the real service lets them expire.
using System.Globalization;
using System.Text.Json.Nodes;

namespace IxdaLix.Stubs.Server;

public static class FollowFlight
{
    const string Base = "/api.airportoperator.example/followflight-api/v1";

    public static IEndpointRouteBuilder MapFollowFlight(this IEndpointRouteBuilder app, State state)
    {
        app.MapGet(Base + "/flights", (HttpRequest request) =>
        {
            if (!SignedIn(request))
                return StubServer.Error(StatusCodes.Status401Unauthorized, "sign-in required");
            var now = state.Now.UtcDateTime;
            return Json(state.Change(_ => new JsonArray(Flights(state)
                .Where(f => !TryTime(f["scheduleTime"], out var time) || time > now.AddDays(-1))
                .Select(f => f.DeepClone()).ToArray())));
        });
        app.MapPost(Base + "/flights", async (HttpRequest request) =>
        {
            if (!SignedIn(request))
                return StubServer.Error(StatusCodes.Status401Unauthorized, "sign-in required");
            if (await Body(request) is not JsonObject flight || string.IsNullOrEmpty((string)flight["flightLegId"]))
                return StubServer.Error(StatusCodes.Status400BadRequest, "a flight with flightLegId is required");
            flight["version"] ??= "1";
            state.Change(_ =>
            {
                var flights = Flights(state);
                if (!flights.Any(f => (string)f["flightLegId"] == (string)flight["flightLegId"]
                                      && (string)f["metadata"]?["intention"] == (string)flight["metadata"]?["intention"]))
                    ((JsonArray)state.Section("followFlight")["flights"]).Add(flight.DeepClone());
            });
            return Json(flight);
        });
        app.MapPut(Base + "/flights", async (HttpRequest request) =>
        {
            if (!SignedIn(request))
                return StubServer.Error(StatusCodes.Status401Unauthorized, "sign-in required");
            if (await Body(request) is not JsonArray flights)
                return StubServer.Error(StatusCodes.Status400BadRequest, "a list of flights is required");
            state.Change(_ => state.Section("followFlight")["flights"] = flights.DeepClone());
            return Results.NoContent();
        });
        return app;
    }

    static bool SignedIn(HttpRequest request)
    {
        var authorization = request.Headers.Authorization.ToString();
        return authorization.StartsWith("Bearer ", StringComparison.Ordinal) && authorization.Length > "Bearer ".Length;
    }

    static async Task<JsonNode> Body(HttpRequest request)
    {
        try
        {
            return JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync());
        }
        catch (System.Text.Json.JsonException)
        {
            return null;
        }
    }

    static IResult Json(JsonNode node) => Results.Content(node.ToJsonString(), "application/json");

    static bool TryTime(JsonNode node, out DateTime time)
        => DateTime.TryParse((string)node, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out time);

    /// <summary>The stored list, with entries given by flight and day offset turned into leg ids. Call inside Change.</summary>
    static List<JsonObject> Flights(State state)
    {
        var section = state.Section("followFlight");
        if (section["flights"] is not JsonArray flights)
            section["flights"] = flights = new JsonArray();
        var today = DateOnly.FromDateTime(TimeZoneInfo.ConvertTimeFromUtc(state.Now.UtcDateTime, TimeZoneInfo.FindSystemTimeZoneById("Europe/Oslo")));
        foreach (var flight in flights.OfType<JsonObject>().Where(f => f["flightLegId"] is null && f["flight"] is not null))
        {
            flight["flightLegId"] = $"{(string)flight["flight"]}-{today.AddDays((int?)flight["dayOffset"] ?? 0):yyyyMMdd}";
            flight.Remove("flight");
            flight.Remove("dayOffset");
        }
        return flights.OfType<JsonObject>().ToList();
    }
}

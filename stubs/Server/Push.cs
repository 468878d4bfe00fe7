// Small working replacement for the airport operator's push notification API
// (api.airportoperator.example/push-api/v1) that the app's PushService calls: subscribing a phone's
// registration token to a flight (POST /subscriptions, a FlightPushDTO), unsubscribing it
// (DELETE /subscriptions/{flightId}?application=&registrationToken=; nothing to remove is no error)
// and moving the subscriptions to a new token (PUT /subscriptions/token). The subscriptions are
// kept in data.json's "push" section's "subscriptions"; "available": false makes every call fail
// with 503, as a push service that is down.
using System.Text.Json.Nodes;

namespace IxdaLix.Stubs.Server;

public static class Push
{
    const string Base = "/api.airportoperator.example/push-api/v1";

    public static IEndpointRouteBuilder MapPush(this IEndpointRouteBuilder app, State state)
    {
        app.MapPost(Base + "/subscriptions", async (HttpRequest request) =>
        {
            if (!Available(state))
                return StubServer.Error(StatusCodes.Status503ServiceUnavailable, "push service unavailable");
            if (await Body(request) is not JsonObject subscription || string.IsNullOrEmpty((string)subscription["Flight"]?["Id"]))
                return StubServer.Error(StatusCodes.Status400BadRequest, "a subscription with Flight.Id is required");
            state.Change(_ =>
            {
                var subscriptions = Subscriptions(state);
                foreach (var same in subscriptions.OfType<JsonObject>().Where(s => Same(s, (string)subscription["Flight"]["Id"], (string)subscription["Application"], (string)subscription["RegistrationToken"])).ToList())
                    subscriptions.Remove(same);
                subscriptions.Add(subscription.DeepClone());
            });
            return Results.Content(subscription.ToJsonString(), "application/json");
        });
        app.MapDelete(Base + "/subscriptions/{flightId}", (string flightId, string application, string registrationToken) =>
        {
            if (!Available(state))
                return StubServer.Error(StatusCodes.Status503ServiceUnavailable, "push service unavailable");
            state.Change(_ =>
            {
                var subscriptions = Subscriptions(state);
                foreach (var same in subscriptions.OfType<JsonObject>().Where(s => Same(s, flightId, application, registrationToken ?? "")).ToList())
                    subscriptions.Remove(same);
            });
            return Results.NoContent();
        });
        app.MapPut(Base + "/subscriptions/token", async (HttpRequest request) =>
        {
            if (!Available(state))
                return StubServer.Error(StatusCodes.Status503ServiceUnavailable, "push service unavailable");
            if (await Body(request) is not JsonObject change)
                return StubServer.Error(StatusCodes.Status400BadRequest, "old and new registration tokens are required");
            state.Change(_ =>
            {
                foreach (var subscription in Subscriptions(state).OfType<JsonObject>().Where(s => (string)s["RegistrationToken"] == (string)change["OldRegistrationToken"]))
                    subscription["RegistrationToken"] = (string)change["NewRegistrationToken"];
            });
            return Results.NoContent();
        });
        return app;
    }

    static bool Available(State state) => state.Read(_ => (bool?)state.Section("push")["available"] ?? true);

    static bool Same(JsonObject subscription, string flightId, string application, string token)
        => (string)subscription["Flight"]?["Id"] == flightId
           && (string)subscription["Application"] == application
           && ((string)subscription["RegistrationToken"] ?? "") == (token ?? "");

    /// <summary>Call inside Change.</summary>
    static JsonArray Subscriptions(State state)
    {
        var section = state.Section("push");
        if (section["subscriptions"] is not JsonArray subscriptions)
            section["subscriptions"] = subscriptions = new JsonArray();
        return subscriptions;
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
}

// Small working replacement for the Welnovel AI text service (api.welnovel.example/v1) that the
// app's WelnovelService calls: POST /suggestions/{kind} (book, movie, food, activity, funfact) with
// {language, travel: {FromCity, FromCountry, ToCity, ToCountry}, previousSuggestion} streams a
// plain-text suggestion for the trip, word by word. The text is composed from data.json's
// "welnovel" section: the intro for the kind in the language asked for, then the first entry for
// the destination city (or "default") whose key the previous suggestions don't name; food entries
// are numbered ("1. Name: ..."). When every entry was suggested, the "exhausted" text is sent.
using System.Text;
using System.Text.Json.Nodes;

namespace IxdaLix.Stubs.Server;

public static class Welnovel
{
    const string Base = "/api.welnovel.example/v1";

    public static IEndpointRouteBuilder MapWelnovel(this IEndpointRouteBuilder app, State state)
    {
        app.MapPost(Base + "/suggestions/{kind}", async (string kind, HttpRequest request, HttpResponse response) =>
        {
            JsonNode body;
            try
            {
                body = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync());
            }
            catch (System.Text.Json.JsonException)
            {
                body = null;
            }
            var city = (string)body?["travel"]?["ToCity"];
            if (string.IsNullOrEmpty(city))
                return StubServer.Error(StatusCodes.Status400BadRequest, "travel.ToCity is required");

            var text = state.Read(_ => Compose(state.Section("welnovel"), kind, city,
                (string)body["language"] == "no" ? "no" : "en", (string)body["previousSuggestion"] ?? ""));
            if (text is null)
                return StubServer.NotFound($"no suggestions of kind {kind}");

            response.ContentType = "text/plain; charset=utf-8";
            var words = text.Split(' ');
            for (var i = 0; i < words.Length; i++)
            {
                await response.WriteAsync(i == 0 ? words[i] : " " + words[i], Encoding.UTF8);
                await response.Body.FlushAsync();
                await Task.Delay(5);
            }
            return Results.Empty;
        });
        return app;
    }

    static string Compose(JsonObject section, string kind, string city, string language, string previous)
    {
        var intro = (string)section["intro"]?[kind]?[language];
        if (intro is null)
            return null;
        var entries = (section["cities"]?[city]?[kind] ?? section["cities"]?["default"]?[kind]) as JsonArray ?? [];
        var entry = entries.OfType<JsonObject>().FirstOrDefault(e => !previous.Contains((string)e["key"], StringComparison.OrdinalIgnoreCase));
        if (entry is null)
            return (string)section["exhausted"]?[language];
        var suggestion = kind == "food" ? "1. " + (string)entry["text"] : (string)entry["text"];
        return intro.Replace("{city}", city) + "\n" + suggestion;
    }
}

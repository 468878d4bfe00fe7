// Small working replacement for the airport operator's consent API
// (https://api.airportoperator.example/consent-api/v1.0), which the app's ConsentsService calls with
// the sign-in stand-in's bearer token (SignIn.cs):
//   GET /consents, GET /consents/check  the user's consents grouped:
//       [{title, consents: [{consentKey, title, shortDescription, longDescription, linkText, link,
//         isMandatory, hasConsented}]}];
//   PUT /consents/{consentKey}  {HasConsented}: records the answer; 404 for an unknown key, 409 when
//       a mandatory consent is withdrawn; 204.
// 401 without a valid token. Data: data.json's "consents" section ("groups"); answers are kept there.
using System.Text.Json.Nodes;

namespace IxdaLix.Stubs.Server;

public static class Consents
{
    const string Api = "/api.airportoperator.example/consent-api/v1.0/consents";

    public static IEndpointRouteBuilder MapConsents(this IEndpointRouteBuilder app, State state)
    {
        app.MapGet(Api, (HttpRequest request) => Groups(state, request));
        app.MapGet(Api + "/check", (HttpRequest request) => Groups(state, request));
        app.MapPut(Api + "/{consentKey:long}", (HttpRequest request, long consentKey, JsonObject body) => Update(state, request, consentKey, body));
        return app;
    }

    static IResult Groups(State state, HttpRequest request)
    {
        if (SignIn.UserOf(state, request) is null)
            return StubServer.Error(StatusCodes.Status401Unauthorized, "a valid access token is required");
        var groups = state.Read(_ => (state.Section("consents")["groups"] as JsonArray ?? new JsonArray()).DeepClone());
        return Results.Json(groups);
    }

    static IResult Update(State state, HttpRequest request, long consentKey, JsonObject body)
    {
        if (SignIn.UserOf(state, request) is null)
            return StubServer.Error(StatusCodes.Status401Unauthorized, "a valid access token is required");
        if (body?["HasConsented"] is not JsonValue answer || !answer.TryGetValue(out bool hasConsented))
            return StubServer.Error(StatusCodes.Status400BadRequest, "HasConsented: true or false is required");

        return state.Change(_ =>
        {
            var consent = (state.Section("consents")["groups"] as JsonArray ?? new JsonArray())
                .OfType<JsonObject>()
                .SelectMany(g => (g["consents"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                .FirstOrDefault(c => (long?)c["consentKey"] == consentKey);
            if (consent is null)
                return StubServer.NotFound("no such consent");
            if (!hasConsented && (bool?)consent["isMandatory"] == true)
                return StubServer.Error(StatusCodes.Status409Conflict, "a mandatory consent can't be withdrawn");
            consent["hasConsented"] = hasConsented;
            return Results.NoContent();
        });
    }
}

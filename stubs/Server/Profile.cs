// Small working replacement for the airport operator's profile API
// (https://api.airportoperator.example/minprofil-api/v2.0/Profile), which the app's ProfileWebService
// calls with the sign-in stand-in's bearer token (SignIn.cs); the profile is read through the sign-in
// stand-in's userinfo. Routes:
//   PATCH  /Profile  changes the fields the body holds (given_name, family_name, Email or email,
//                    phone_number or phoneNumber, PostalCode, PostalCity, AllowCommercialContentOnSMS,
//                    Address, Gender, Birthdate, VehicleRegistrationPlates, HomeAirport; the verified
//                    flags are the server's own and are not taken); a blank first or last name answers
//                    400 with ValidationErrorMessages; 204 with no body;
//   DELETE /Profile  deletes the profile and its tokens; 204.
// 401 without a valid token. Data: data.json's "profile"."user" (null once deleted).
using System.Text.Json.Nodes;

namespace IxdaLix.Stubs.Server;

public static class Profile
{
    const string Api = "/api.airportoperator.example/minprofil-api/v2.0/Profile";

    // Body key (any case) -> the stored field.
    static readonly (string Key, string Field)[] Fields =
    [
        ("given_name", "givenName"), ("family_name", "familyName"), ("email", "email"),
        ("phone_number", "phoneNumber"), ("phoneNumber", "phoneNumber"), ("PostalCode", "postalCode"),
        ("PostalCity", "postalCity"), ("AllowCommercialContentOnSMS", "allowCommercialContentOnSms"),
        ("Address", "address"), ("Gender", "gender"), ("Birthdate", "birthdate"),
        ("VehicleRegistrationPlates", "vehicleRegistrationPlates"), ("HomeAirport", "homeAirport"),
    ];

    public static IEndpointRouteBuilder MapProfile(this IEndpointRouteBuilder app, State state)
    {
        app.MapPatch(Api, (HttpRequest request, JsonObject body) => Patch(state, request, body));
        app.MapDelete(Api, (HttpRequest request) => Delete(state, request));
        return app;
    }

    static IResult Patch(State state, HttpRequest request, JsonObject body)
    {
        var sub = SignIn.UserOf(state, request);
        if (sub is null)
            return StubServer.Error(StatusCodes.Status401Unauthorized, "a valid access token is required");
        if (body is null)
            return StubServer.Error(StatusCodes.Status400BadRequest, "a JSON body is required");

        return state.Change(_ =>
        {
            var user = SignIn.User(state);
            if (user is null || (string)user["sub"] != sub)
                return StubServer.NotFound("no profile");

            var changes = new List<(string Field, JsonNode Value)>();
            foreach (var (name, value) in body)
            {
                var field = Fields.FirstOrDefault(f => f.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Field;
                if (field is null)
                    continue;
                if (field is "givenName" or "familyName" && string.IsNullOrWhiteSpace(value?.ToString()))
                    return Results.Json(new JsonObject
                    {
                        ["ValidationErrorMessages"] = new JsonArray(new JsonObject { ["Message"] = $"{name}: a name is required" }),
                    }, statusCode: StatusCodes.Status400BadRequest);
                // Blank plates (the app sends [""] for none) are not kept.
                var stored = field == "vehicleRegistrationPlates" && value is JsonArray plates
                    ? new JsonArray(plates.Select(p => (string)p).Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => (JsonNode)p.Trim()).ToArray())
                    : value?.DeepClone();
                changes.Add((field, stored));
            }
            foreach (var (field, value) in changes)
                user[field] = value;
            return Results.NoContent();
        });
    }

    static IResult Delete(State state, HttpRequest request)
    {
        var sub = SignIn.UserOf(state, request);
        if (sub is null)
            return StubServer.Error(StatusCodes.Status401Unauthorized, "a valid access token is required");
        state.Change(_ =>
        {
            if ((string)SignIn.User(state)?["sub"] == sub)
                state.Section("profile")["user"] = null;
            var tokens = state.Section("signin")["tokens"] as JsonArray;
            foreach (var token in tokens?.OfType<JsonObject>().Where(t => (string)t["user"] == sub).ToList() ?? [])
                tokens.Remove(token);
        });
        return Results.NoContent();
    }
}

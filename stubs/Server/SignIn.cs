// Small working replacement for the sign-in service (the identity provider's B2C custom policy the
// app's LoginService, LoginPage and the e-mail/password/phone/delete-profile pages use), a plain
// stand-in: there are no sign-in pages. Routes (under each host the app names):
//   GET  /{login.example|id.login.example|id.example|id.login-provider.example}/{tenant}/{policy}/oauth2/v2.0/authorize
//        redirects at once to redirect_uri with a code for the data file's user ("profile"."user") and
//        the state it was given, for each policy (p=...). p=B2C_1A_DELETEUSER deletes that user (the
//        profile, its tokens) and redirects with error=access_denied, as the delete-user policy ends.
//        With no user (deleted), any policy redirects with error=access_denied&error_description.
//   POST /id.login.example/{tenant}/{policy}/oauth2/v2.0/token (form): grant_type=authorization_code
//        (code, redirect_uri and the PKCE code_verifier must match the authorize request; a code
//        works once) and grant_type=refresh_token; answers access_token, refresh_token, expires_in
//        ("signin"."accessTokenSeconds", default 3600). Errors: 400 {"error":"invalid_grant"}.
//   GET  /{id.login.example|id.airportoperator.example}/{tenant}/{policy}/openid/v2.0/userinfo
//        (bearer access token): the user's claims from "profile"."user"; 401 without a valid token.
//   POST /_test/signin/forge-state {"state": "..."}: only a test's own call; the next authorize
//        redirect carries that state instead of the one it was given (a forged redirect).
// Other stand-ins call SignIn.UserOf(state, request) for the user a bearer token stands for.
// State: "signin"."codes" and "signin"."tokens" (issued, kept in memory), expiry by the server clock.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace IxdaLix.Stubs.Server;

public static class SignIn
{
    static readonly string[] AuthorizeHosts = ["login.example", "id.login.example", "id.example", "id.login-provider.example"];
    static readonly string[] UserInfoHosts = ["id.login.example", "id.airportoperator.example"];
    const string Claims = "http://schemas.alrevel.no/minprofil/";

    public static IEndpointRouteBuilder MapSignIn(this IEndpointRouteBuilder app, State state)
    {
        foreach (var host in AuthorizeHosts)
            app.MapGet($"/{host}/{{tenant}}/{{policy}}/oauth2/v2.0/authorize", (HttpRequest request) => Authorize(state, request));
        app.MapPost("/id.login.example/{tenant}/{policy}/oauth2/v2.0/token", async (HttpRequest request) => Token(state, await request.ReadFormAsync()));
        foreach (var host in UserInfoHosts)
            app.MapGet($"/{host}/{{tenant}}/{{policy}}/openid/v2.0/userinfo", (HttpRequest request) => UserInfo(state, request));
        app.MapPost("/_test/signin/forge-state", (JsonObject body) =>
        {
            state.Change(_ => Section(state)["forgeState"] = (string)body?["state"]);
            return Results.Ok();
        });
        return app;
    }

    /// <summary>The user id ("sub") a valid bearer access token of this stand-in stands for; null otherwise.</summary>
    public static string UserOf(State state, HttpRequest request)
    {
        var header = request.Headers.Authorization.ToString();
        if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            return null;
        var token = header[7..].Trim();
        return state.Read(_ =>
        {
            var issued = Tokens(state).FirstOrDefault(t => (string)t["accessToken"] == token);
            return issued != null && (long)issued["expires"] > state.Now.ToUnixTimeSeconds() ? (string)issued["user"] : null;
        });
    }

    /// <summary>The user id a valid access token sent in a request body (as the parking API takes it) stands for; null otherwise.</summary>
    public static string UserOf(State state, string token) => state.Read(_ =>
    {
        var issued = Tokens(state).FirstOrDefault(t => (string)t["accessToken"] == token);
        return issued != null && (long)issued["expires"] > state.Now.ToUnixTimeSeconds() ? (string)issued["user"] : null;
    });

    /// <summary>The signed-in user's profile ("profile"."user"), or null once deleted; call inside Read/Change.</summary>
    internal static JsonObject User(State state) => state.Section("profile")["user"] as JsonObject;

    static IResult Authorize(State state, HttpRequest request)
    {
        var query = request.Query;
        var redirectUri = query["redirect_uri"].ToString();
        if (!Uri.TryCreate(redirectUri, UriKind.Absolute, out _))
            return StubServer.Error(StatusCodes.Status400BadRequest, "redirect_uri: an absolute address is required");
        var policy = query["p"].ToString();

        return state.Change(_ =>
        {
            var forged = (string)Section(state)["forgeState"];
            Section(state)["forgeState"] = null;
            var stateParameter = Uri.EscapeDataString(forged ?? query["state"].ToString());
            var user = User(state);
            if (user is null)
                return Results.Redirect($"{redirectUri}?error=access_denied&error_description={Uri.EscapeDataString("the user does not exist")}&state={stateParameter}");

            if (policy.Equals("B2C_1A_DELETEUSER", StringComparison.OrdinalIgnoreCase))
            {
                var sub = (string)user["sub"];
                state.Section("profile")["user"] = null;
                var tokens = (JsonArray)Section(state)["tokens"];
                foreach (var token in tokens.OfType<JsonObject>().Where(t => (string)t["user"] == sub).ToList())
                    tokens.Remove(token);
                return Results.Redirect($"{redirectUri}?error=access_denied&state={stateParameter}");
            }

            var code = Random();
            ((JsonArray)Section(state)["codes"]).Add(new JsonObject
            {
                ["code"] = code,
                ["user"] = (string)user["sub"],
                ["policy"] = policy,
                ["redirectUri"] = redirectUri,
                ["codeChallenge"] = query["code_challenge"].ToString(),
                ["expires"] = state.Now.AddMinutes(5).ToUnixTimeSeconds(),
            });
            return Results.Redirect($"{redirectUri}?code={code}&state={stateParameter}");
        });
    }

    static IResult Token(State state, IFormCollection form) => state.Change(_ =>
    {
        var now = state.Now.ToUnixTimeSeconds();
        var grantType = form["grant_type"].ToString();
        string user;
        if (grantType == "authorization_code")
        {
            var codes = (JsonArray)Section(state)["codes"];
            var code = codes.OfType<JsonObject>().FirstOrDefault(c => (string)c["code"] == form["code"].ToString());
            if (code is null)
                return InvalidGrant();
            codes.Remove(code);
            if ((long)code["expires"] <= now
                || (string)code["redirectUri"] != form["redirect_uri"].ToString()
                || Challenge(form["code_verifier"].ToString()) != (string)code["codeChallenge"])
                return InvalidGrant();
            user = (string)code["user"];
        }
        else if (grantType == "refresh_token")
        {
            var tokens = (JsonArray)Section(state)["tokens"];
            var issued = tokens.OfType<JsonObject>().FirstOrDefault(t => (string)t["refreshToken"] == form["refresh_token"].ToString());
            if (issued is null)
                return InvalidGrant();
            // The refresh token is used up: the pair is replaced by a new one.
            tokens.Remove(issued);
            user = (string)issued["user"];
        }
        else
        {
            return Results.Json(new JsonObject { ["error"] = "unsupported_grant_type" }, statusCode: StatusCodes.Status400BadRequest);
        }

        if ((string)User(state)?["sub"] != user)
            return InvalidGrant();

        var seconds = (int?)Section(state)["accessTokenSeconds"] ?? 3600;
        var pair = new JsonObject
        {
            ["user"] = user,
            ["accessToken"] = Random(),
            ["refreshToken"] = Random(),
            ["expires"] = now + seconds,
        };
        ((JsonArray)Section(state)["tokens"]).Add(pair);
        return Results.Json(new JsonObject
        {
            ["access_token"] = (string)pair["accessToken"],
            ["token_type"] = "Bearer",
            ["expires_in"] = seconds,
            ["refresh_token"] = (string)pair["refreshToken"],
            ["scope"] = "openid offline_access",
        });
    });

    static IResult UserInfo(State state, HttpRequest request)
    {
        var sub = UserOf(state, request);
        if (sub is null)
            return StubServer.Error(StatusCodes.Status401Unauthorized, "a valid access token is required");
        var body = state.Read(_ =>
        {
            var user = User(state);
            if (user is null || (string)user["sub"] != sub)
                return null;
            var plates = (user["vehicleRegistrationPlates"] as JsonArray)?.Select(p => (string)p) ?? [];
            return new JsonObject
            {
                ["sub"] = sub,
                ["given_name"] = (string)user["givenName"],
                ["family_name"] = (string)user["familyName"],
                ["email"] = (string)user["email"],
                ["email_verified"] = (bool?)user["emailVerified"] ?? false,
                ["phone_number"] = (string)user["phoneNumber"],
                ["phone_number_verified"] = (bool?)user["phoneNumberVerified"] ?? false,
                ["http://schemas.xmlsoap.org/ws/2005/05/identity/claims/postalcode"] = (string)user["postalCode"],
                [Claims + "2017/03/claims/postal_city"] = (string)user["postalCity"],
                [Claims + "2016/12/claims/allowcommercialcontentonsms"] = (bool?)user["allowCommercialContentOnSms"],
                [Claims + "2017/03/claims/vehicleregistrationplates"] = string.Join(",", plates),
                [Claims + "2017/08/claims/homeairport"] = (string)user["homeAirport"],
            }.ToJsonString();
        });
        return body is null
            ? StubServer.Error(StatusCodes.Status401Unauthorized, "the user does not exist")
            : Results.Content(body, "application/json");
    }

    static JsonObject Section(State state)
    {
        var section = state.Section("signin");
        if (section["codes"] is not JsonArray)
            section["codes"] = new JsonArray();
        if (section["tokens"] is not JsonArray)
            section["tokens"] = new JsonArray();
        return section;
    }

    static IEnumerable<JsonObject> Tokens(State state) => ((JsonArray)Section(state)["tokens"]).OfType<JsonObject>();

    static IResult InvalidGrant() => Results.Json(new JsonObject { ["error"] = "invalid_grant" }, statusCode: StatusCodes.Status400BadRequest);

    static string Random() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();

    /// <summary>The S256 PKCE challenge of a verifier: base64url(SHA-256(ASCII verifier)).</summary>
    static string Challenge(string verifier)
        => Convert.ToBase64String(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))).TrimEnd('=').Replace('+', '-').Replace('/', '_');
}

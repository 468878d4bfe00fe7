// Small working replacement for the remote server behind the app's internet check
// (Helpers/Utils.IsInternetConnectionAvailable: GET https://www.google.com): 200 with a small page,
// or 503 while data.json's "internet": { "online": false } (a test may switch it).
namespace IxdaLix.Stubs.Server;

public static class Internet
{
    public static IEndpointRouteBuilder MapInternet(this IEndpointRouteBuilder app, State state)
    {
        app.MapMethods("/www.google.com/{**rest}", ["GET", "HEAD"], () =>
        {
            var online = state.Read(_ => state.Section("internet")["online"]?.GetValue<bool>() ?? true);
            return online
                ? Results.Content("<!doctype html><title>Google</title><p>Stand-in: the internet is reachable.</p>", "text/html; charset=utf-8")
                : StubServer.Error(StatusCodes.Status503ServiceUnavailable, "offline");
        });
        return app;
    }
}

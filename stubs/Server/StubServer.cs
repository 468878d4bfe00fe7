// Small working replacement for the remote servers the IxdaLix app calls (airport operator, parking
// operator, sign-in, payment, MET Norway weather, the internet check): the server itself. The app
// sends a request for https://HOST/path?query to {BaseAddress}/HOST/path?query, so every route
// starts with the original host name. One file per remote server area maps its routes with a
// public static extension method `MapXxx(this IEndpointRouteBuilder app, State state)` in a public
// static class; StubServer finds and calls every such method itself, so adding an area is adding a
// file (and its section in data.json). Any other path answers 404 {"message":"not found"}.
using System.Reflection;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace IxdaLix.Stubs.Server;

public sealed class StubServer : IAsyncDisposable
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    readonly WebApplication app;
    bool stopped;

    StubServer(WebApplication app, State state, string baseAddress)
    {
        this.app = app;
        State = state;
        BaseAddress = baseAddress;
    }

    /// <summary>Where the server listens, e.g. "http://127.0.0.1:5080" (no trailing slash).</summary>
    public string BaseAddress { get; }

    /// <summary>The data the server answers from; tests may read and change it.</summary>
    public State State { get; }

    /// <summary>
    /// Starts the server in this process. Port 0 takes a free loopback port (see <see cref="BaseAddress"/>).
    /// dataFile null: the data.json found by <see cref="DefaultDataFile"/>.
    /// </summary>
    public static Task<StubServer> StartAsync(string url = "http://127.0.0.1:0", string dataFile = null)
        => StartAsync(url, dataFile, standalone: false);

    /// <summary>
    /// The standalone program: `--urls URL[;URL]` (default http://127.0.0.1:5080) and `--data FILE`;
    /// prints where it listens and each request, and runs until Ctrl+C.
    /// </summary>
    public static async Task RunAsync(string[] args)
    {
        const string usage = "usage: IxdaLix.Stubs.Server [--urls http://127.0.0.1:5080] [--data data.json]";
        string url = DefaultUrl, dataFile = null;
        for (var i = 0; i < args.Length; i++)
        {
            var (name, value) = args[i].Split('=', 2) is [var n, var v] ? (n, v) : (args[i], null);
            if (name is "-h" or "--help")
            {
                Console.WriteLine(usage);
                return;
            }
            if (name is not ("--urls" or "--data"))
            {
                Console.Error.WriteLine($"unknown argument {args[i]}\n{usage}");
                Environment.ExitCode = 2;
                return;
            }
            value ??= i + 1 < args.Length ? args[++i] : null;
            if (string.IsNullOrEmpty(value))
            {
                Console.Error.WriteLine($"{name} needs a value\n{usage}");
                Environment.ExitCode = 2;
                return;
            }
            if (name == "--urls")
                url = value;
            else
                dataFile = value;
        }

        StubServer server;
        try
        {
            server = await StartAsync(url, dataFile, standalone: true);
        }
        catch (Exception e)
        {
            // A missing or broken data file, a port in use, a bad --urls.
            Console.Error.WriteLine($"IxdaLix stub server: {e.Message}");
            Environment.ExitCode = 1;
            return;
        }
        await using var _ = server;
        Console.WriteLine($"IxdaLix stub server listening on {string.Join(", ", server.Addresses)} (data: {server.State.DataFile})");
        Console.WriteLine("Press Ctrl+C to stop.");
        await server.app.WaitForShutdownAsync();
    }

    /// <summary>
    /// The data.json shipped with the server: next to this assembly (it is copied to the output
    /// folder, also of projects that reference this one), else stubs/Server/data.json under the
    /// current folder.
    /// </summary>
    public static string DefaultDataFile()
    {
        var folders = new[]
        {
            Path.GetDirectoryName(typeof(StubServer).Assembly.Location),
            AppContext.BaseDirectory,
            Path.Combine(Directory.GetCurrentDirectory(), "stubs", "Server"),
        };
        foreach (var folder in folders)
        {
            if (string.IsNullOrEmpty(folder))
                continue;
            var file = Path.Combine(folder, "data.json");
            if (File.Exists(file))
                return file;
        }
        throw new FileNotFoundException("data.json not found next to the assembly nor in stubs/Server; name one with --data FILE");
    }

    /// <summary>Maps every area's routes (each public static Map*(IEndpointRouteBuilder, State) in this assembly) and the 404 fallback.</summary>
    public static void MapAll(IEndpointRouteBuilder routes, State state)
    {
        var maps = typeof(StubServer).Assembly.GetExportedTypes()
            .Where(t => t.IsAbstract && t.IsSealed) // static classes
            .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
            .Where(m => m.Name.StartsWith("Map", StringComparison.Ordinal)
                        && m.GetParameters().Select(p => p.ParameterType)
                            .SequenceEqual([typeof(IEndpointRouteBuilder), typeof(State)]))
            .OrderBy(m => m.DeclaringType.Name).ThenBy(m => m.Name);
        foreach (var map in maps)
            map.Invoke(null, [routes, state]);

        // "{*path}" rather than MapFallback's default "{*path:nonfile}", which skips paths whose
        // last segment has a dot, like /api.met.no.
        routes.MapFallback("{*path}", () => NotFound());
    }

    /// <summary>404 with the small JSON body the app's BaseRestService turns into DataNotFoundException.</summary>
    public static IResult NotFound(string message = "not found")
        => Results.Json(new { message }, statusCode: StatusCodes.Status404NotFound);

    /// <summary>An error status with a {"message": ...} body.</summary>
    public static IResult Error(int statusCode, string message)
        => Results.Json(new { message }, statusCode: statusCode);

    public async Task StopAsync()
    {
        if (stopped)
            return;
        stopped = true;
        await app.StopAsync();
    }

    public async ValueTask DisposeAsync()
    {
        await StopAsync();
        await app.DisposeAsync();
    }

    IReadOnlyList<string> Addresses
        => app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()?.Addresses.ToList() ?? [];

    static async Task<StubServer> StartAsync(string url, string dataFile, bool standalone)
    {
        var state = State.Load(dataFile ?? DefaultDataFile());

        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions
        {
            ContentRootPath = AppContext.BaseDirectory,
        });
        builder.WebHost.UseUrls(url.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
        builder.Logging.ClearProviders();
        if (standalone)
            builder.Logging.AddSimpleConsole(o => o.SingleLine = true).SetMinimumLevel(LogLevel.Warning);
        else
            // In another program (host, tests) Ctrl+C and stdout stay that program's.
            builder.Services.AddSingleton<IHostLifetime, InProcessLifetime>();

        var app = builder.Build();
        app.Use(async (context, next) =>
        {
            try
            {
                await next(context);
            }
            catch (Exception e) when (!context.Response.HasStarted)
            {
                Console.Error.WriteLine($"stub server: {context.Request.Method} {context.Request.Path}{context.Request.QueryString}: {e}");
                await Error(StatusCodes.Status500InternalServerError, e.Message).ExecuteAsync(context);
            }
            if (standalone)
                Console.WriteLine($"{context.Request.Method} {context.Request.Path}{context.Request.QueryString} -> {context.Response.StatusCode}");
        });
        MapAll(app, state);

        try
        {
            await app.StartAsync();
        }
        catch
        {
            await app.DisposeAsync();
            throw;
        }
        var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()?.Addresses;
        var baseAddress = (addresses?.FirstOrDefault() ?? url).TrimEnd('/');
        return new StubServer(app, state, baseAddress);
    }

    sealed class InProcessLifetime : IHostLifetime
    {
        public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }
}

using System.Net;
using IxdaLix.Exceptions;
using IxdaLix.Helpers;
using IxdaLix.Host;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using Prism.Ioc;
using Xunit;

namespace IxdaLix.Tests;

public class RestTests
{
    [Fact]
    public void CurrentWeatherForAnAirportComesFromTheServer()
    {
        using var app = AppStart.Start();
        var oslo = new AlrevelAirport("Oslo", "OSL", "Oslo Gardermoen", 60.19, 11.10, 208, false, null, null, null, true, AirportType.Airport, true, null);

        var weather = Task.Run(() => ContainerLocator.Container.Resolve<IWeatherService>().GetCachedWeatherForAirport(oslo)).Result;

        // The stand-in's Oslo station starts its series at -3.2 degrees, cloudy.
        Assert.Equal("-3°", weather.Weather.Degree);
        Assert.Equal("cloudy.png", weather.Weather.Symbol);
    }

    [Fact]
    public void InternetCheckAnswersWhetherTheServerIsUp()
    {
        using var app = AppStart.Start();
        Assert.True(Task.Run(Utils.IsInternetConnectionAvailable).Result);

        Task.Run(() => app.Server.StopAsync()).Wait();
        Assert.False(Task.Run(Utils.IsInternetConnectionAvailable).Result);
    }

    [Fact]
    public void FailuresMapToTheAppsExceptions()
    {
        var port = FreePort();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                context.Response.StatusCode = int.Parse(context.Request.Url.Segments.Last());
                context.Response.Close();
            }
        });

        Environment.SetEnvironmentVariable("IXDALIX_API_HOST", $"http://127.0.0.1:{port}");
        Assert.ThrowsAsync<NotAllowedException>(() => Probe.Get("https://api.example/status/403")).Wait();
        Assert.ThrowsAsync<DataNotFoundException>(() => Probe.Get("https://api.example/status/404")).Wait();
        Assert.ThrowsAsync<RestException>(() => Probe.Get("https://api.example/status/500")).Wait();

        Environment.SetEnvironmentVariable("IXDALIX_API_HOST", $"http://127.0.0.1:{FreePort()}");
        Assert.ThrowsAsync<NoInternetException>(() => Probe.Get("https://api.example/status/200")).Wait();
    }

    private static int FreePort()
    {
        var socket = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        var port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        return port;
    }

    private class Probe : BaseRestService
    {
        public static Task<object> Get(string url) => new Probe().GetJsonAsync<object>(url);
    }
}

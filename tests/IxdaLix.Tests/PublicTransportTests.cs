using IxdaLix.Host;
using Xunit;
using static IxdaLix.Tests.Ui;

namespace IxdaLix.Tests;

/// <summary>
/// Public transport to and from the airport on the server stand-in's lines: the
/// airport overview starts at Oslo lufthavn; Flytoget (FT) runs Oslo S – Oslo lufthavn in 19 min
/// every 10 min and carries a notice.
/// </summary>
public class PublicTransportTests
{
    /// <summary>Opens the trip planner from the airport tile and types a stop.</summary>
    static string SearchStop(AppStart app, string text)
    {
        app.Screen.Render();
        Tap(app, "To and from the airport");
        return app.Screen.Execute($"type {app.Screen.Find("{}=")} {text}");
    }

    [Fact]
    public void TripSearchFromAStopToTheAirportListsTheTrips()
    {
        using var app = AppStart.Start();
        SearchStop(app, "oslo s");
        Tap(app, "Oslo S, Oslo");

        var screen = Tap(app, "[Search]");

        Assert.Contains("{}=Oslo S, Oslo", screen);
        Assert.Contains("{}=Oslo lufthavn", screen);
        Assert.Contains("<list 10 items>", screen);
        Assert.Contains("19 min", screen);
        Assert.Contains("FT", screen);
    }

    [Fact]
    public void StopSearchWithoutMatchAndTripWithoutRideShowTheirMessages()
    {
        using var app = AppStart.Start();

        Assert.Contains("No stops match your search.", SearchStop(app, "xyzzy"));

        // A stop in Bergen has no line to Oslo lufthavn.
        app.Screen.Execute($"type {app.Screen.Find("{}=")} byparken");
        Tap(app, "Byparken, Bergen");
        var screen = Tap(app, "[Search]");

        Assert.Contains("We found no trips for your search.", screen);
        Assert.DoesNotContain("<list 10 items>", screen);
    }

    [Fact]
    public void ArrivalContextListsTheLatestTripsArrivingByTheChosenTime()
    {
        using var app = AppStart.Start();
        SearchStop(app, "oslo s");
        Tap(app, "Oslo S, Oslo");
        Tap(app, "[Arrivals]");
        var tomorrow = DateTime.Today.AddDays(1);
        app.Screen.Execute($"pick {app.Screen.Find("<date>")} {tomorrow:yyyy-MM-dd} 08:00");

        var screen = Tap(app, "[Search]");

        // FT leaves Oslo S at :04, :14, ... and arrives 19 min later: the last one by 08:00 is 07:34.
        Assert.Contains("07:34", screen);
        Assert.Contains("07:53", screen);
        Assert.Contains("06:04", screen);
        Assert.DoesNotContain("08:04", screen);
        Assert.Contains("Tomorrow", screen);
    }

    [Fact]
    public void ChosenStopShowsItsNextDeparturesAndBecomesARecentStop()
    {
        using var app = AppStart.Start();
        SearchStop(app, "oslo s");

        var screen = Tap(app, "Oslo S, Oslo");

        Assert.Contains("Next departures from Oslo S, Oslo", screen);
        Assert.Contains("FT Oslo lufthavn Flytoget", screen);
        Assert.Contains("FT Nationaltheatret Flytoget", screen);

        // Closing the date choice shows the board; a pull refreshes it.
        screen = Tap(app, "[✕]");
        Assert.DoesNotContain("[Search]", screen);
        screen = app.Screen.Execute($"refresh {app.Screen.Find("FT Oslo lufthavn Flytoget")}");
        Assert.Contains("Last updated", screen);

        // Back on the page later, the stop is among the recent searches and picks it again.
        app.Screen.Execute("back");
        Tap(app, "To and from the airport");
        screen = Tap(app, "[tap] Oslo S, Oslo");
        Assert.Contains("Next departures from Oslo S, Oslo", screen);
    }

    [Fact]
    public void TripDetailsShowTheLegsStopsAndNotice()
    {
        using var app = AppStart.Start();
        SearchStop(app, "oslo s");
        Tap(app, "Oslo S, Oslo");
        Tap(app, "[Search]");

        var screen = app.Screen.Execute($"tap {app.Screen.Find("19 min")}");

        Assert.Contains("TripPlannerDetailPage", screen);
        Assert.Contains("Oslo S - Oslo lufthavn", screen);
        Assert.Contains("Fewer departures in the evening", screen);
        Assert.Contains("1 stops", screen);
        // Not opened for a flight: nothing to save the trip to.
        Assert.DoesNotContain("Save trip", screen);

        // Back on the search, a stop chosen again opens the date choice again.
        app.Screen.Execute("back");
        Tap(app, "[✕]");
        Assert.Contains("[Search]", Tap(app, "[tap] Oslo S, Oslo"));
    }

    [Fact]
    public void TripSavedToTheFlightShowsOnTheFlightsTransportTileAndCanBeRemoved()
    {
        using var app = AppStart.Start();
        app.Screen.Render();
        // Follow tomorrow's flight arriving in Oslo from Trondheim and open it.
        app.Screen.Execute("tab 2");
        Tap(app, "[Add new travel]");
        Tap(app, "[Arrivals]");
        Tap(app, "[tap]");
        Tap(app, "[Oslo Gardermoen]");
        Tap(app, $"[tap] {DateTime.Today:dd.MM}");
        app.Screen.Execute($"pick {app.Screen.Find("<date>")} {DateTime.Today.AddDays(1):yyyy-MM-dd}");
        Tap(app, "DY750");
        app.Screen.Execute("answer Yes");
        Tap(app, "DY750");

        // From the airport: the stop is typed in To (the row after the airport's From entry and
        // its clear button and the To label), stays there when chosen, and the date choice opens.
        Tap(app, "[To and from the airport]");
        app.Screen.Execute($"type {app.Screen.Find("{}=Oslo lufthavn") + 3} oslo s");
        var screen = Tap(app, "Oslo S, Oslo");
        Assert.Contains("{}=Oslo S, Oslo", screen);
        Tap(app, "[Search]");
        app.Screen.Execute($"tap {app.Screen.Find("19 min")}");
        Tap(app, "[Save trip]");
        screen = app.Screen.Execute("answer OK");

        Assert.Contains("page: FlightPage", screen);
        Assert.Contains("[Oslo lufthavn - Oslo S]", screen);

        screen = Tap(app, "[Oslo lufthavn - Oslo S]");
        Assert.Contains("[Remove trip]", screen);
        Tap(app, "[Remove trip]");
        screen = app.Screen.Execute("answer OK");
        Assert.Contains("page: FlightPage", screen);
        Assert.DoesNotContain("[Oslo lufthavn - Oslo S]", screen);
    }

    [Fact]
    public void TripFromAnAddressStartsWithAWalkToTheNearestStop()
    {
        using var app = AppStart.Start();
        SearchStop(app, "karl johans");
        Tap(app, "Karl Johans gate 1, Oslo");
        Tap(app, "[Search]");

        var screen = app.Screen.Execute($"tap {app.Screen.Find("22 min")}");

        Assert.Contains("Karl Johans gate 1 - Oslo lufthavn", screen);
        Assert.Contains("Walk 179 metres", screen);
    }
}

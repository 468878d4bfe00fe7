using System.Text.Json.Nodes;
using IxdaLix.Host;
using Xunit;
using static IxdaLix.Tests.Ui;

namespace IxdaLix.Tests;

/// <summary>
/// Flights and my travels on the server stand-in's daily schedule: BA763 Oslo–London
/// 10:05 (gate F7, check-in zone 6), BA762 back at 14:20 London time, ...; a leg's id is its flight
/// and local date (BA763-20250601). The signed-in user follows DY613 Bergen–Oslo tomorrow on the
/// follow-flight server. The AI suggestions for London: two books, two places to eat.
/// </summary>
public class FlightsTests
{
    static string LegId(string flight, int days) =>
        $"{flight}-{TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById("Europe/Oslo")).AddDays(days):yyyyMMdd}";

    /// <summary>The screen's element texts without their numbers.</summary>
    static List<string> Lines(string screen) =>
        screen.Split('\n').Select(l => l.Trim().Split(". ", 2)).Where(p => p.Length == 2 && int.TryParse(p[0], out _)).Select(p => p[1].Trim()).ToList();

    /// <summary>The phone opens a shared flight link; my travels follows the flight.</summary>
    static string FollowByLink(AppStart app, string legId)
    {
        app.Screen.Execute($"link https://airportoperator.example/flight/?flightLegId={legId}&share=true");
        app.Screen.Execute("tab 1");
        return app.Screen.Execute("tab 2");
    }

    static string OpenFlight(AppStart app, string legId)
    {
        FollowByLink(app, legId);
        return Tap(app, "[tap] Oslo Gardermoen -");
    }

    [Fact]
    public void MyTravelsShowsTheEmptyTextThenTheSignedInUsersFlightsAndTheOfflineText()
    {
        using var app = AppStart.Start();
        Assert.Contains("No travels yet", app.Screen.Execute("tab 2"));

        app.Screen.Execute("tab 3");
        Tap(app, "[Log in]");
        var travels = app.Screen.Execute("tab 2");
        Assert.Contains("DY613 Norwegian", travels);
        Assert.Contains("Tomorrow", travels);

        app.Screen.Execute("network off");
        Assert.Contains("No internet", app.Screen.Execute("refresh"));
    }

    [Fact]
    public void SearchingDeparturesFromOsloAndFollowingOneAddsItToMyTravels()
    {
        using var app = AppStart.Start();
        app.Screen.Execute("tab 2");
        Tap(app, "[Add new travel]");
        Tap(app, "[tap]");
        Tap(app, "[Oslo Gardermoen]");
        Tap(app, $"[tap] {DateTime.Today:dd.MM}");
        Assert.Contains("BA763 British Airways", app.Screen.Execute($"pick {app.Screen.Find("<date>")} {DateTime.Today.AddDays(1):yyyy-MM-dd}"));

        var filtered = app.Screen.Execute($"type {app.Screen.Find("{Search flight number")} london");
        Assert.DoesNotContain("SK263", filtered);
        Tap(app, "<item 1>");
        Assert.Contains("Follow this flight?", app.Screen.Render());

        var travels = app.Screen.Execute("answer Yes");
        Assert.EndsWith("> TravelsPage", travels.Split('\n').First(l => l.StartsWith("stack:")).TrimEnd());
        Assert.Contains("BA763 British Airways", travels);
    }

    [Fact]
    public void FlightPageShowsTheStatusCardAndItsTilesOpenTheirPages()
    {
        using var app = AppStart.Start();
        // A queue time without a less-than or greater-than sign is shown as it is.
        app.Server.State.Change(_ => app.Server.State.Section("airport")["queueTimes"][0]["timeText"] = "7 min");
        var flight = OpenFlight(app, LegId("BA763", 1));
        Assert.Contains("7 min", flight);
        Assert.Contains("Time until departure", flight);
        Assert.Contains("Gate F7", flight);
        Assert.Contains("Zone 6", flight);

        var parking = Tap(app, "[Parking]");
        Assert.Contains("> FindParkingPage", parking);
        // Two hours either side of the 10:05 departure, in the airport's time.
        Assert.Contains("08:30", parking);
        Assert.Contains("12:30", parking);
        app.Screen.Execute("back");
        Assert.Contains("> TripPlannerSearchPage", Tap(app, "[To and from the airport]"));
        app.Screen.Execute("back");
        Assert.Contains("Image updated", Tap(app, "[See the webcam]"));
        app.Screen.Execute("back");
        // A place added on its details page is marked on the list, though the flight had no favourites yet.
        Tap(app, "[Shopping]");
        Tap(app, "[tap] Read more");
        Tap(app, "[Add to my trip]");
        app.Screen.Execute("answer OK");
        Assert.Contains("[tap] Remove from my trip", Tap(app, "[‹]"));
        Tap(app, "[‹]");
        // A place added to the trip, also after pulling to refresh, comes back to the flight with the page's back button.
        Tap(app, "[Food and drink]");
        app.Screen.Execute("refresh");
        Tap(app, "[tap] Add to my trip");
        app.Screen.Execute("answer OK");
        Assert.Contains("[Fjord Café]", Tap(app, "[‹]"));
        Assert.Contains("Last updated", app.Screen.Execute("refresh"));
    }

    [Fact]
    public void FlightPageShowsTheForecastAtBothAirports()
    {
        using var app = AppStart.Start();
        // Oslo's forecast has each hour's UTC hour as its temperature, so the degrees tell which hour was picked.
        var now = DateTimeOffset.UtcNow;
        app.Server.State.Clock = () => now;
        app.Server.State.Change(_ => app.Server.State.Section("weather")["stations"][0]["series"] = new JsonArray(Enumerable.Range(0, 24)
            .Select(h => (JsonNode)new JsonObject { ["offsetHours"] = h, ["temperature"] = (double)((now.Hour + h) % 24) }).ToArray()));
        var lines = Lines(OpenFlight(app, LegId("BA763", 1)));
        // The airport names under the status card head the two forecasts: icon, then degrees.
        foreach (var airport in new[] { "Oslo Gardermoen", "London Heathrow" })
        {
            var at = lines.FindLastIndex(l => l == airport);
            Assert.StartsWith("<image", lines[at + 1]);
            Assert.EndsWith("°", lines[at + 2]);
        }
        var oslo = TimeZoneInfo.FindSystemTimeZoneById("Europe/Oslo");
        var departure = TimeZoneInfo.ConvertTimeToUtc(TimeZoneInfo.ConvertTime(now, oslo).Date.AddDays(1).Add(new TimeSpan(10, 5, 0)), oslo);
        Assert.Equal($"{departure.AddMinutes(30).Hour}°", lines[lines.FindLastIndex(l => l == "Oslo Gardermoen") + 2]);
    }

    [Fact]
    public void SharingAFlightComposesAnSmsWithItsLink()
    {
        using var app = AppStart.Start();
        var legId = LegId("BA763", 1);
        OpenFlight(app, legId);
        Tap(app, "[Share flight]");
        var sms = app.Phone.Log.Single(l => l.StartsWith("sms:"));
        Assert.Contains("British Airways BA763 from Oslo Gardermoen", sms);
        Assert.Contains($"flightLegId={legId}&share=true", sms);
    }

    [Fact]
    public void StoppingFollowingASignedInUsersFlightRemovesItFromTheServerToo()
    {
        using var app = AppStart.Start();
        app.Screen.Execute("tab 3");
        Tap(app, "[Log in]");
        app.Screen.Execute("tab 2");
        Assert.Contains("No travels yet", Tap(app, "[Remove flight]"));
        Assert.DoesNotContain("DY613", app.Screen.Execute("refresh"));
    }

    [Fact]
    public void FollowingTheReturnFlightSearchesArrivalsFromTheOtherAirport()
    {
        using var app = AppStart.Start();
        // The compact name the search is filled with has a word the airport's name lacks.
        app.Server.State.Change(_ => app.Server.State.Section("flights")["airports"].AsArray().Single(a => (string)a["iata"] == "LHR")["nameCompact"] = "Heathrow Airport");
        OpenFlight(app, LegId("BA763", 1));
        var search = Tap(app, "[Add return flight]");
        Assert.Contains("To", Lines(search));
        Assert.Contains("{Search flight number, airline or destination}=Heathrow Airport", search);
        Assert.Contains("BA762 British Airways", search);
        Assert.DoesNotContain("BA763", search);
    }

    [Fact]
    public void ASharedLinkFollowsTheFlight()
    {
        using var app = AppStart.Start();
        var travels = FollowByLink(app, LegId("BA763", 1));
        Assert.Contains("BA763 British Airways", travels);
        Assert.Contains("Tomorrow", travels);
    }

    [Fact]
    public void ASharedLinkToAnOldOrAlreadyFollowedFlightSaysWhyItIsNotFollowed()
    {
        using var app = AppStart.Start();
        Assert.Contains("This flight has already departed or landed.", FollowByLink(app, LegId("BA763", -2)));
        app.Screen.Execute("answer Ok");
        FollowByLink(app, LegId("BA763", 1));
        Assert.Contains("You are already following this flight.", FollowByLink(app, LegId("BA763", 1)));
    }

    [Fact]
    public void FollowingWhileThePushServiceIsDownSavesTheFlightWithoutNotifications()
    {
        using var app = AppStart.Start();
        app.Server.State.Change(d => app.Server.State.Section("push")["available"] = false);
        var travels = FollowByLink(app, LegId("BA763", 1));
        Assert.Contains("notifications could not be turned on", travels);
        Assert.Contains("BA763 British Airways", travels);
    }

    [Fact]
    public void AiSuggestionsStreamInCanBeRatedAndShowThePreviousOnesPastTheLimit()
    {
        var datafile = Path.GetTempFileName();
        File.WriteAllText(datafile, """{"welnovel":{"enabled":true,"variationKey":"on"}}""");
        Environment.SetEnvironmentVariable("OPTIMIZELY_DATAFILE", datafile);
        try
        {
            using var app = AppStart.Start();
            OpenFlight(app, LegId("BA763", 1));
            var book = Tap(app, "[Book]");
            Assert.Contains("A book for your trip to London", book);
            Assert.Contains("\"Mrs Dalloway\"", book);
            Assert.Contains("Thank you for your feedback!", Tap(app, "[Yes]"));
            app.Screen.Execute("back");

            string restaurant = null;
            for (var i = 0; i < 4; i++)
            {
                restaurant = Tap(app, "[Restaurant]");
                app.Screen.Execute("back");
            }
            Assert.Contains("You have used all your suggestions for this trip.", restaurant);
            Assert.Contains("Borough Market", restaurant);
            Assert.Contains("Dishoom", restaurant);
        }
        finally
        {
            Environment.SetEnvironmentVariable("OPTIMIZELY_DATAFILE", null);
            File.Delete(datafile);
        }
    }
}

using System.Text.Json.Nodes;
using IxdaLix.Host;
using Xunit;
using static IxdaLix.Tests.Ui;

namespace IxdaLix.Tests;

/// <summary>
/// The airport tab on the server stand-in's "airport" data: Oslo Gardermoen (OSL, the
/// fallback airport) has every tile; Bergen (BGO) has no webcam and no store pre-order; parking
/// can't be booked at Stavanger (SVG).
/// </summary>
public class AirportTests
{
    static string Type(AppStart app, string field, string text)
    {
        app.Screen.Render();
        return app.Screen.Execute($"type {app.Screen.Find(field)} {text}");
    }

    static bool Opened(AppStart app, string entry)
    {
        lock (app.Phone.Log) return app.Phone.Log.Contains(entry);
    }

    static void ChangeAirportData(AppStart app, Action<JsonObject> change)
        => app.Server.State.Change(_ => change(app.Server.State.Section("airport")));

    [Fact]
    public void OverviewShowsTheAirportWeatherStatusAndTilesAndRefreshReloadsThem()
    {
        using var app = AppStart.Start();
        var screen = app.Screen.Render();
        foreach (var text in new[] { "Oslo Gardermoen", "-3°", "[tap] !", "Important information", "Tips", "Parking",
                     "Lost baggage", "Webcam", "Click and collect", "Food and drink", "Shopping", "Hotels", "Special assistance" })
            Assert.Contains(text, screen);

        ChangeAirportData(app, airport => airport["parkingStatus"][0]["valid"] = false);
        ChangeAirportData(app, airport => airport["parkingStatus"][0]["errorMessage"] = "Parking is closed today.");
        screen = app.Screen.Execute($"refresh {app.Screen.Find("<refresh")}");
        Assert.Contains("Parking is closed today.", screen);
        Assert.DoesNotContain("[tap] Parking", screen);
    }

    [Fact]
    public void ChoosingAnAirportKeepsFavouritesAndBringsTheChoiceBack()
    {
        using var app = AppStart.Start();
        Tap(app, "[Oslo Gardermoen]");
        Assert.Contains("Favourite airports", Tap(app, "[☆]"));

        // Each word of the search must match: "lufthavn" alone would list every airport.
        Assert.DoesNotContain("Oslo lufthavn", Type(app, "{Search for an airport}", "bergen lufthavn"));
        Type(app, "{Search for an airport}", "flesland");
        var screen = Tap(app, "[tap] Bergen lufthavn");
        Assert.Contains("[Bergen Flesland]", screen);
        Assert.Contains("5°", screen);
        Assert.DoesNotContain("Webcam", screen);
        Assert.DoesNotContain("Click and collect", screen);

        Assert.Contains("[★]", Tap(app, "[Bergen Flesland]"));
    }

    [Fact]
    public void WithNoAirportChosenTheNearestOneIsShownElseOslo()
    {
        Environment.SetEnvironmentVariable("IXDALIX_LOCATION", "58.9,5.7");
        try
        {
            using var app = AppStart.Start();
            var screen = app.Screen.Render();
            Assert.Contains("[Stavanger Sola]", screen);
            // Parking can't be booked there: the tile goes and the status's own message shows.
            Assert.Contains("Parking can't be booked at Stavanger", screen);
            Assert.DoesNotContain("[tap] Parking", screen);
        }
        finally
        {
            Environment.SetEnvironmentVariable("IXDALIX_LOCATION", null);
        }
    }

    [Fact]
    public void AirportSearchWithoutMatchShowsTheNoResultRowWhichGoesNowhere()
    {
        using var app = AppStart.Start();
        Tap(app, "[Oslo Gardermoen]");
        Assert.Contains("No results", Type(app, "{Search for an airport}", "paris"));
        Assert.Contains("AirportsPage", Tap(app, "[tap] No results"));
        Assert.Contains("All airports", Tap(app, "[tap] Clear search"));
    }

    [Fact]
    public void StatusMessageAndAirportLinksOpenInTheBrowser()
    {
        using var app = AppStart.Start();
        var screen = Tap(app, "[tap] !");
        Assert.Contains("Long queues at security", screen);
        Tap(app, "[Read more]");
        Assert.True(Opened(app, "open: https://airports.example/osl/status"));

        app.Screen.Execute("back");
        Tap(app, "Visit the airport website");
        Assert.True(Opened(app, "open: https://airports.example/flyplass/OSL/en"));
    }

    [Fact]
    public void FoodAndDrinkFiltersByLocationAndAllergenAndDetailsContactTheFacility()
    {
        using var app = AppStart.Start();
        var screen = Tap(app, "[tap] Food and drink");
        Assert.Contains("Gate Grill", screen);
        Assert.DoesNotContain("Gate Grill", Tap(app, "[Before security]"));
        Tap(app, "[All]");

        Tap(app, "[tap] Filter");
        app.Screen.Execute($"tap {app.Screen.Find("Vegan") + 1}");
        screen = Tap(app, "[Show results]");
        Assert.Contains("Fjord Café", screen);
        Assert.DoesNotContain("Gate Grill", screen);

        screen = Tap(app, "[tap] Read more");
        Assert.Contains("Mon–Fri:", screen);
        Assert.Contains("Now 69 kr", screen);
        Tap(app, "[+47 64 81 00 01]");
        Tap(app, "[fjordcafe@shops.example]");
        Tap(app, "[Read more]");
        Assert.True(Opened(app, "dial: +47 64 81 00 01"));
        Assert.True(Opened(app, "email: to=fjordcafe@shops.example subject= body="));
        Assert.True(Opened(app, "open: https://fjordcafe.example/"));
    }

    [Fact]
    public void TipsOpenTheirOfferAndHotelsAndInformationAreListed()
    {
        using var app = AppStart.Start();
        Assert.Contains("Fast track through security", Tap(app, "[tap] Tips"));
        Tap(app, "[Book a slot]");
        Assert.True(Opened(app, "open: https://airports.example/osl/fasttrack"));

        app.Screen.Execute("back");
        Assert.Contains("Hotellvegen 1, 2060 Gardermoen", Tap(app, "[tap] Hotels"));
        app.Screen.Execute("back");
        Assert.Contains("Liquids in hand luggage", Tap(app, "[tap] Travel information"));
    }

    [Fact]
    public void LostLuggageFindsTheAirlineAndContactsItsHandler()
    {
        using var app = AppStart.Start();
        Tap(app, "[tap] Lost baggage");
        var screen = Type(app, "{}=", "xyz");
        Assert.Contains("No results", screen);
        Assert.DoesNotContain("[tap] SAS", screen);

        Type(app, "{}=", "sk1234");
        screen = Tap(app, "[tap] SAS");
        Assert.Contains("SAS, handled by Nordic Ground Handling", screen);
        Tap(app, "[tap] +47 64 81 20 00");
        Tap(app, "[tap] Report lost baggage online");
        Assert.True(Opened(app, "dial: 004764812000"));
        Assert.True(Opened(app, "open: https://www.sas.example/baggage/claim"));
    }

    [Fact]
    public void WebcamShowsTheLatestImageOrTheCodesMessageWhenThereIsNone()
    {
        using var app = AppStart.Start();
        var screen = Tap(app, "[tap] Webcam");
        Assert.Contains("<image StreamImageSource>", screen);
        Assert.Contains("Image updated", screen);

        app.Screen.Execute("back");
        ChangeAirportData(app, airport => airport.Remove("webcams"));
        Assert.Contains("The webcam image could not be loaded.", Tap(app, "[tap] Webcam"));
    }

    [Fact]
    public void AssistanceIsRequestedBySmsThenConfirmed()
    {
        using var app = AppStart.Start();
        Tap(app, "[tap] Special assistance");
        app.Screen.Execute("type 5 Kari");
        app.Screen.Execute("type 7 Nordmann");
        app.Screen.Execute("type 9 SK4321");
        app.Screen.Execute("type 13 Wheelchair to the gate");
        var screen = Tap(app, "[Send SMS]");
        Assert.Contains("Request sent", screen);
        Assert.True(Opened(app, $"sms: to=+4799998888 body=Kari Nordmann\nSK4321 {DateTime.Today:dd.MM.yyyy} OSL\nWheelchair to the gate"));

        Assert.Contains("OnAirportPage", Tap(app, "[✕]"));
    }

    [Fact]
    public void StorePreOrderTileOpensTheAirportsPreOrderAddress()
    {
        using var app = AppStart.Start();
        Tap(app, "[tap] Click and collect");
        Assert.True(Opened(app, "open: https://shop.airports.example/osl/preorder"));
        // The browser opened outside the app, so the next airport chosen is loaded.
        Tap(app, "[Oslo Gardermoen]");
        Assert.Contains("[Stavanger Sola]", Tap(app, "[Stavanger Sola]"));
    }
}

using System.Net.Http.Json;
using IxdaLix.Host;
using Xunit;
using static IxdaLix.Tests.Ui;

namespace IxdaLix.Tests;

/// <summary>
/// Parking on the server stand-in's car parks: at Oslo a 7-day search (the page's
/// default period) costs P10 Express kr 2930 (walk 3 min; extras car wash and EV charging), P11
/// kr 1980 and P3 Economy kr 910 (bus 12 min); SUMMER20 takes 20 % off P11 and P3. The signed-in
/// user has PK100201 (P10, in 10 days, with an outside wash, kr 2399) and PK100117 (started 40
/// days ago); PK100245 (Bergen, kari@home.example) was booked without logging in.
/// </summary>
public class ParkingTests
{
    /// <summary>Types into the entry under the label (the row that is just the label).</summary>
    static string Type(AppStart app, string label, string text)
    {
        var screen = app.Screen.Render();
        var row = screen.Split('\n').Select(l => l.Trim().Split(". ", 2)).FirstOrDefault(p => p.Length == 2 && p[1] == label);
        Assert.True(row != null, $"no label '{label}' on the screen:\n{screen}");
        return app.Screen.Execute($"type {int.Parse(row[0]) + 1} {text}");
    }

    static void LogIn(AppStart app)
    {
        app.Screen.Execute("tab 3");
        Tap(app, "[Log in]");
    }

    static string Search(AppStart app, string discountCode = null)
    {
        app.Screen.Execute("tab 1");
        Tap(app, "[tap] Parking");
        if (discountCode != null)
            Type(app, "Discount code", discountCode);
        return Tap(app, "[Find parking]");
    }

    /// <summary>A guest books P11 (no extras) as far as the summary and accepts the terms.</summary>
    static void ToSummary(AppStart app)
    {
        Search(app);
        Tap(app, "P11 Short walk");
        Type(app, "First name", "Ola");
        Type(app, "Last name", "Nordmann");
        Type(app, "Email", "ola@mail.example");
        Type(app, "Mobile number", "+4790000000");
        Type(app, "Registration number", "AB12345");
        Tap(app, "[Next]");
        Tap(app, "<checkbox off>");
    }

    static string MyParkings(AppStart app)
    {
        LogIn(app);
        return Tap(app, "[tap] My parking");
    }

    [Fact]
    public void SearchListsTheAirportsCarParksPricedForThePeriodAndSortsThemByPrice()
    {
        using var app = AppStart.Start();

        var screen = Search(app);
        Assert.Contains("P10 Express · 3 min on foot to the terminal · kr 2930", screen);
        Assert.True(screen.IndexOf("P10 Express") < screen.IndexOf("P3 Economy"));

        screen = Tap(app, "[Price]");
        Assert.True(screen.IndexOf("P3 Economy · 12 min by shuttle bus to the terminal · kr 910") < screen.IndexOf("P11 Short walk"));
        Assert.True(screen.IndexOf("P11 Short walk") < screen.IndexOf("P10 Express"));
    }

    [Fact]
    public void DiscountCodeLowersTheCarParksItNamesAndAnUnknownCodeIsReported()
    {
        using var app = AppStart.Start();

        var screen = Search(app, "summer20");
        Assert.Contains("kr 1584", screen);
        Assert.Contains("kr 728", screen);
        Assert.DoesNotContain("Unknown discount code", screen);

        Tap(app, "[✕]");
        Type(app, "Discount code", "WINTER");
        Assert.Contains("Unknown discount code 'WINTER'", Tap(app, "[Find parking]"));
    }

    [Fact]
    public void AnExitBeforeTheArrivalFindsNoParking()
    {
        using var app = AppStart.Start();
        app.Screen.Execute("tab 1");
        Tap(app, "[tap] Parking");

        Tap(app, "Departure from car park", 1);
        var picker = app.Screen.Find("<date>=");
        app.Screen.Execute($"pick {picker} {DateTime.Today.AddDays(-1):yyyy-MM-dd} 00:00");
        Tap(app, "[Done]");

        var screen = Tap(app, "[Find parking]");
        Assert.Contains("No parking found", screen);
        Assert.Contains("There is no available parking for the chosen times.", screen);
    }

    [Fact]
    public void ExtrasAllowOneOfferPerGroupAndNeedTheTermsAccepted()
    {
        using var app = AppStart.Start();
        Search(app);

        Tap(app, "P10 Express");
        var screen = Tap(app, "[kr 249]");
        Assert.Contains("[Selected]", screen);
        Assert.Contains("[kr 549] (disabled)", screen);
        Assert.Contains("Total: kr 3179", screen);

        Assert.Contains("page: ExtrasParkingPage", Tap(app, "[Next]"));
        Tap(app, "<checkbox off>");
        screen = Tap(app, "[Next]");
        Assert.Contains("page: UserInfoParkingPage", screen);
    }

    [Fact]
    public void DriverDetailsArePrefilledFromTheProfileWithItsSavedCardAndChecked()
    {
        using var app = AppStart.Start();
        LogIn(app);
        Search(app);

        var screen = Tap(app, "P11 Short walk");
        Assert.Contains("{}=kari.nordmann@mail.example", screen);
        Assert.Contains("{}=EL12345", screen);
        Assert.Contains("4925 00** **** 0004", screen);

        Type(app, "Email", "kari.mail.example");
        Assert.Contains("page: UserInfoParkingPage", Tap(app, "[Next]"));
        Assert.Contains("page: CreditCardPage", Tap(app, "[tap] Change"));
    }

    [Fact]
    public void UnpaidTerminalReturnsToTheSummary()
    {
        using var app = AppStart.Start();
        ToSummary(app);

        var screen = Tap(app, "[Pay]");
        Assert.EndsWith("> ParkingResumeReceiptPage", screen.Split('\n').First(l => l.StartsWith("stack:")).TrimEnd());
        Assert.Contains("Summary", screen);
        Assert.Contains("Amount to pay", screen);
    }

    [Fact]
    public void PaidTerminalConfirmsTheBookingAndShowsTheReceipt()
    {
        using var app = AppStart.Start();
        using (var http = new HttpClient())
            http.Send(new HttpRequestMessage(HttpMethod.Post, app.Server.BaseAddress + "/_test/parking-payment/pay") { Content = JsonContent.Create(new { pay = true }) })
                .EnsureSuccessStatusCode();
        ToSummary(app);

        var screen = Tap(app, "[Pay]");
        Assert.Contains("page: ParkingResumeReceiptPage", screen);
        Assert.Contains("Receipt", screen);
        Assert.Contains("PK100300", screen);
        Assert.Contains("Amount paid", screen);
        Assert.Contains("kr 1980,-", screen);
        Assert.Contains("4925 00** **** 0004", screen);
    }

    [Fact]
    public void MyParkingsListsPurchasesAndHistoryAndCancelsABooking()
    {
        using var app = AppStart.Start();

        var screen = MyParkings(app);
        Assert.Contains("PK100201", screen);
        Assert.DoesNotContain("PK100117", screen);
        Assert.Contains("PK100117", Tap(app, "[History]"));

        Tap(app, "[Bookings]");
        Tap(app, "[Cancel booking]");
        screen = app.Screen.Execute("answer Yes");
        Assert.Contains("Cancelled", screen);
        Assert.DoesNotContain("[Cancel booking]", screen);
    }

    [Fact]
    public void ChangingABookingAmendsItAndEditingUpdatesTheContactDetails()
    {
        using var app = AppStart.Start();
        MyParkings(app);

        Tap(app, "[Change details]");
        Type(app, "Mobile number", "+4799999999");
        Tap(app, "[Save changes]");
        Assert.Contains("+4799999999", app.Screen.Execute("answer OK"));

        Tap(app, "[Change]");
        Tap(app, "[Find parking]");
        Tap(app, "P11 Short walk");
        var screen = Tap(app, "[Next]");
        Assert.Contains("Original amount", screen);
        Assert.Contains("kr 2399,-", screen);
        Tap(app, "<checkbox off>");
        screen = Tap(app, "[Pay]");
        Assert.Contains("Receipt", screen);
        Assert.Contains("PK100201", screen);
        Assert.Contains("P11 Short walk", screen);
    }

    [Fact]
    public void FindBookingAddsTheBookingFoundAndAWrongReferenceIsReported()
    {
        using var app = AppStart.Start();
        MyParkings(app);

        string Find(string reference)
        {
            Tap(app, "[Find booking]");
            Type(app, "Email", "kari@home.example");
            Type(app, "Booking reference", reference);
            Tap(app, "[tap] Airport");
            app.Screen.Execute($"pick {app.Screen.Find("<picker")} Bergen");
            return Tap(app, "[Find booking]");
        }

        Assert.Contains("Something went wrong", Find("PK999999"));
        var screen = Find("pk100245");
        Assert.Contains("PK100245", screen);
        Assert.Contains("P1 Flesland", screen);
    }
}

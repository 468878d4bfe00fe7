using System.Net.Http.Json;
using System.Text.Json.Nodes;
using IxdaLix.Host;
using Xunit;
using static IxdaLix.Tests.Ui;

namespace IxdaLix.Tests;

/// <summary>
/// Signing in and the profile tab on the server stand-in's "profile", "cards" and
/// "consents" data: Kari Nordmann, postcode 0150, home airport OSL, plate EL12345, a saved Visa
/// card ending 0004 (a paid terminal adds a MasterCard ending 5454), consents in two groups with
/// the mandatory "Terms of use".
/// </summary>
public class ProfileTests
{
    /// <summary>Types into the entry on the row after the label.</summary>
    static string Type(AppStart app, string label, string text)
    {
        app.Screen.Render();
        return app.Screen.Execute($"type {app.Screen.Find(label) + 1} {text}");
    }

    static string LogIn(AppStart app)
    {
        app.Screen.Execute("tab 3");
        return Tap(app, "[Log in]");
    }

    /// <summary>Logged in, on my profile.</summary>
    static string MyProfile(AppStart app)
    {
        LogIn(app);
        return Tap(app, "[tap] Your profile");
    }

    static void Post(AppStart app, string path, object body)
    {
        using var http = new HttpClient();
        http.Send(new HttpRequestMessage(HttpMethod.Post, app.Server.BaseAddress + path) { Content = JsonContent.Create(body) })
            .EnsureSuccessStatusCode();
    }

    static T Data<T>(AppStart app, string section, Func<JsonObject, T> read) =>
        app.Server.State.Read(_ => read(app.Server.State.Section(section)));

    static bool Opened(AppStart app, string entry)
    {
        lock (app.Phone.Log) return app.Phone.Log.Any(line => line.StartsWith(entry));
    }

    [Fact]
    public void LogInShowsTheUserAndAnExpiredAccessTokenIsRefreshed()
    {
        using var app = AppStart.Start();
        // Tokens that live 30 s read as expired at once (the app renews a minute early), so the
        // profile call after the code exchange refreshes them; a refresh expiry set in the past
        // would log the user out there.
        app.Server.State.Change(_ => app.Server.State.Section("signin")["accessTokenSeconds"] = 30);

        var screen = LogIn(app);
        Assert.Contains("Kari Nordmann", screen);
        Assert.Contains("+4791234567", screen);
        Assert.Contains("kari.nordmann@mail.example", screen);
        Assert.Contains(" · kl ", screen);
        Assert.Contains("[Log out]", screen);
    }

    [Fact]
    public void ARedirectWithAnotherStateDoesNotLogIn()
    {
        using var app = AppStart.Start();
        Post(app, "/_test/signin/forge-state", new { state = "forged" });

        var screen = LogIn(app);
        Assert.Contains("page: LoginPage", screen);
        Assert.Contains("<busy>", screen);
        Assert.Contains("[Log in]", Tap(app, "[✕]"));

        // Each sign-in that was completed is followed by one with a new PKCE code challenge.
        LogIn(app);
        Tap(app, "[Log out]");
        Post(app, "/_test/signin/forge-state", new { state = "forged" });
        LogIn(app);
        var challenges = Data(app, "signin", s => s["codes"].AsArray().Select(c => (string)c["codeChallenge"]).ToList());
        Assert.Equal(2, challenges.Distinct().Count());
    }

    [Fact]
    public void ProfileTabLinksFeedbackAndLogsOut()
    {
        using var app = AppStart.Start();
        LogIn(app);
        Tap(app, "[tap] Give feedback");
        Assert.True(Opened(app, "open: https://feedback.airport.example"));
        Tap(app, "[tap] App settings");
        Assert.True(Opened(app, "settings:"));

        var screen = Tap(app, "[Log out]");
        Assert.Contains("[Log in]", screen);
        Assert.DoesNotContain("Kari Nordmann", screen);
    }

    [Fact]
    public void AboutMeSavesTheNameAndAnEmptyNameIsRefused()
    {
        using var app = AppStart.Start();
        MyProfile(app);
        Tap(app, "[tap] Edit");
        Type(app, "First name", "Ola");
        Assert.Contains("Your changes have been saved.", Tap(app, "[Save]"));

        Type(app, "First name", "");
        Assert.Contains("Your changes could not be saved.", Tap(app, "[Save]"));
        Assert.Equal("Ola", Data(app, "profile", p => (string)p["user"]["givenName"]));

        Tap(app, "[✕]");
        Assert.Contains("Ola Nordmann", app.Screen.Execute("answer Leave"));
    }

    [Fact]
    public void VehiclePlatesAreAddedAndRemoved()
    {
        using var app = AppStart.Start();
        MyProfile(app);
        app.Screen.Execute($"tap {app.Screen.Find("EL12345") + 1}");
        app.Screen.Execute($"type {app.Screen.Find("[Save]") - 1} ab 987");
        Assert.Contains("AB 987", Tap(app, "[Save]"));
        Tap(app, "[tap] Remove");

        Assert.Equal("AB 987", Data(app, "profile", p => string.Join(",", p["user"]["vehicleRegistrationPlates"].AsArray())));
        Assert.Contains("AB 987", app.Screen.Execute("tap 1"));
        // Opened again from the same overview, the vehicle page gets the saved plates.
        Assert.DoesNotContain("EL12345", app.Screen.Execute($"tap {app.Screen.Find("AB 987") + 1}"));
    }

    [Fact]
    public void EmailPasswordAndPhoneRunTheirPoliciesAndComeBack()
    {
        using var app = AppStart.Start();
        MyProfile(app);
        // Each edit link is on the row after its value (the password's after its caption).
        foreach (var value in new[] { "kari.nordmann@mail.example", "+4791234567", "Password" })
        {
            app.Screen.Render();
            Assert.Contains("page: MyProfilePage", app.Screen.Execute($"tap {app.Screen.Find(value) + 1}"));
        }

        // Each policy's code, like the login's, was exchanged for a token pair of its own.
        Assert.Empty(Data(app, "signin", s => s["codes"].AsArray().ToList()));
        Assert.Equal(4, Data(app, "signin", s => s["tokens"].AsArray().Count));
    }

    [Fact]
    public void DeletingTheProfileLogsOutAndTheUserIsGone()
    {
        using var app = AppStart.Start();
        LogIn(app);
        var screen = Tap(app, "[tap] Delete profile");
        Assert.Contains("[Log in]", screen);
        Assert.Null(Data(app, "profile", p => p["user"]));

        Assert.Contains("[Log in]", Tap(app, "[Log in]"));
    }

    [Fact]
    public void PaymentCardsAreRemovedAndAddedOnlyWhenTheTerminalTakesTheCard()
    {
        using var app = AppStart.Start();
        MyProfile(app);
        app.Screen.Execute($"tap {app.Screen.Find("Visa 0004") + 1}");

        Tap(app, "[tap] Remove payment card");
        var screen = app.Screen.Execute("answer Remove");
        Assert.DoesNotContain("0004", screen);

        // The terminal answers unpaid: no card.
        screen = Tap(app, "[Add new payment card]");
        Assert.Contains("page: CreditCardPage", screen);
        Assert.DoesNotContain("Expires", screen);

        Post(app, "/_test/card-terminal/pay", new { pay = true });
        screen = Tap(app, "[Add new payment card]");
        Assert.Contains("5454 54** **** 5454", screen);
        Assert.Contains("Expires 03/29", screen);
    }

    [Fact]
    public void ConsentsAreSwitchedAndAMandatoryOneCanNotBeWithdrawn()
    {
        using var app = AppStart.Start();
        LogIn(app);
        Tap(app, "[tap] My consents");
        app.Screen.Execute($"tap {app.Screen.Find("News and offers") + 2}");

        var screen = app.Screen.Execute($"tap {app.Screen.Find("Offers by SMS") + 2}");
        Assert.Contains("<switch on>", screen.Split("Offers by SMS")[1]);
        Assert.True(Data(app, "consents", c => (bool)c["groups"][0]["consents"][1]["hasConsented"]));

        app.Screen.Execute("back");
        app.Screen.Execute($"tap {app.Screen.Find("Terms of use") + 2}");
        screen = app.Screen.Execute($"tap {app.Screen.Find("<switch on>") + 1}");
        Assert.Contains("This consent is needed to use this service.", screen);
        Assert.True(Data(app, "consents", c => (bool)c["groups"][1]["consents"][0]["hasConsented"]));
    }

    [Fact]
    public void AboutTheAppShowsTheVersionAndOpensThePrivacyStatement()
    {
        using var app = AppStart.Start();
        app.Screen.Execute("tab 3");
        Assert.Contains("v1.0.0 (b1)", Tap(app, "[tap] About the app"));
        Tap(app, "[tap] Privacy statement");
        Assert.True(Opened(app, "open: https://www.airport.example/privacy"));
    }

    [Fact]
    public void MyProfileShowsTheProfileAndSavesTheChosenHomeAirport()
    {
        using var app = AppStart.Start();
        var screen = MyProfile(app);
        foreach (var text in new[] { "Kari Nordmann", "0150", "Oslo lufthavn", "EL12345", "Visa 0004", "<image alert.png>" })
            Assert.Contains(text, screen);

        app.Screen.Execute($"tap {app.Screen.Find("Oslo lufthavn") + 1}");
        screen = Tap(app, "[Bergen Flesland]");
        Assert.Contains("page: MyProfilePage", screen);
        Assert.Contains("Bergen lufthavn", screen);
        Assert.Equal("BGO", Data(app, "profile", p => (string)p["user"]["homeAirport"]));
    }
}

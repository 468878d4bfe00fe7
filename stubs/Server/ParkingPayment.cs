// Small working replacement for the payment terminal the parking API sends the app to
// (https://pay.parking.example/terminal/{transactionId}), a plain billing stand-in: the parking API
// registers each payment here (Parking.cs), and the terminal page answers at once with a redirect
// to the app's return address. It answers unpaid (status=Cancel) unless a test's own call has set
// it to pay (POST /_test/parking-payment/pay with {"pay": true|false}); the flag is kept in this
// stand-in's memory, so no data file can set it. A paid redirect carries the query the
// parking API's confirmation checks (apiKey, carPark, created, hash, reference, status=Paid) and
// pays with the saved card the app chose ("cards"."saved", Cards.cs) or else "parkingPayment"'s card.
using System.Globalization;
using System.Text.Json.Nodes;

namespace IxdaLix.Stubs.Server;

public static class ParkingPayment
{
    const string Terminal = "https://pay.parking.example/terminal/";

    public static IEndpointRouteBuilder MapParkingPayment(this IEndpointRouteBuilder app, State state)
    {
        var pay = false;
        app.MapGet("/pay.parking.example/terminal/{transactionId}", (string transactionId) => Pay(state, transactionId, pay));
        app.MapPost("/_test/parking-payment/pay", (JsonObject body) =>
        {
            pay = (bool?)body?["pay"] ?? true;
            return Results.Ok();
        });
        return app;
    }

    /// <summary>Registers a payment for a parking reference; call inside State.Change.</summary>
    internal static JsonObject Register(State state, string reference, string carPark, double amount, string returnUrl, string paymentId)
    {
        var section = state.Section("parkingPayment");
        if (section["payments"] is not JsonArray payments)
            section["payments"] = payments = new JsonArray();
        var transactionId = Guid.NewGuid().ToString("N");
        var payment = new JsonObject
        {
            ["transactionId"] = transactionId,
            ["reference"] = reference,
            ["carPark"] = carPark,
            ["amount"] = amount,
            ["returnUrl"] = returnUrl,
            ["paymentId"] = paymentId,
            ["terminalUrl"] = Terminal + transactionId,
            ["status"] = "pending",
        };
        payments.Add(payment);
        return payment;
    }

    /// <summary>The latest payment for the reference if the terminal took it and the hash is its own; call inside State.Change.</summary>
    internal static JsonObject Paid(State state, string reference, string hash)
    {
        var payment = Payments(state).LastOrDefault(p => (string)p["reference"] == reference);
        if (payment is null || (string)payment["status"] != "paid" || (string)payment["hash"] != hash)
            return null;
        payment["status"] = "confirmed";
        return payment;
    }

    static IResult Pay(State state, string transactionId, bool pay) => state.Change(_ =>
    {
        var payment = Payments(state).FirstOrDefault(p => (string)p["transactionId"] == transactionId);
        if (payment is null || (string)payment["status"] != "pending")
            return Results.Content("<!doctype html><title>Payment</title><p>This payment is not open.</p>", "text/html; charset=utf-8", null, StatusCodes.Status404NotFound);

        var section = state.Section("parkingPayment");
        var reference = Uri.EscapeDataString((string)payment["reference"]);
        var returnUrl = (string)payment["returnUrl"];
        if (!pay)
        {
            payment["status"] = "cancelled";
            return Results.Redirect($"{returnUrl}?reference={reference}&status=Cancel");
        }

        var created = state.Now.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
        var hash = Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(
            System.Text.Encoding.UTF8.GetBytes(transactionId + reference + created)))[..32].ToLowerInvariant();
        payment["status"] = "paid";
        payment["hash"] = hash;
        // A saved card the app chose (Cards.cs's "cards"."saved"), else the card typed on the terminal.
        var card = (state.Section("cards")["saved"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(c => (string)c["id"] == (string)payment["paymentId"])
                   ?? section["card"];
        payment["maskedPan"] = (string)card?["maskedPan"];
        payment["paymentMethodType"] = (string)card?["issuer"];
        return Results.Redirect($"{returnUrl}?apiKey=parking-terminal&carPark={Uri.EscapeDataString((string)payment["carPark"])}&created={Uri.EscapeDataString(created)}&hash={hash}&reference={reference}&status=Paid");
    });

    static IEnumerable<JsonObject> Payments(State state)
        => (state.Section("parkingPayment")["payments"] as JsonArray ?? new JsonArray()).OfType<JsonObject>();
}

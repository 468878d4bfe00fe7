// Small working replacement for the airport operator's payment card API
// (https://api.airportoperator.example/payment-api/v1.0), which the app's CreditCardService calls
// with the sign-in stand-in's bearer token (SignIn.cs), and for the card terminal it sends the app to
// (https://pay.airportoperator.example/terminal/{transactionId}), a plain payment stand-in:
//   GET    /cards         the user's saved cards [{id, maskedPan, expiryDate "yyyy-MM", issuer}];
//   POST   /cards         {ReturnUrl, Language}: opens an add-card transaction and answers
//                         {terminalUrl, transactionId};
//   POST   /cards/status  {TransactionId}: a transaction the terminal took adds its card (once);
//                         answers the user's cards;
//   DELETE /cards/{id}    removes a saved card (404 if the user has none with that id).
//   GET /pay.airportoperator.example/terminal/{transactionId}: answers at once with a redirect to
//                         the transaction's ReturnUrl with transactionId and status=Cancel (unpaid),
//                         unless a test's own call has set it to pay (POST /_test/card-terminal/pay
//                         with {"pay": true|false}; kept in this stand-in's memory, so no data file
//                         can set it); then status=Paid, and the card taken is "cards"."newCard".
// 401 without a valid token. Data: data.json's "cards" section ("saved", "newCard");
// transactions are kept in "cards"."transactions".
using System.Text.Json.Nodes;

namespace IxdaLix.Stubs.Server;

public static class Cards
{
    const string Api = "/api.airportoperator.example/payment-api/v1.0";
    const string Terminal = "https://pay.airportoperator.example/terminal/";

    public static IEndpointRouteBuilder MapCards(this IEndpointRouteBuilder app, State state)
    {
        app.MapGet(Api + "/cards", (HttpRequest request) => WithUser(state, request, _ => Results.Json(Saved(state).DeepClone())));
        app.MapPost(Api + "/cards", (HttpRequest request, JsonObject body) => WithUser(state, request, user => Open(state, user, body)));
        app.MapPost(Api + "/cards/status", (HttpRequest request, JsonObject body) => WithUser(state, request, user => Status(state, user, body)));
        app.MapDelete(Api + "/cards/{id}", (HttpRequest request, string id) => WithUser(state, request, _ => Delete(state, id)));
        var pay = false;
        app.MapGet("/pay.airportoperator.example/terminal/{transactionId}", (string transactionId) => Pay(state, transactionId, pay));
        app.MapPost("/_test/card-terminal/pay", (JsonObject body) =>
        {
            pay = (bool?)body?["pay"] ?? true;
            return Results.Ok();
        });
        return app;
    }

    static IResult WithUser(State state, HttpRequest request, Func<string, IResult> answer)
    {
        var user = SignIn.UserOf(state, request);
        return user is null
            ? StubServer.Error(StatusCodes.Status401Unauthorized, "a valid access token is required")
            : state.Change(_ => answer(user));
    }

    static JsonArray Saved(State state)
    {
        var section = state.Section("cards");
        if (section["saved"] is not JsonArray saved)
            section["saved"] = saved = new JsonArray();
        return saved;
    }

    static JsonArray Transactions(State state)
    {
        var section = state.Section("cards");
        if (section["transactions"] is not JsonArray transactions)
            section["transactions"] = transactions = new JsonArray();
        return transactions;
    }

    static IResult Open(State state, string user, JsonObject body)
    {
        var returnUrl = (string)body?["ReturnUrl"];
        if (!Uri.TryCreate(returnUrl, UriKind.Absolute, out _))
            return StubServer.Error(StatusCodes.Status400BadRequest, "ReturnUrl: an absolute address is required");
        var transactionId = Guid.NewGuid().ToString("N");
        Transactions(state).Add(new JsonObject
        {
            ["transactionId"] = transactionId,
            ["user"] = user,
            ["returnUrl"] = returnUrl,
            ["status"] = "pending",
        });
        return Results.Json(new JsonObject { ["terminalUrl"] = Terminal + transactionId, ["transactionId"] = transactionId });
    }

    static IResult Status(State state, string user, JsonObject body)
    {
        var transactionId = (string)body?["TransactionId"];
        var transaction = Transactions(state).OfType<JsonObject>()
            .FirstOrDefault(t => (string)t["transactionId"] == transactionId && (string)t["user"] == user);
        if (transaction is null)
            return StubServer.NotFound("no such transaction");
        if ((string)transaction["status"] == "paid")
        {
            var card = (state.Section("cards")["newCard"] as JsonObject)?.DeepClone() as JsonObject ?? new JsonObject();
            card["id"] = "card-" + transactionId[..8];
            Saved(state).Add(card);
            transaction["status"] = "added";
        }
        return Results.Json(Saved(state).DeepClone());
    }

    static IResult Delete(State state, string id)
    {
        var saved = Saved(state);
        var card = saved.OfType<JsonObject>().FirstOrDefault(c => (string)c["id"] == id);
        if (card is null)
            return StubServer.NotFound("no such card");
        saved.Remove(card);
        return Results.NoContent();
    }

    static IResult Pay(State state, string transactionId, bool paid) => state.Change(_ =>
    {
        var transaction = Transactions(state).OfType<JsonObject>().FirstOrDefault(t => (string)t["transactionId"] == transactionId);
        if (transaction is null || (string)transaction["status"] != "pending")
            return Results.Content("<!doctype html><title>Card terminal</title><p>This transaction is not open.</p>", "text/html; charset=utf-8", null, StatusCodes.Status404NotFound);
        transaction["status"] = paid ? "paid" : "cancelled";
        return Results.Redirect($"{(string)transaction["returnUrl"]}?transactionId={transactionId}&status={(paid ? "Paid" : "Cancel")}");
    });
}

// Small working replacement for the parking operator's commercial parking API
// (https://api.parking.example/commercial-parking-api/v1), which the app's ParkingService calls:
//   GET  /parking?language&from&to&iata[&promotionCode][&accessToken]  the products of each car park
//        at the airport, priced for the period from its tariff (perHour up to firstDay for the first
//        24 hours, then extraDay per started day), a discount code of "discountCodes" taken off the
//        car parks it names; sold out when the car park's spaces are taken for the period;
//   POST /parking                reserves (unpaid) and answers with the payment terminal's address
//                                (ParkingPayment.cs) for the amount;
//   PUT  /parking                confirms a reservation the terminal reported paid (424 otherwise),
//                                or an amend, and answers with the confirmed booking;
//   POST /parking/amend/{ref}    prices the changed booking: the difference goes to the terminal, a
//                                change that costs nothing more answers with the return address;
//   POST /parking/cancel, PUT /parking/update, GET /booking/external-bookings,
//   POST /booking/external-booking (bearer token of the sign-in stand-in, SignIn.cs): the user's
//                                bookings, and linking a booking found by e-mail and reference.
// Data: data.json's "parking" section (airports, carParks with products and tariffs, extras,
// discountCodes, bookings; a booking's dates may be given relative to today as fromDays/fromTime/
// days). Reservations and bookings are kept in that section's "bookings" (status R reserved, C
// confirmed, X cancelled); times are the app's local wall-clock times.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace IxdaLix.Stubs.Server;

public static class Parking
{
    const string Api = "/api.parking.example/commercial-parking-api/v1";
    const string TimeFormat = "yyyy-MM-ddTHH:mm";

    public static IEndpointRouteBuilder MapParking(this IEndpointRouteBuilder app, State state)
    {
        app.MapGet(Api + "/parking", (HttpRequest request) => FindParking(state, request));
        app.MapPost(Api + "/parking", (JsonObject body) => Reserve(state, body));
        app.MapPut(Api + "/parking", (JsonObject body) => Confirm(state, body));
        app.MapPost(Api + "/parking/amend/{reference}", (string reference, JsonObject body) => Amend(state, reference, body));
        app.MapPost(Api + "/parking/cancel", (HttpRequest request, JsonObject body) => Cancel(state, request, body));
        app.MapPut(Api + "/parking/update", (HttpRequest request, JsonObject body) => Update(state, request, body));
        app.MapGet(Api + "/booking/external-bookings", (HttpRequest request) => Bookings(state, request));
        app.MapPost(Api + "/booking/external-booking", (HttpRequest request, JsonObject body) => LinkBooking(state, request, body));
        return app;
    }

    // ---- search ----

    static IResult FindParking(State state, HttpRequest request)
    {
        if (!TryTime(request.Query["from"], out var from) || !TryTime(request.Query["to"], out var to))
            return StubServer.Error(StatusCodes.Status400BadRequest, "from and to are required as yyyy-MM-ddTHH:mm");
        if (to <= from)
            return StubServer.Error(StatusCodes.Status400BadRequest, "to must be after from");
        var iata = request.Query["iata"].ToString();
        var code = request.Query["promotionCode"].ToString();

        var body = state.Change(data =>
        {
            var parking = Section(state);
            var result = new JsonArray();
            foreach (var carPark in CarParks(parking).Where(c => Same((string)c["iata"], iata)))
            foreach (var product in ((JsonArray)carPark["products"]).OfType<JsonObject>())
                result.Add(Offer(parking, carPark, product, from, to, code));
            return result.ToJsonString();
        });
        return Results.Content(body, "application/json");
    }

    static JsonObject Offer(JsonObject parking, JsonObject carPark, JsonObject product, DateTime from, DateTime to, string code)
    {
        var price = Price((JsonObject)product["tariff"], from, to);
        var discount = Discount(parking, code, (string)carPark["id"]);
        var soldOut = Taken(parking, (string)carPark["id"], from, to, null) >= ((int?)carPark["spaces"] ?? int.MaxValue);
        return new JsonObject
        {
            ["AvailabilityKey"] = Key((long)product["productId"], from, to, discount is null ? null : code),
            ["CarParkName"] = (string)carPark["name"],
            ["Name"] = (string)product["name"],
            ["Description"] = (string)product["description"],
            ["Image"] = (string)carPark["image"],
            ["MapImageUrl"] = (string)carPark["mapImageUrl"],
            ["ProductId"] = (long)product["productId"],
            ["OriginalPrice"] = price,
            ["Price"] = discount is null ? price : Discounted(price, discount.Value),
            ["OldPrice"] = 0,
            ["IsPromotionCodeValid"] = discount is not null,
            ["IsPromotionCodeApplied"] = discount is not null,
            ["IsSoldOut"] = soldOut,
            ["DisplaySoldOut"] = soldOut,
            ["Transfers"] = carPark["transfers"]?.DeepClone() ?? new JsonArray(),
            ["Extras"] = new JsonArray(((JsonArray)product["extras"] ?? new JsonArray())
                .Select(id => (JsonNode)ExtraJson(parking, (string)id, null)).Where(e => e is not null).ToArray()),
        };
    }

    /// <summary>perHour for each started hour up to firstDay within the first 24 hours, then extraDay for each started day.</summary>
    static double Price(JsonObject tariff, DateTime from, DateTime to)
    {
        var hours = Math.Ceiling((to - from).TotalHours);
        var firstDay = (double)tariff["firstDay"];
        if (hours <= 24)
            return Math.Min(hours * (double)tariff["perHour"], firstDay);
        return firstDay + Math.Ceiling((hours - 24) / 24) * (double)tariff["extraDay"];
    }

    static double? Discount(JsonObject parking, string code, string carParkId)
    {
        if (string.IsNullOrWhiteSpace(code))
            return null;
        var found = ((JsonArray)parking["discountCodes"] ?? new JsonArray()).OfType<JsonObject>()
            .FirstOrDefault(d => Same((string)d["code"], code.Trim())
                                 && ((JsonArray)d["carParks"]).Any(c => (string)c == carParkId));
        return (double?)found?["percent"];
    }

    static double Discounted(double price, double percent) => Math.Round(price * (100 - percent) / 100);

    /// <summary>Confirmed bookings at the car park overlapping the period.</summary>
    static int Taken(JsonObject parking, string carParkId, DateTime from, DateTime to, string exceptGuid)
        => Bookings(parking).Count(b => (string)b["carParkId"] == carParkId && (string)b["status"] == "C"
                                       && (string)b["guid"] != exceptGuid
                                       && Time(b["from"]) < to && from < Time(b["to"]));

    // ---- reserve, pay, confirm ----

    static IResult Reserve(State state, JsonObject dto) => state.Change(data =>
    {
        var parking = Section(state);
        if (!TryOrder(parking, dto, null, out var order, out var error))
            return error;
        var booking = order;
        booking["guid"] = Guid.NewGuid().ToString();
        booking["reference"] = NextReference(parking);
        booking["status"] = "R";
        booking["owner"] = UserOf(state, (string)dto["AccessToken"]);
        booking["created"] = Now(state).ToString(TimeFormat, CultureInfo.InvariantCulture);
        ((JsonArray)parking["bookings"]).Add(booking);
        var payment = ParkingPayment.Register(state, (string)booking["reference"], (string)booking["carParkId"], (double)booking["price"], (string)dto["ReturnUrl"], (string)dto["PaymentId"]);
        booking["transactionId"] = (string)payment["transactionId"];
        return Results.Json(PaymentData(payment));
    });

    static IResult Amend(State state, string reference, JsonObject dto) => state.Change(data =>
    {
        var parking = Section(state);
        var booking = Bookings(parking).FirstOrDefault(b => Same((string)b["reference"], reference) && (string)b["status"] == "C");
        if (booking is null)
            return StubServer.NotFound("no booking " + reference);
        if (Time(booking["from"]) <= Now(state))
            return StubServer.Error(StatusCodes.Status403Forbidden, "the parking has started and cannot be changed");
        if (!TryOrder(parking, dto, (string)booking["guid"], out var order, out var error))
            return error;
        booking["amend"] = order;
        var difference = (double)order["price"] - (double)booking["price"];
        var returnUrl = (string)dto["ReturnUrl"];
        if (difference <= 0)
        {
            // Nothing more to pay: the app confirms at once with the reference.
            return Results.Json(new JsonObject
            {
                ["TerminalUrl"] = $"{returnUrl}?reference={Uri.EscapeDataString(reference)}&status=Amended",
                ["TransactionId"] = null,
                ["ErrorMessage"] = null,
            });
        }
        var payment = ParkingPayment.Register(state, reference, (string)order["carParkId"], difference, returnUrl, (string)dto["PaymentId"]);
        return Results.Json(PaymentData(payment));
    });

    static IResult Confirm(State state, JsonObject dto) => state.Change(data =>
    {
        var parking = Section(state);
        var reference = (string)dto["Reference"];
        var amend = (bool?)dto["ConfirmIsAmend"] ?? false;
        var booking = Bookings(parking).FirstOrDefault(b => Same((string)b["reference"], reference)
                                                            && (string)b["status"] == (amend ? "C" : "R"));
        if (booking is null || (amend && booking["amend"] is null))
            return StubServer.NotFound("no reservation " + reference);

        var noMoneyTaken = (bool?)dto["NoMoneyTaken"] ?? false;
        JsonObject payment = null;
        if (!(amend && noMoneyTaken))
        {
            payment = ParkingPayment.Paid(state, reference, (string)dto["Hash"]);
            if (payment is null)
                return StubServer.Error(StatusCodes.Status424FailedDependency, "the payment is not completed");
        }

        if (amend)
        {
            var order = (JsonObject)booking["amend"];
            booking.Remove("amend");
            foreach (var (key, value) in order.ToList())
                booking[key] = value?.DeepClone();
        }
        booking["status"] = "C";
        if (payment is not null)
        {
            booking["maskedPan"] = (string)payment["maskedPan"];
            booking["paymentMethodType"] = (string)payment["paymentMethodType"];
        }
        var carPark = CarPark(parking, (string)booking["carParkId"]);
        return Results.Json(new JsonObject
        {
            ["Iata"] = (string)booking["iata"],
            ["AddressLine1"] = (string)carPark?["addressLine"],
            ["Email"] = (string)booking["email"],
            ["Firstname"] = (string)booking["firstName"],
            ["LastName"] = (string)booking["lastName"],
            ["VehicleRegistrationNumber"] = (string)booking["vehicleRegistrationNumber"],
            ["MobilePhone"] = (string)booking["mobilePhone"],
            ["MembershipNumber"] = (string)booking["membershipNumber"],
            ["Language"] = (string)booking["language"],
            ["MaskedPan"] = (string)booking["maskedPan"],
            ["PaymentMethodType"] = (string)booking["paymentMethodType"],
            ["ProductReference"] = (string)booking["reference"],
            ["ReturnUrl"] = (string)booking["returnUrl"],
            ["Price"] = (double)booking["price"],
            ["ProductId"] = (long)booking["productId"],
            ["From"] = (string)booking["from"],
            ["To"] = (string)booking["to"],
        });
    });

    static JsonObject PaymentData(JsonObject payment) => new()
    {
        ["TerminalUrl"] = (string)payment["terminalUrl"],
        ["TransactionId"] = (string)payment["transactionId"],
        ["ErrorMessage"] = null,
    };

    /// <summary>
    /// The booking a reserve or amend request describes (product and period from its availability
    /// key, extras priced from the data, the customer), or the error to answer.
    /// </summary>
    static bool TryOrder(JsonObject parking, JsonObject dto, string exceptGuid, out JsonObject order, out IResult error)
    {
        order = null;
        error = null;
        var key = ((string)dto["AvailabilityKey"] ?? "").Split('|');
        if (key.Length != 4 || !long.TryParse(key[0], out var productId)
            || !TryTime(key[1], out var from) || !TryTime(key[2], out var to)
            || productId != ((long?)dto["ProductId"] ?? 0))
        {
            error = StubServer.Error(StatusCodes.Status400BadRequest, "unknown availability key");
            return false;
        }
        var (carPark, product) = Product(parking, productId);
        if (product is null)
        {
            error = StubServer.Error(StatusCodes.Status400BadRequest, "unknown product");
            return false;
        }
        if (Taken(parking, (string)carPark["id"], from, to, exceptGuid) >= ((int?)carPark["spaces"] ?? int.MaxValue))
        {
            error = StubServer.Error(StatusCodes.Status403Forbidden, "the car park is full for the period");
            return false;
        }

        var code = key[3].Length > 0 ? key[3] : null;
        var price = Price((JsonObject)product["tariff"], from, to);
        var discount = Discount(parking, code, (string)carPark["id"]);
        if (discount is not null)
            price = Discounted(price, discount.Value);

        var extras = new JsonArray();
        foreach (var extra in ((JsonArray)dto["ExtraRequest"]?["Extras"] ?? new JsonArray()).OfType<JsonObject>())
        foreach (var line in ((JsonArray)extra["OfferLines"] ?? new JsonArray()).OfType<JsonObject>())
        {
            var known = ExtraJson(parking, (string)extra["Id"], null);
            var offer = ((JsonArray)known?["OfferLines"])?.OfType<JsonObject>().FirstOrDefault(o => (string)o["Id"] == (string)line["Id"]);
            if (offer is null)
            {
                error = StubServer.Error(StatusCodes.Status400BadRequest, "unknown extra " + (string)extra["Id"]);
                return false;
            }
            var quantity = Math.Max(1, (long?)line["Quantity"] ?? 1);
            price += quantity * (double)offer["PricePerUnit"];
            extras.Add(new JsonObject { ["extraId"] = (string)extra["Id"], ["offerLineId"] = (string)offer["Id"], ["quantity"] = quantity });
        }

        order = new JsonObject
        {
            ["iata"] = (string)carPark["iata"],
            ["carParkId"] = (string)carPark["id"],
            ["productId"] = productId,
            ["from"] = from.ToString(TimeFormat, CultureInfo.InvariantCulture),
            ["to"] = to.ToString(TimeFormat, CultureInfo.InvariantCulture),
            ["price"] = price,
            ["promotionCode"] = code,
            ["extras"] = extras,
            ["firstName"] = (string)dto["FirstName"],
            ["lastName"] = (string)dto["LastName"],
            ["email"] = (string)dto["Email"],
            ["mobilePhone"] = (string)dto["Phone"],
            ["vehicleRegistrationNumber"] = (string)dto["VehicleRegistrationNumber"],
            ["language"] = (string)dto["Language"],
            ["returnUrl"] = (string)dto["ReturnUrl"],
        };
        return true;
    }

    // ---- the signed-in user's bookings ----

    static IResult Cancel(State state, HttpRequest request, JsonObject dto) => state.Change(data =>
    {
        var user = UserOf(state, request);
        if (user is null)
            return StubServer.Error(StatusCodes.Status401Unauthorized, "sign in first");
        var parking = Section(state);
        var booking = Owned(parking, user).FirstOrDefault(b => (string)b["guid"] == (string)dto["Guid"]);
        if (booking is null)
            return StubServer.NotFound("no booking " + (string)dto["Guid"]);
        if (!CanCancel(state, booking))
            return StubServer.Error(StatusCodes.Status403Forbidden, "the booking can no longer be cancelled");
        booking["status"] = "X";
        return Results.Json(BookingJson(state, parking, booking, "en"));
    });

    static IResult Update(State state, HttpRequest request, JsonObject dto) => state.Change(data =>
    {
        var user = UserOf(state, request);
        if (user is null)
            return StubServer.Error(StatusCodes.Status401Unauthorized, "sign in first");
        var booking = Owned(Section(state), user).FirstOrDefault(b => (string)b["guid"] == (string)dto["Guid"] && (string)b["status"] == "C");
        if (booking is null)
            return StubServer.NotFound("no booking " + (string)dto["Guid"]);
        booking["firstName"] = (string)dto["FirstName"];
        booking["lastName"] = (string)dto["LastName"];
        booking["email"] = (string)dto["Email"];
        booking["mobilePhone"] = (string)dto["PhoneNumber"];
        booking["vehicleRegistrationNumber"] = (string)dto["VehicleRegistrationNumber"];
        booking["membershipNumber"] = (string)dto["MembershipNumber"];
        return Results.Json(true);
    });

    static IResult Bookings(State state, HttpRequest request) => state.Change(data =>
    {
        var user = UserOf(state, request);
        if (user is null)
            return StubServer.Error(StatusCodes.Status401Unauthorized, "sign in first");
        var parking = Section(state);
        IEnumerable<JsonObject> bookings = Owned(parking, user).Where(b => (string)b["status"] is "C" or "X");
        if (TryTime(request.Query["after"], out var after))
            bookings = bookings.Where(b => Time(b["from"]) >= after);
        if (TryTime(request.Query["before"], out var before))
            bookings = bookings.Where(b => Time(b["from"]) < before);
        bookings = string.Equals(request.Query["reverseSort"], "false", StringComparison.OrdinalIgnoreCase)
            ? bookings.OrderBy(b => Time(b["from"]))
            : bookings.OrderByDescending(b => Time(b["from"]));
        if (int.TryParse(request.Query["pageSkip"], out var skip))
            bookings = bookings.Skip(skip);
        if (int.TryParse(request.Query["pageAmount"], out var amount))
            bookings = bookings.Take(amount);
        var language = request.Query["language"].ToString();
        return Results.Content(new JsonArray(bookings.Select(b => (JsonNode)BookingJson(state, parking, b, language)).ToArray()).ToJsonString(), "application/json");
    });

    static IResult LinkBooking(State state, HttpRequest request, JsonObject dto) => state.Change(data =>
    {
        var user = UserOf(state, request);
        if (user is null)
            return StubServer.Error(StatusCodes.Status401Unauthorized, "sign in first");
        var parking = Section(state);
        var booking = Bookings(parking).FirstOrDefault(b => (string)b["status"] is "C" or "X"
                                                            && Same((string)b["reference"], ((string)dto["BookingReferanse"])?.Trim())
                                                            && Same((string)b["email"], ((string)dto["Email"])?.Trim())
                                                            && Same((string)b["iata"], (string)dto["Iata"]));
        if (booking is null)
            return StubServer.NotFound("no booking with that reference and e-mail at the airport");
        if ((string)booking["owner"] is { } owner && owner != user)
            return StubServer.Error(StatusCodes.Status409Conflict, "the booking belongs to another user");
        booking["owner"] = user;
        var subject = SubjectGuid(user);
        var now = new DateTimeOffset(Now(state));
        return Results.Json(new JsonObject
        {
            ["LastModified"] = now,
            ["LastModifiedBy"] = subject,
            ["Created"] = now,
            ["CreatedBy"] = user,
            ["Id"] = (string)booking["reference"],
            ["Guid"] = (string)booking["guid"],
            ["Iata"] = (string)booking["iata"],
            ["BookingReferanse"] = (string)booking["reference"],
            ["Beskrivelse"] = (string)Product(parking, (long)booking["productId"]).Product?["name"],
            ["Pris"] = (double)booking["price"],
            ["Fra"] = new DateTimeOffset(Time(booking["from"])),
            ["Til"] = new DateTimeOffset(Time(booking["to"])),
            ["SubjectId"] = subject,
        });
    });

    static string UserOf(State state, HttpRequest request) => SignIn.UserOf(state, request);

    static string UserOf(State state, string token) => string.IsNullOrWhiteSpace(token) ? null : SignIn.UserOf(state, token);

    static IEnumerable<JsonObject> Owned(JsonObject parking, string user) => Bookings(parking).Where(b => (string)b["owner"] == user);

    /// <summary>Free cancellation until cancelHoursBefore (default 24) hours before the parking starts.</summary>
    static bool CanCancel(State state, JsonObject booking)
        => (string)booking["status"] == "C" && Now(state) < CancelUntil(state, booking);

    static DateTime CancelUntil(State state, JsonObject booking)
        => Time(booking["from"]).AddHours(-((int?)Section(state)["cancelHoursBefore"] ?? 24));

    static JsonObject BookingJson(State state, JsonObject parking, JsonObject booking, string language)
    {
        var (carPark, product) = Product(parking, (long)booking["productId"]);
        var from = Time(booking["from"]);
        var to = Time(booking["to"]);
        var canceled = (string)booking["status"] == "X";
        var canCancel = CanCancel(state, booking);
        var until = CancelUntil(state, booking).ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture);
        var iata = (string)booking["iata"];
        var extras = new JsonArray();
        foreach (var line in ((JsonArray)booking["extras"] ?? new JsonArray()).OfType<JsonObject>())
        {
            var extra = ExtraJson(parking, (string)line["extraId"], (string)line["offerLineId"]);
            if (extra is null)
                continue;
            extra["OfferLines"][0]["Quantity"] = (long?)line["quantity"] ?? 1;
            extras.Add(extra);
        }
        return new JsonObject
        {
            ["Guid"] = (string)booking["guid"],
            ["Reference"] = (string)booking["reference"],
            ["ProductName"] = (string)product?["name"],
            ["Icon"] = (string)carPark?["image"],
            ["Price"] = (double)booking["price"],
            ["From"] = from.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
            ["To"] = to.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
            ["ArrivalDate"] = new DateTimeOffset(from.Date),
            ["ArrivalTime"] = from.ToString("HH:mm", CultureInfo.InvariantCulture),
            ["DepartureDate"] = new DateTimeOffset(to.Date),
            ["DepartureTime"] = to.ToString("HH:mm", CultureInfo.InvariantCulture),
            ["FirstName"] = (string)booking["firstName"],
            ["LastName"] = (string)booking["lastName"],
            ["Email"] = (string)booking["email"],
            ["MobilePhone"] = (string)booking["mobilePhone"],
            ["VehicleRegistrationNumber"] = (string)booking["vehicleRegistrationNumber"],
            ["MembershipNumber"] = (string)booking["membershipNumber"],
            ["Paid"] = true,
            ["CanCancel"] = canCancel,
            ["CanCancelMessage"] = canCancel
                ? (language == "no" ? $"Gratis avbestilling til {until}" : $"Free cancellation until {until}")
                : null,
            ["Status"] = (string)booking["status"],
            ["AirportName"] = (string)parking["airports"]?[iata],
            ["AirportCode"] = iata,
            ["Items"] = new JsonObject
            {
                ["Parkings"] = new JsonArray(new JsonObject
                {
                    ["Amount"] = (long)Math.Round((double)booking["price"]),
                    ["OriginalAmount"] = (long)Math.Round((double)booking["price"]),
                    ["IsCancelled"] = canceled,
                    ["ProductId"] = (long)booking["productId"],
                    ["CarPark"] = new JsonObject
                    {
                        ["Id"] = (long?)carPark?["number"] ?? 0,
                        ["Name"] = (string)carPark?["name"],
                        ["MapImageUrl"] = (string)carPark?["mapImageUrl"],
                        ["Transfers"] = carPark?["transfers"]?.DeepClone(),
                        ["AddressLine"] = (string)carPark?["addressLine"],
                    },
                }),
                ["Extras"] = extras,
            },
            ["TransactionId"] = (string)booking["transactionId"],
            ["MaskedPan"] = (string)booking["maskedPan"],
            ["RecieptLink"] = $"https://api.parking.example/commercial-parking-api/v1/receipt/{booking["reference"]}",
        };
    }

    // ---- data ----

    /// <summary>The "parking" section, its data bookings given relative to today made absolute once.</summary>
    static JsonObject Section(State state)
    {
        var parking = state.Section("parking");
        if (parking["bookings"] is not JsonArray bookings)
            parking["bookings"] = bookings = new JsonArray();
        foreach (var booking in bookings.OfType<JsonObject>().Where(b => b["from"] is null && b["fromDays"] is not null))
        {
            var from = Now(state).Date.AddDays((int)booking["fromDays"])
                + TimeSpan.Parse((string)booking["fromTime"] ?? "08:00", CultureInfo.InvariantCulture);
            booking["from"] = from.ToString(TimeFormat, CultureInfo.InvariantCulture);
            booking["to"] = from.AddDays((double)booking["days"]).ToString(TimeFormat, CultureInfo.InvariantCulture);
            booking.Remove("fromDays");
            booking.Remove("fromTime");
            booking.Remove("days");
        }
        return parking;
    }

    static IEnumerable<JsonObject> CarParks(JsonObject parking) => ((JsonArray)parking["carParks"] ?? new JsonArray()).OfType<JsonObject>();

    static IEnumerable<JsonObject> Bookings(JsonObject parking) => ((JsonArray)parking["bookings"]).OfType<JsonObject>();

    static JsonObject CarPark(JsonObject parking, string id) => CarParks(parking).FirstOrDefault(c => (string)c["id"] == id);

    static (JsonObject CarPark, JsonObject Product) Product(JsonObject parking, long productId)
    {
        foreach (var carPark in CarParks(parking))
        foreach (var product in ((JsonArray)carPark["products"]).OfType<JsonObject>())
            if ((long)product["productId"] == productId)
                return (carPark, product);
        return (null, null);
    }

    /// <summary>An extra of the data in the app's Extra shape; with offerLineId only that offer line.</summary>
    static JsonObject ExtraJson(JsonObject parking, string id, string offerLineId)
    {
        var extra = ((JsonArray)parking["extras"] ?? new JsonArray()).OfType<JsonObject>().FirstOrDefault(e => (string)e["id"] == id);
        if (extra is null)
            return null;
        var lines = ((JsonArray)extra["offerLines"]).OfType<JsonObject>()
            .Where(o => offerLineId is null || (string)o["id"] == offerLineId)
            .Select((o, i) => (JsonNode)new JsonObject
            {
                ["Id"] = (string)o["id"],
                ["Name"] = (string)o["name"],
                ["Description"] = (string)o["description"],
                ["Active"] = true,
                ["Mandatory"] = false,
                ["MaxQuantity"] = 1,
                ["Price"] = (double)o["price"],
                ["PricePerUnit"] = (double)o["price"],
                ["PriceBasis"] = 1,
                ["Priority"] = i,
                ["Quantity"] = 0,
            }).ToArray();
        return new JsonObject
        {
            ["Id"] = (string)extra["id"],
            ["Name"] = (string)extra["name"],
            ["Description"] = (string)extra["description"],
            ["LongDescription"] = (string)extra["description"],
            ["Logo"] = (string)extra["logo"],
            ["Active"] = true,
            ["CanAmend"] = true,
            ["CanCancel"] = true,
            ["MaxQuantity"] = 1,
            ["OfferLines"] = new JsonArray(lines),
        };
    }

    static string NextReference(JsonObject parking)
    {
        var next = (int?)parking["nextReference"] ?? 100300;
        parking["nextReference"] = next + 1;
        return "PK" + next.ToString(CultureInfo.InvariantCulture);
    }

    static string Key(long productId, DateTime from, DateTime to, string code)
        => string.Join('|', productId, from.ToString(TimeFormat, CultureInfo.InvariantCulture), to.ToString(TimeFormat, CultureInfo.InvariantCulture), code?.Trim() ?? "");

    /// <summary>The server's clock as the app's local wall-clock time.</summary>
    static DateTime Now(State state) => state.Now.ToLocalTime().DateTime;

    static DateTime Time(JsonNode node) => DateTime.Parse((string)node, CultureInfo.InvariantCulture);

    static bool TryTime(string text, out DateTime time)
        => DateTime.TryParseExact(text, [TimeFormat, "yyyy-MM-ddTHH:mm:ss"], CultureInfo.InvariantCulture, DateTimeStyles.None, out time);

    static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    /// <summary>A user id as the Guid PostedBooking carries (the id itself when it is one).</summary>
    static Guid SubjectGuid(string user)
        => Guid.TryParse(user, out var guid) ? guid : new Guid(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(user)));
}

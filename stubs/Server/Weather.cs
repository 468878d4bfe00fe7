// Small working replacement for MET Norway's Locationforecast 2.0 "compact" API (api.met.no), which
// the app's WeatherService calls: GET /api.met.no/weatherapi/locationforecast/2.0/compact?lat=&lon=[&altitude=].
// The answer is computed from data.json's "weather" section: the station nearest to lat/lon
// (great-circle distance) and its "series", laid over the hours from the current one on. Each
// series entry holds from its offsetHours until the next entry's, and the series repeats every
// cycleHours (default 24): hour h from now takes the last entry with offsetHours <= h % cycleHours.
// Like MET: hourly entries for 60 hours, then 6-hourly ones (at 00/06/12/18 UTC) up to 10 days;
// next_1_hours/next_6_hours/next_12_hours carry the most frequent symbol of that window (the first
// one on a tie), and the last entry has only "instant". Only the fields the app's
// Services/Models/Weather.cs reads or names are sent.
using System.Globalization;
using System.Text.Json.Nodes;

namespace IxdaLix.Stubs.Server;

public static class Weather
{
    const int HourlyEntries = 60;
    const int TotalHours = 240;

    public static IEndpointRouteBuilder MapWeather(this IEndpointRouteBuilder app, State state)
    {
        app.MapGet("/api.met.no/weatherapi/locationforecast/2.0/compact", (HttpRequest request) => Compact(state, request));
        return app;
    }

    static IResult Compact(State state, HttpRequest request)
    {
        if (!TryCoordinate(request.Query["lat"], 90, out var lat))
            return StubServer.Error(StatusCodes.Status400BadRequest, "lat: a number from -90 to 90 is required");
        if (!TryCoordinate(request.Query["lon"], 180, out var lon))
            return StubServer.Error(StatusCodes.Status400BadRequest, "lon: a number from -180 to 180 is required");
        int? altitude = null;
        var altitudeText = request.Query["altitude"].ToString();
        if (altitudeText.Length > 0)
        {
            // MET takes whole metres only.
            if (!int.TryParse(altitudeText, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var metres))
                return StubServer.Error(StatusCodes.Status400BadRequest, "altitude: whole metres are required");
            altitude = metres;
        }

        var now = state.Now.ToUniversalTime();
        var body = state.Read(_ =>
        {
            var station = Nearest(state.Section("weather")["stations"] as JsonArray, lat, lon);
            return station is null ? null : Feature(station, Math.Round(lat, 4), Math.Round(lon, 4), altitude, now).ToJsonString();
        });
        return body is null
            ? StubServer.NotFound("no weather station in the data")
            : Results.Content(body, "application/json");
    }

    static bool TryCoordinate(string text, double limit, out double value)
        => double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)
           && Math.Abs(value) <= limit;

    static JsonObject Nearest(JsonArray stations, double lat, double lon)
        => stations?.OfType<JsonObject>()
            .Where(s => s["series"] is JsonArray { Count: > 0 })
            .MinBy(s => Distance(lat, lon, (double)s["lat"], (double)s["lon"]));

    /// <summary>Great-circle distance in kilometres.</summary>
    static double Distance(double lat1, double lon1, double lat2, double lon2)
    {
        static double Rad(double degrees) => degrees * Math.PI / 180;
        var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2)
                + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lon2 - lon1) / 2), 2);
        return 2 * 6371 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
    }

    record Hour(double Temperature, double WindSpeed, double Precipitation, string Symbol);

    static JsonObject Feature(JsonObject station, double lat, double lon, int? altitude, DateTimeOffset now)
    {
        var series = ((JsonArray)station["series"]).OfType<JsonObject>()
            .Select(e => (Offset: (int?)e["offsetHours"] ?? 0, Hour: new Hour(
                (double?)e["temperature"] ?? 0,
                (double?)e["windSpeed"] ?? 0,
                (double?)e["precipitation"] ?? 0,
                (string)e["symbol"] ?? "cloudy")))
            .OrderBy(e => e.Offset)
            .ToList();
        var cycle = Math.Max(1, (int?)station["cycleHours"] ?? 24);

        Hour At(int h)
        {
            var k = h % cycle;
            var held = series.LastOrDefault(e => e.Offset <= k);
            // Before the first offset, the last entry of the previous cycle still holds.
            return (held.Hour ?? series[^1].Hour);
        }

        string Dominant(int from, int hours)
            => Enumerable.Range(from, hours).Select(h => At(h).Symbol)
                .GroupBy(s => s).OrderByDescending(g => g.Count()).First().Key; // GroupBy keeps first-seen order

        JsonObject Next(int from, int hours, bool withPrecipitation)
        {
            var next = new JsonObject { ["summary"] = new JsonObject { ["symbol_code"] = Dominant(from, hours) } };
            if (withPrecipitation)
                next["details"] = new JsonObject
                {
                    ["precipitation_amount"] = Math.Round(Enumerable.Range(from, hours).Sum(h => At(h).Precipitation), 1),
                };
            return next;
        }

        var start = new DateTimeOffset(now.Year, now.Month, now.Day, now.Hour, 0, 0, TimeSpan.Zero);
        var hours = Enumerable.Range(0, HourlyEntries).ToList();
        for (var h = HourlyEntries; h <= TotalHours; h++)
            if (start.AddHours(h).Hour % 6 == 0)
                hours.Add(h);

        var timeseries = new JsonArray();
        foreach (var h in hours)
        {
            var hour = At(h);
            var data = new JsonObject
            {
                ["instant"] = new JsonObject
                {
                    ["details"] = new JsonObject
                    {
                        ["air_temperature"] = hour.Temperature,
                        ["wind_speed"] = hour.WindSpeed,
                    },
                },
            };
            var last = h == hours[^1];
            if (!last && h < HourlyEntries)
                data["next_1_hours"] = Next(h, 1, true);
            if (!last)
            {
                data["next_6_hours"] = Next(h, 6, true);
                data["next_12_hours"] = Next(h, 12, false);
            }
            timeseries.Add(new JsonObject { ["time"] = Time(start.AddHours(h)), ["data"] = data });
        }

        return new JsonObject
        {
            ["type"] = "Feature",
            ["geometry"] = new JsonObject
            {
                ["type"] = "Point",
                ["coordinates"] = new JsonArray(lon, lat, altitude ?? (int?)station["altitude"] ?? 0),
            },
            ["properties"] = new JsonObject
            {
                ["meta"] = new JsonObject
                {
                    ["updated_at"] = Time(now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond))),
                    ["units"] = new JsonObject
                    {
                        ["air_temperature"] = "celsius",
                        ["precipitation_amount"] = "mm",
                        ["wind_speed"] = "m/s",
                    },
                },
                ["timeseries"] = timeseries,
            },
        };
    }

    static string Time(DateTimeOffset t) => t.UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
}

// Small working replacement for the public transport planner the app's EnTurService calls
// (api.entur.example): the journey planner, POST /api.entur.example/journey-planner/v3/graphql with
// {"query": text}, and the stop search, GET /api.entur.example/geocoder/v1/autocomplete?text=&lang=.
// The journey planner is no GraphQL server: it reads from the query text only what
// Services/Entur/EnTurHelper puts in it (a departure board: the stop place id, the start time, the
// time range and the number of departures; a trip: each end's place id or coordinates, the date and
// time, arriveBy and numTripPatterns) and answers {"data": ...} in the shape those queries ask for,
// computed from data.json's "entur" lines and timetables (see there). Trips ride one line between
// the two stops (none where no line joins them), with a walk to or from the nearest stop for an end
// given by coordinates; "arrive by" keeps the trips whose expected arrival is in time. Any other
// query answers {"errors": [...]} as GraphQL does. The stop search finds places whose name or label
// holds the text (names starting with it first), as GeoJSON features.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace IxdaLix.Stubs.Server;

public static class Entur
{
    const string Host = "/api.entur.example";
    const double WalkMetresPerMinute = 80;
    const int MaxSearchResults = 10;

    public static IEndpointRouteBuilder MapEntur(this IEndpointRouteBuilder app, State state)
    {
        app.MapPost(Host + "/journey-planner/v3/graphql", async (HttpRequest request) =>
        {
            string query;
            try
            {
                query = (await JsonNode.ParseAsync(request.Body))?["query"]?.GetValue<string>();
            }
            catch (Exception e) when (e is System.Text.Json.JsonException or InvalidOperationException)
            {
                return StubServer.Error(StatusCodes.Status400BadRequest, "the body must be {\"query\": text}");
            }
            return JourneyPlanner(state, query ?? "");
        });
        app.MapGet(Host + "/geocoder/v1/autocomplete", (HttpRequest request) => Autocomplete(state, request.Query["text"].ToString()));
        return app;
    }

    record Place(string Id, string Name, string Locality, double Lat, double Lon, JsonArray Category);

    record Line(string Id, string Name, string PublicCode, string Mode, string Authority, string Colour, string TextColour,
        List<(string Stop, int Minutes)> Stops, TimeSpan First, TimeSpan Last, int Every, int Delay, JsonArray Situations);

    /// <summary>One ride of a line one way: the calls at its stops, in order.</summary>
    record Run(Line Line, List<(Place Stop, DateTime Aimed)> Calls);

    record Data(List<Place> Places, List<Line> Lines);

    static Data Read(State state) => state.Read(_ =>
    {
        var section = state.Section("entur");
        var places = (section["places"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
            .Select(p => new Place((string)p["id"], (string)p["name"], (string)p["locality"], (double)p["lat"], (double)p["lon"],
                (p["category"] as JsonArray)?.DeepClone().AsArray() ?? new JsonArray()))
            .ToList();
        var lines = (section["lines"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
            .Select(l => new Line((string)l["id"], (string)l["name"], (string)l["publicCode"], (string)l["mode"], (string)l["authority"],
                (string)l["colour"], (string)l["textColour"],
                ((JsonArray)l["stops"]).OfType<JsonObject>().Select(s => ((string)s["id"], (int)s["minutes"])).ToList(),
                TimeSpan.Parse((string)l["first"], CultureInfo.InvariantCulture), TimeSpan.Parse((string)l["last"], CultureInfo.InvariantCulture),
                (int)l["everyMinutes"], (int?)l["delayMinutes"] ?? 0,
                (l["situations"] as JsonArray)?.DeepClone().AsArray() ?? new JsonArray()))
            .ToList();
        return new Data(places, lines);
    });

    // ---- journey planner ----

    static readonly Regex StopPlaceArg = new("stopPlace\\(id:\\s*\"((?:[^\"\\\\]|\\\\.)*)\"\\)");
    static readonly Regex TripArgs = new("trip\\(");

    static IResult JourneyPlanner(State state, string query)
    {
        try
        {
            var data = Read(state);
            JsonObject answer;
            if (StopPlaceArg.Match(query) is { Success: true } stopPlace)
                answer = new JsonObject { ["stopPlace"] = StationBoard(data, Unescape(stopPlace.Groups[1].Value), query) };
            else if (TripArgs.IsMatch(query))
                answer = new JsonObject { ["trip"] = Trip(data, query) };
            else
                return GraphQlError("the stand-in answers only the departure board and trip queries");
            return Results.Content(new JsonObject { ["data"] = answer }.ToJsonString(), "application/json");
        }
        catch (FormatException e)
        {
            return GraphQlError(e.Message);
        }
    }

    static IResult GraphQlError(string message)
        => Results.Content(new JsonObject { ["errors"] = new JsonArray(new JsonObject { ["message"] = message }) }.ToJsonString(), "application/json");

    static string Argument(string query, string name, string valuePattern)
    {
        var match = Regex.Match(query, name + ":\\s*" + valuePattern);
        if (!match.Success)
            throw new FormatException($"argument {name} is missing or malformed");
        return match.Groups[1].Value;
    }

    /// <summary>The next departures from a stop place (estimatedCalls), or null for an unknown id.</summary>
    static JsonObject StationBoard(Data data, string stopId, string query)
    {
        var stop = data.Places.FirstOrDefault(p => p.Id == stopId);
        if (stop is null)
            return null;
        var start = ToLocal(ParseTime(Argument(query, "startTime", "\"([^\"]*)\"")));
        var range = TimeSpan.FromSeconds(int.Parse(Argument(query, "timeRange", "(\\d+)"), CultureInfo.InvariantCulture));
        var count = int.Parse(Argument(query, "numberOfDepartures", "(\\d+)"), CultureInfo.InvariantCulture);

        var calls = Runs(data, start.Date.AddDays(-1), start.Date.AddDays(2))
            .SelectMany(run => run.Calls.Take(run.Calls.Count - 1).Select((call, index) => (run, call, index)))
            .Where(c => c.call.Stop.Id == stopId)
            .Select(c => (c.run, c.call, c.index, Expected: c.call.Aimed.AddMinutes(c.run.Line.Delay)))
            .Where(c => c.Expected >= start && c.Expected <= start + range)
            .OrderBy(c => c.Expected)
            .Take(count)
            .Select(c => (JsonNode)new JsonObject
            {
                ["realtime"] = c.run.Line.Delay != 0,
                ["aimedArrivalTime"] = Iso(c.call.Aimed),
                ["aimedDepartureTime"] = Iso(c.call.Aimed),
                ["expectedArrivalTime"] = Iso(c.Expected),
                ["expectedDepartureTime"] = Iso(c.Expected),
                ["date"] = c.run.Calls[0].Aimed.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                ["forBoarding"] = true,
                ["forAlighting"] = c.index > 0,
                ["destinationDisplay"] = new JsonObject { ["frontText"] = c.run.Calls[^1].Stop.Name },
                ["quay"] = new JsonObject { ["id"] = c.call.Stop.Id.Replace("StopPlace", "Quay") },
                ["serviceJourney"] = new JsonObject
                {
                    ["journeyPattern"] = new JsonObject
                    {
                        ["line"] = new JsonObject
                        {
                            ["id"] = c.run.Line.Id,
                            ["name"] = c.run.Line.Name,
                            ["publicCode"] = c.run.Line.PublicCode,
                            ["transportMode"] = c.run.Line.Mode,
                            ["presentation"] = new JsonObject { ["colour"] = c.run.Line.Colour, ["textColour"] = c.run.Line.TextColour },
                            ["authority"] = new JsonObject { ["name"] = c.run.Line.Authority },
                        }
                    }
                },
            })
            .ToArray();
        return new JsonObject { ["id"] = stop.Id, ["name"] = stop.Name, ["estimatedCalls"] = new JsonArray(calls) };
    }

    /// <summary>An end of a trip: a stop place, or a point with the stop nearest to it.</summary>
    record End(Place Stop, double Lat, double Lon, string Name, bool IsPoint);

    static End ParseEnd(Data data, string query, string name)
    {
        var place = Regex.Match(query, name + ":\\s*\\{\\s*place:\\s*\"((?:[^\"\\\\]|\\\\.)*)\"\\s*\\}");
        if (place.Success)
        {
            var id = Unescape(place.Groups[1].Value);
            var stop = data.Places.FirstOrDefault(p => p.Id == id)
                       ?? throw new FormatException($"{name}: no stop place {id}");
            return new End(stop, stop.Lat, stop.Lon, stop.Name, false);
        }
        var point = Regex.Match(query, name + ":\\s*\\{\\s*coordinates:\\s*\\{\\s*latitude:\\s*(-?[0-9.]+)\\s+longitude:\\s*(-?[0-9.]+)\\s*\\}\\s*\\}");
        if (!point.Success)
            throw new FormatException($"argument {name} is missing or malformed");
        var lat = double.Parse(point.Groups[1].Value, CultureInfo.InvariantCulture);
        var lon = double.Parse(point.Groups[2].Value, CultureInfo.InvariantCulture);
        var nearestStop = data.Places.Where(p => IsOnALine(data, p)).MinBy(p => Metres(lat, lon, p.Lat, p.Lon));
        // A point named by the data (an address at it) keeps that name.
        var named = data.Places.FirstOrDefault(p => Metres(lat, lon, p.Lat, p.Lon) < 50);
        return new End(nearestStop, lat, lon, named?.Name ?? (name == "from" ? "Origin" : "Destination"), true);
    }

    static bool IsOnALine(Data data, Place place) => data.Lines.Any(l => l.Stops.Any(s => s.Stop == place.Id));

    /// <summary>Trip patterns riding one line from the from end's stop to the to end's stop.</summary>
    static JsonObject Trip(Data data, string query)
    {
        var from = ParseEnd(data, query, "from");
        var to = ParseEnd(data, query, "to");
        var arriveBy = Argument(query, "arriveBy", "(true|false)") == "true";
        var count = int.Parse(Argument(query, "numTripPatterns", "(\\d+)"), CultureInfo.InvariantCulture);
        var when = ToLocal(ParseTime(Argument(query, "dateTime", "\"([^\"]*)\"")));

        var walkBefore = from.IsPoint ? WalkMinutes(from.Lat, from.Lon, from.Stop.Lat, from.Stop.Lon) : 0;
        var walkAfter = to.IsPoint ? WalkMinutes(to.Stop.Lat, to.Stop.Lon, to.Lat, to.Lon) : 0;

        if (from.Stop.Id == to.Stop.Id)
            return new JsonObject { ["tripPatterns"] = new JsonArray() };

        var rides = Runs(data, when.Date.AddDays(-1), when.Date.AddDays(2))
                .Select(run => (run, Board: run.Calls.FindIndex(c => c.Stop.Id == from.Stop.Id), Alight: run.Calls.FindIndex(c => c.Stop.Id == to.Stop.Id)))
                .Where(r => r.Board >= 0 && r.Alight > r.Board)
                .Select(r => (r.run, r.Board, r.Alight,
                    Start: r.run.Calls[r.Board].Aimed.AddMinutes(-walkBefore),
                    End: r.run.Calls[r.Alight].Aimed.AddMinutes(r.run.Line.Delay + walkAfter)))
                .ToList();
        var chosen = arriveBy
            ? rides.Where(r => r.End <= when).OrderByDescending(r => r.End).Take(count).OrderBy(r => r.Start).ToList()
            : rides.Where(r => r.Start >= when).OrderBy(r => r.Start).Take(count).ToList();

        var patterns = chosen.Select(r =>
        {
            var legs = new JsonArray();
            double walked = 0;
            var boardAt = r.run.Calls[r.Board];
            var alightAt = r.run.Calls[r.Alight];
            if (from.IsPoint)
            {
                var metres = Metres(from.Lat, from.Lon, from.Stop.Lat, from.Stop.Lon);
                walked += metres;
                legs.Add(WalkLeg(from.Name, from.Lat, from.Lon, from.Stop, boardAt.Aimed.AddMinutes(-walkBefore), boardAt.Aimed, metres, toStop: true));
            }
            legs.Add(RideLeg(r.run, r.Board, r.Alight));
            if (to.IsPoint)
            {
                var metres = Metres(to.Stop.Lat, to.Stop.Lon, to.Lat, to.Lon);
                walked += metres;
                var arrived = alightAt.Aimed.AddMinutes(r.run.Line.Delay);
                legs.Add(WalkLeg(to.Name, to.Lat, to.Lon, to.Stop, arrived, arrived.AddMinutes(walkAfter), metres, toStop: false));
            }
            var start = from.IsPoint ? r.Start : boardAt.Aimed.AddMinutes(r.run.Line.Delay);
            var end = to.IsPoint ? alightAt.Aimed.AddMinutes(r.run.Line.Delay + walkAfter) : alightAt.Aimed.AddMinutes(r.run.Line.Delay);
            return (JsonNode)new JsonObject
            {
                ["startTime"] = Iso(start),
                ["endTime"] = Iso(end),
                ["duration"] = (int)(end - start).TotalSeconds,
                ["walkDistance"] = Math.Round(walked, 1),
                ["legs"] = legs,
            };
        }).ToArray();
        return new JsonObject { ["tripPatterns"] = new JsonArray(patterns) };
    }

    static JsonObject RideLeg(Run run, int board, int alight)
    {
        var line = run.Line;
        var from = run.Calls[board];
        var to = run.Calls[alight];
        double distance = 0;
        for (var i = board; i < alight; i++)
            distance += Metres(run.Calls[i].Stop.Lat, run.Calls[i].Stop.Lon, run.Calls[i + 1].Stop.Lat, run.Calls[i + 1].Stop.Lon);
        var quays = run.Calls.Skip(board + 1).Take(alight - board - 1)
            .Select(c => (JsonNode)new JsonObject { ["name"] = c.Stop.Name, ["latitude"] = c.Stop.Lat, ["longitude"] = c.Stop.Lon })
            .ToArray();
        return new JsonObject
        {
            ["realtime"] = line.Delay != 0,
            ["aimedStartTime"] = Iso(from.Aimed),
            ["expectedStartTime"] = Iso(from.Aimed.AddMinutes(line.Delay)),
            ["aimedEndTime"] = Iso(to.Aimed),
            ["expectedEndTime"] = Iso(to.Aimed.AddMinutes(line.Delay)),
            ["mode"] = line.Mode,
            ["distance"] = Math.Round(distance, 1),
            ["duration"] = (int)(to.Aimed - from.Aimed).TotalSeconds,
            ["intermediateQuays"] = new JsonArray(quays),
            ["situations"] = line.Situations.DeepClone(),
            ["fromPlace"] = PlaceNode(from.Stop.Name, from.Stop.Lat, from.Stop.Lon, from.Stop.Name),
            ["toPlace"] = PlaceNode(to.Stop.Name, to.Stop.Lat, to.Stop.Lon, to.Stop.Name),
            ["line"] = new JsonObject
            {
                ["id"] = line.Id,
                ["name"] = line.Name,
                ["publicCode"] = line.PublicCode,
                ["authority"] = new JsonObject { ["name"] = line.Authority },
            },
        };
    }

    /// <summary>A walk between a point and a stop (toStop: from the point to the stop).</summary>
    static JsonObject WalkLeg(string pointName, double lat, double lon, Place stop, DateTime start, DateTime end, double metres, bool toStop)
    {
        var point = PlaceNode(pointName, lat, lon, null);
        var stopNode = PlaceNode(stop.Name, stop.Lat, stop.Lon, stop.Name);
        return new JsonObject
        {
            ["realtime"] = false,
            ["aimedStartTime"] = Iso(start),
            ["expectedStartTime"] = Iso(start),
            ["aimedEndTime"] = Iso(end),
            ["expectedEndTime"] = Iso(end),
            ["mode"] = "foot",
            ["distance"] = Math.Round(metres, 1),
            ["duration"] = (int)(end - start).TotalSeconds,
            ["intermediateQuays"] = new JsonArray(),
            ["situations"] = new JsonArray(),
            ["fromPlace"] = toStop ? point : stopNode,
            ["toPlace"] = toStop ? stopNode : point,
            ["line"] = null,
        };
    }

    static JsonObject PlaceNode(string name, double lat, double lon, string quay) => new()
    {
        ["name"] = name,
        ["latitude"] = lat,
        ["longitude"] = lon,
        ["quay"] = quay is null ? null : new JsonObject { ["name"] = quay },
    };

    /// <summary>Every run of every line, both ways, leaving its first stop on the days from..until (local time).</summary>
    static IEnumerable<Run> Runs(Data data, DateTime fromDay, DateTime untilDay)
    {
        foreach (var line in data.Lines)
        {
            var total = line.Stops[^1].Minutes;
            var ways = new[]
            {
                line.Stops,
                line.Stops.AsEnumerable().Reverse().Select(s => (s.Stop, Minutes: total - s.Minutes)).ToList(),
            };
            foreach (var way in ways)
            {
                var stops = way.Select(s => (Stop: data.Places.First(p => p.Id == s.Stop), s.Minutes)).ToList();
                for (var day = fromDay; day < untilDay; day = day.AddDays(1))
                    for (var leave = line.First; leave <= line.Last; leave += TimeSpan.FromMinutes(line.Every))
                        yield return new Run(line, stops.Select(s => (s.Stop, day + leave + TimeSpan.FromMinutes(s.Minutes))).ToList());
            }
        }
    }

    // ---- stop search ----

    static IResult Autocomplete(State state, string text)
    {
        var data = Read(state);
        var term = text.Trim();
        var features = data.Places
                .Select(p => (Place: p, Label: $"{p.Name}, {p.Locality}"))
                .Where(p => term.Length > 0 && p.Label.Contains(term, StringComparison.CurrentCultureIgnoreCase))
                .OrderBy(p => p.Place.Name.StartsWith(term, StringComparison.CurrentCultureIgnoreCase) ? 0 : 1)
                .Take(MaxSearchResults)
                .Select(p => (JsonNode)new JsonObject
                {
                    ["type"] = "Feature",
                    ["geometry"] = new JsonObject { ["type"] = "Point", ["coordinates"] = new JsonArray(p.Place.Lon, p.Place.Lat) },
                    ["properties"] = new JsonObject
                    {
                        ["id"] = p.Place.Id,
                        ["name"] = p.Place.Name,
                        ["label"] = p.Label,
                        ["locality"] = p.Place.Locality,
                        ["category"] = p.Place.Category.DeepClone(),
                    },
                })
                .ToArray();
        return Results.Content(new JsonObject { ["type"] = "FeatureCollection", ["features"] = new JsonArray(features) }.ToJsonString(), "application/json");
    }

    // ---- helpers ----

    static string Unescape(string value) => value.Replace("\\\"", "\"").Replace("\\\\", "\\");

    /// <summary>ISO-8601 with an offset; "+0000" (no colon) is taken as well as "+00:00".</summary>
    static DateTimeOffset ParseTime(string text)
    {
        var normalised = Regex.Replace(text, "([+-]\\d{2})(\\d{2})$", "$1:$2");
        if (!DateTimeOffset.TryParse(normalised, CultureInfo.InvariantCulture, DateTimeStyles.None, out var time))
            throw new FormatException($"'{text}' is not a date and time");
        return time;
    }

    static DateTime ToLocal(DateTimeOffset time) => TimeZoneInfo.ConvertTime(time, TimeZoneInfo.Local).DateTime;

    static string Iso(DateTime local)
        => new DateTimeOffset(local, TimeZoneInfo.Local.GetUtcOffset(local)).ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture);

    static int WalkMinutes(double lat1, double lon1, double lat2, double lon2)
        => (int)Math.Ceiling(Metres(lat1, lon1, lat2, lon2) / WalkMetresPerMinute);

    /// <summary>Great-circle distance in metres.</summary>
    static double Metres(double lat1, double lon1, double lat2, double lon2)
    {
        static double Rad(double degrees) => degrees * Math.PI / 180;
        var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2)
                + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lon2 - lon1) / 2), 2);
        return 2 * 6371000 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
    }
}

// Stand-in for the Optimizely SDK (namespaces OptimizelySDK, OptimizelySDK.Entity; not served by any
// registry here): a plain stand-in for the feature-flag service. Nothing is fetched from Optimizely.
//
// Decisions come from a JSON datafile whose path the environment variable OPTIMIZELY_DATAFILE names,
// read by OptimizelyFactory.NewDefaultInstance:
//
//   { "welnovel": { "enabled": true, "variationKey": "on" }, "someFlag": { "enabled": false, "variationKey": "off" } }
//
// The same answer is given to every user, whatever the attributes. A flag the file does not name,
// and every flag when the variable is unset or the file is missing, is decided disabled with a null
// VariationKey, as the real SDK answers without its datafile. TrackEvent keeps each event in memory
// (Optimizely.TrackedEvents) and writes one line to the debug log.
using System.Diagnostics;
using System.Text.Json;
using OptimizelySDK.Entity;

namespace OptimizelySDK
{
    public static class OptimizelyFactory
    {
        public static Optimizely NewDefaultInstance(string sdkKey) => new(sdkKey, Optimizely.ReadDatafile(Environment.GetEnvironmentVariable("OPTIMIZELY_DATAFILE")));
    }

    public sealed record TrackedOptimizelyEvent(string EventKey, string UserId, IReadOnlyDictionary<string, object> Attributes);

    public class Optimizely
    {
        private static readonly List<TrackedOptimizelyEvent> trackedEvents = new();
        private readonly IReadOnlyDictionary<string, OptimizelyDecision> _flags;

        internal Optimizely(string sdkKey, IReadOnlyDictionary<string, OptimizelyDecision> flags)
        {
            SdkKey = sdkKey;
            _flags = flags;
        }

        public string SdkKey { get; }

        /// <summary>Every event tracked so far by any user context, oldest first (a copy).</summary>
        public static IReadOnlyList<TrackedOptimizelyEvent> TrackedEvents
        {
            get
            {
                lock (trackedEvents)
                    return trackedEvents.ToList();
            }
        }

        public OptimizelyUserContext CreateUserContext(string userId, UserAttributes userAttributes = null) =>
            new(this, userId, userAttributes);

        internal OptimizelyDecision Decide(string key) =>
            key != null && _flags.TryGetValue(key, out var decision) ? decision : new OptimizelyDecision(key, false, null);

        internal static void Track(TrackedOptimizelyEvent trackedEvent)
        {
            lock (trackedEvents)
                trackedEvents.Add(trackedEvent);
            Debug.WriteLine($"[Optimizely] {trackedEvent.EventKey} user='{trackedEvent.UserId}'");
        }

        internal static IReadOnlyDictionary<string, OptimizelyDecision> ReadDatafile(string path)
        {
            var flags = new Dictionary<string, OptimizelyDecision>();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return flags;
            using var document = JsonDocument.Parse(File.ReadAllText(path));
            foreach (var flag in document.RootElement.EnumerateObject())
            {
                var enabled = flag.Value.TryGetProperty("enabled", out var e) && e.ValueKind == JsonValueKind.True;
                var variation = flag.Value.TryGetProperty("variationKey", out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
                flags[flag.Name] = new OptimizelyDecision(flag.Name, enabled, variation);
            }
            return flags;
        }
    }

    public class OptimizelyUserContext
    {
        private readonly Optimizely _optimizely;
        private readonly Dictionary<string, object> _attributes;

        internal OptimizelyUserContext(Optimizely optimizely, string userId, UserAttributes attributes)
        {
            _optimizely = optimizely;
            UserId = userId;
            _attributes = new Dictionary<string, object>(attributes ?? new UserAttributes());
        }

        public string UserId { get; }

        public IReadOnlyDictionary<string, object> Attributes => _attributes;

        public void SetAttribute(string key, object value) => _attributes[key] = value;

        public OptimizelyDecision Decide(string key) => _optimizely.Decide(key);

        public void TrackEvent(string eventName) =>
            Optimizely.Track(new TrackedOptimizelyEvent(eventName, UserId, new Dictionary<string, object>(_attributes)));
    }

    public class OptimizelyDecision
    {
        public OptimizelyDecision(string flagKey, bool enabled, string variationKey)
        {
            FlagKey = flagKey;
            Enabled = enabled;
            VariationKey = variationKey;
        }

        public string FlagKey { get; }
        public bool Enabled { get; }
        public string VariationKey { get; }
    }
}

namespace OptimizelySDK.Entity
{
    public class UserAttributes : Dictionary<string, object>
    {
    }
}

// Stand-in for Microsoft.AppCenter, Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes
// (not served by any registry here): a plain stand-in for the analytics service. Nothing is sent;
// AppCenter.Start records the services started, Analytics.TrackEvent and Crashes.TrackError keep
// each event or error in memory (Analytics.Events, Crashes.Errors; a test may read or Clear() them)
// and write one line to the debug log.
using System.Diagnostics;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static bool Configured { get; private set; }

        public static IReadOnlyList<Type> StartedServices { get; private set; } = Array.Empty<Type>();

        public static void Start(string appSecret, params Type[] services)
        {
            Configured = true;
            StartedServices = services ?? Array.Empty<Type>();
            Debug.WriteLine($"[AppCenter] Start {string.Join(", ", StartedServices.Select(s => s.Name))}");
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public sealed record TrackedEvent(string Name, IReadOnlyDictionary<string, string> Properties, DateTimeOffset Time);

    public static class Analytics
    {
        private static readonly List<TrackedEvent> events = new();

        /// <summary>Every event tracked so far, oldest first (a copy).</summary>
        public static IReadOnlyList<TrackedEvent> Events
        {
            get
            {
                lock (events)
                    return events.ToList();
            }
        }

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            var copy = new Dictionary<string, string>(properties ?? new Dictionary<string, string>());
            lock (events)
                events.Add(new TrackedEvent(name, copy, DateTimeOffset.Now));
            Debug.WriteLine($"[Analytics] {name} {string.Join(", ", copy.Select(p => $"{p.Key}={p.Value}"))}");
        }

        public static void Clear()
        {
            lock (events)
                events.Clear();
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public sealed record TrackedError(Exception Exception, IReadOnlyDictionary<string, string> Properties, DateTimeOffset Time);

    public static class Crashes
    {
        private static readonly List<TrackedError> errors = new();

        /// <summary>Every error tracked so far, oldest first (a copy).</summary>
        public static IReadOnlyList<TrackedError> Errors
        {
            get
            {
                lock (errors)
                    return errors.ToList();
            }
        }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            var copy = new Dictionary<string, string>(properties ?? new Dictionary<string, string>());
            lock (errors)
                errors.Add(new TrackedError(exception, copy, DateTimeOffset.Now));
            Debug.WriteLine($"[Crashes] {exception?.GetType().Name}: {exception?.Message} {string.Join(", ", copy.Select(p => $"{p.Key}={p.Value}"))}");
        }

        public static void Clear()
        {
            lock (errors)
                errors.Clear();
        }
    }
}

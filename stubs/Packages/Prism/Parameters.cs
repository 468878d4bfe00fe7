// Stand-in for Prism.Maui's parameter types (not served by any registry here):
// Prism.Common.IParameters/ParametersBase, Prism.Navigation.INavigationParameters/NavigationParameters
// and Prism.Dialogs.IDialogParameters/DialogParameters. GetNavigationMode() is a member here, not an
// extension, because a page model calls it on Prism.Navigation.INavigationParameters written out in
// full, without importing Prism.Navigation.
// A key may appear more than once (a query such as "?createTab=A&createTab=B"); the indexer and
// GetValue<T> give the first value. GetValue<T> gives default(T) when the key is absent and converts
// simple values (e.g. the string "true" to bool, "3" to int, a name to an enum).
using System.Collections;
using System.Globalization;
using Prism.Navigation;

namespace Prism.Common
{
    public interface IParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);
        bool ContainsKey(string key);
        int Count { get; }
        IEnumerable<string> Keys { get; }
        object this[string key] { get; }
        T GetValue<T>(string key);
        IEnumerable<T> GetValues<T>(string key);
        bool TryGetValue<T>(string key, out T value);
    }

    public abstract class ParametersBase : IParameters
    {
        private readonly List<KeyValuePair<string, object>> _entries = new();

        protected ParametersBase()
        {
        }

        /// <summary>Reads a query such as "a=1&amp;b=x" (a leading '?' is skipped).</summary>
        protected ParametersBase(string query)
        {
            if (string.IsNullOrWhiteSpace(query))
                return;
            foreach (var pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var at = pair.IndexOf('=');
                var key = Uri.UnescapeDataString(at < 0 ? pair : pair[..at]);
                var value = at < 0 ? string.Empty : Uri.UnescapeDataString(pair[(at + 1)..]);
                Add(key, value);
            }
        }

        public object this[string key] => _entries.FirstOrDefault(e => e.Key == key).Value;

        public int Count => _entries.Count;

        public IEnumerable<string> Keys => _entries.Select(e => e.Key).Distinct().ToList();

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => _entries.Any(e => e.Key == key);

        public T GetValue<T>(string key) => TryGetValue<T>(key, out var value) ? value : default;

        public IEnumerable<T> GetValues<T>(string key)
        {
            var values = new List<T>();
            foreach (var entry in _entries.Where(e => e.Key == key))
            {
                if (TryConvert<T>(entry.Value, out var value))
                    values.Add(value);
            }
            return values;
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            foreach (var entry in _entries)
            {
                if (entry.Key == key)
                    return TryConvert(entry.Value, out value);
            }
            value = default;
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal static bool TryConvert<T>(object source, out T value)
        {
            value = default;
            if (source is T typed)
            {
                value = typed;
                return true;
            }
            if (source == null)
                return !typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null;

            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                if (target.IsEnum)
                {
                    value = (T)(source is string text ? Enum.Parse(target, text, true) : Enum.ToObject(target, source));
                    return true;
                }
                if (source is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                {
                    value = (T)Convert.ChangeType(source, target, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException)
            {
            }
            return false;
        }
    }
}

namespace Prism.Navigation
{
    using Prism.Common;

    public enum NavigationMode
    {
        Back,
        New,
        Forward,
        Refresh,
    }

    public interface INavigationParameters : IParameters
    {
        /// <summary>New for a page navigated to, Back for a page returned to.</summary>
        NavigationMode GetNavigationMode();
    }

    public class NavigationParameters : ParametersBase, INavigationParameters
    {
        public NavigationParameters()
        {
        }

        public NavigationParameters(string query) : base(query)
        {
        }

        /// <summary>Set by the navigation service for the page it hands the parameters to.</summary>
        internal NavigationMode Mode { get; set; } = NavigationMode.New;

        public NavigationMode GetNavigationMode() => Mode;
    }
}

namespace Prism.Dialogs
{
    using Prism.Common;

    public interface IDialogParameters : IParameters
    {
    }

    public class DialogParameters : ParametersBase, IDialogParameters
    {
    }
}

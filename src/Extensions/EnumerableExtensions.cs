using System.Collections;

namespace IxdaLix.Extensions
{
    /// <summary>
    /// Null-tolerant collection helpers.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Any() that gives false for a null sequence instead of throwing.
        /// </summary>
        public static bool AnyWithNullCheck<T>(this IEnumerable<T> source)
        {
            return source != null && source.Any();
        }

        /// <summary>
        /// True for a null or empty sequence.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return !source.AnyWithNullCheck();
        }

        /// <summary>
        /// The sequence itself, or an empty one when it is null.
        /// </summary>
        public static IEnumerable<T> OrEmptyIfNull<T>(this IEnumerable<T> source)
        {
            return source ?? Enumerable.Empty<T>();
        }

        /// <summary>
        /// The list itself, or a new empty list when it is null, so list members (Clear, Add) stay
        /// callable.
        /// </summary>
        public static List<T> OrEmptyIfNull<T>(this List<T> source)
        {
            return source ?? new List<T>();
        }

        /// <summary>
        /// Runs the action on every item, e.g. of an ObservableCollection; a null sequence does
        /// nothing.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            if (source == null)
            {
                return;
            }

            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// Count of a non-generic sequence such as ItemsView.ItemsSource; null gives 0.
        /// </summary>
        public static int Count(this IEnumerable source)
        {
            if (source == null)
            {
                return 0;
            }

            if (source is ICollection collection)
            {
                return collection.Count;
            }

            int count = 0;
            var enumerator = source.GetEnumerator();
            while (enumerator.MoveNext())
            {
                count++;
            }

            return count;
        }
    }
}

// Stand-in for small parts of CommunityToolkit.Maui (not served by any registry here):
// UseMauiCommunityToolkit() on MauiAppBuilder (nothing to set up here), CommunityToolkit.Maui.Core's
// ExpandedChangedEventArgs (the Expander event argument MyParkingsPage.cs names) and
// CommunityToolkit.Maui.Core.Extensions' ToObservableCollection.
using System.Collections.ObjectModel;

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Core
{
    public class ExpandedChangedEventArgs : EventArgs
    {
        public ExpandedChangedEventArgs(bool isExpanded) => IsExpanded = isExpanded;

        public bool IsExpanded { get; }
    }
}

namespace CommunityToolkit.Maui.Core.Extensions
{
    public static class ObservableCollectionExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source) => new(source);
    }
}

using System.Collections.Specialized;
using IxdaLix.Resources.Strings;
using Microsoft.Maui.Controls;

namespace IxdaLix.Pages
{
    /// <summary>
    /// The app's root: the airport, my travels and the profile, each tab in its own navigation page.
    /// </summary>
    public class TabbedRootPage : TabbedPage
    {
        protected override void OnPagesChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnPagesChanged(e);

            string[] titles = { Strings.Menu_Home, Strings.Menu_MyTravels, Strings.Menu_Profile };
            for (var i = 0; i < Children.Count && i < titles.Length; i++)
                Children[i].Title = titles[i];
        }
    }
}

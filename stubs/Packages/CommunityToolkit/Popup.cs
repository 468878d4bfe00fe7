// Stand-in for CommunityToolkit.Maui's popup (not served by any registry here):
// CommunityToolkit.Maui.Views.Popup, the page.ShowPopup/ShowPopupAsync extensions, and the
// xmlns "http://schemas.microsoft.com/dotnet/2022/maui/toolkit" that XAML roots "toolkit:Popup" use.
//
// A shown popup is the Content of a PopupPage (a ContentPage) pushed with Navigation.PushModalAsync
// on the given page, so the screen shows it on top as a modal page. Close(result) pops that page
// and completes ShowPopupAsync's task with the result. The phone's back button on a PopupPage
// counts as tapping outside the popup: it calls OnDismissedByTappingOutsideOfPopup (whose base
// closes the popup with null) and closes the popup with null if it is still open.
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]

namespace CommunityToolkit.Maui.Views
{
    public class Popup : ContentView
    {
        private TaskCompletionSource<object> _result;

        /// <summary>The modal page showing this popup, null when it is not shown.</summary>
        public PopupPage PopupPage { get; private set; }

        /// <summary>Closes the popup; ShowPopupAsync's task completes with <paramref name="result"/>.</summary>
        public void Close(object result = null)
        {
            var page = PopupPage;
            var pending = _result;
            PopupPage = null;
            _result = null;
            if (page != null)
            {
                var navigation = page.Navigation;
                if (navigation.ModalStack.Count > 0 && ReferenceEquals(navigation.ModalStack[^1], page))
                    _ = PopAsync(navigation);
                page.Content = null;
            }
            pending?.TrySetResult(result);
        }

        /// <summary>Called when the user dismisses the popup from outside (here: the back button).</summary>
        protected virtual Task OnDismissedByTappingOutsideOfPopup(CancellationToken token = default)
        {
            Close(null);
            return Task.CompletedTask;
        }

        internal async Task DismissFromOutside()
        {
            await OnDismissedByTappingOutsideOfPopup();
            if (PopupPage != null)
                Close(null);
        }

        internal Task<object> Show(Page page)
        {
            if (PopupPage != null)
                throw new InvalidOperationException("The popup is already shown.");
            _result = new TaskCompletionSource<object>();
            PopupPage = new PopupPage(this);
            var shown = _result.Task;
            _ = PushAsync(page.Navigation, PopupPage);
            return shown;
        }

        private async Task PushAsync(INavigation navigation, PopupPage popupPage)
        {
            try
            {
                await navigation.PushModalAsync(popupPage, false);
            }
            catch (Exception ex)
            {
                PopupPage = null;
                _result?.TrySetException(ex);
                _result = null;
            }
        }

        private static async Task PopAsync(INavigation navigation)
        {
            try
            {
                await navigation.PopModalAsync(false);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"[Popup] closing failed: {ex}");
            }
        }
    }

    /// <summary>The modal page a shown popup sits on.</summary>
    public class PopupPage : ContentPage
    {
        public PopupPage(Popup popup)
        {
            Popup = popup;
            Content = popup;
        }

        public Popup Popup { get; }

        protected override bool OnBackButtonPressed()
        {
            _ = Popup.DismissFromOutside();
            return true;
        }
    }

    public static class PopupExtensions
    {
        /// <summary>Shows the popup on top of <paramref name="page"/>.</summary>
        public static void ShowPopup(this Page page, Popup popup) => _ = popup.Show(page);

        /// <summary>Shows the popup on top of <paramref name="page"/>; the task gives the result it is closed with.</summary>
        public static Task<object> ShowPopupAsync(this Page page, Popup popup) => popup.Show(page);
    }
}

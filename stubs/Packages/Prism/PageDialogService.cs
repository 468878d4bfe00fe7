// Stand-in for Prism.Maui's page dialog service (not served by any registry here):
// Prism.Services.IPageDialogService and PageDialogService, registered by UsePrism.
//
// An alert or action sheet is shown on the page the user sees (Application.Current.Windows[0]: the
// top modal page, else the current page of the tabbed/navigation root) by calling
// DialogHost.Present(page, title, message, buttons), which the phone stand-in sets. Buttons: an
// alert is [cancel] or [accept, cancel]; an action sheet is [destruction (if not null), ...buttons,
// cancel (if not null)]. Present returns the chosen button's text (null = dismissed). Where Present
// is null the page's own DisplayAlertAsync/DisplayActionSheetAsync is used.
using Prism.Navigation;

namespace Prism.Services
{
    public delegate Task<string> DialogPresenter(Page page, string title, string message, string[] buttons);

    public static class DialogHost
    {
        public static DialogPresenter Present { get; set; }
    }

    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);

        /// <summary>True when the accept button was chosen.</summary>
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        /// <summary>The chosen button's text, null when dismissed.</summary>
        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);
    }

    public class PageDialogService : IPageDialogService
    {
        public async Task DisplayAlertAsync(string title, string message, string cancelButton)
        {
            var page = CurrentPage();
            if (DialogHost.Present is DialogPresenter present)
                await present(page, title, message, new[] { cancelButton });
            else if (page != null)
                await page.DisplayAlertAsync(title, message, cancelButton);
        }

        public async Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
        {
            var page = CurrentPage();
            if (DialogHost.Present is DialogPresenter present)
            {
                var chosen = await present(page, title, message, new[] { acceptButton, cancelButton });
                return chosen != null && chosen == acceptButton;
            }
            return page != null && await page.DisplayAlertAsync(title, message, acceptButton, cancelButton);
        }

        public async Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons)
        {
            var page = CurrentPage();
            if (DialogHost.Present is DialogPresenter present)
            {
                var buttons = new List<string>();
                if (destroyButton != null)
                    buttons.Add(destroyButton);
                buttons.AddRange(otherButtons ?? Array.Empty<string>());
                if (cancelButton != null)
                    buttons.Add(cancelButton);
                return await present(page, title, null, buttons.ToArray());
            }
            return page == null ? null : await page.DisplayActionSheetAsync(title, cancelButton, destroyButton, otherButtons);
        }

        private static Page CurrentPage() =>
            PageNavigationService.GetCurrentPage(Application.Current?.Windows.FirstOrDefault());
    }
}

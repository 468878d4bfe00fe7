using CommunityToolkit.Maui.Views;
using Prism.Dialogs;

namespace IxdaLix.Services;

/// <summary>
/// Shows popups on top of the page the user sees; a popup closes with the dialog parameters its
/// model raises RequestClose with (null when dismissed from outside).
/// </summary>
public class PopupService : IPopupService
{
    public async Task<IDialogParameters> ShowPopupAsync(Popup popup)
    {
        return await TopPage().ShowPopupAsync(popup) as IDialogParameters;
    }

    public async void ShowPopup(Popup popup, Action<IDialogParameters> callback)
    {
        callback?.Invoke(await ShowPopupAsync(popup));
    }

    public void ShowPopup(Popup popup)
    {
        TopPage().ShowPopup(popup);
    }

    private static Page TopPage()
    {
        var page = Application.Current?.Windows.FirstOrDefault()?.Page;
        return page?.Navigation.ModalStack.LastOrDefault() ?? page;
    }
}

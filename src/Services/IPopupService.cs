/*
 * Shows CommunityToolkit popups three ways: awaited for dialog parameters, with a parameters
 * callback, or fire-and-forget.
 */
using CommunityToolkit.Maui.Views;
using Prism.Dialogs;

namespace IxdaLix.Services
{
	public interface IPopupService
	{
		Task<IDialogParameters> ShowPopupAsync(Popup popup);

		void ShowPopup(Popup popup, Action<IDialogParameters> callback);

		void ShowPopup(Popup popup);
	}
}

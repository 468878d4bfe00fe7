/*
 * Code-behind for a popup whose close handler dismisses it without a result.
 */
using CommunityToolkit.Maui.Views;

namespace IxdaLix.Popups;

public partial class WelnovelAnswersPopupPage : Popup
{
	public WelnovelAnswersPopupPage()
	{
        InitializeComponent();
    }

    private void OnClose(object sender, EventArgs e)
    {
        Close();
    }
}

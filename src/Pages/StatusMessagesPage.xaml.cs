/*
 * Code-behind for a XAML page whose constructor only builds the layout declared in its markup.
 */
using IxdaLix.Pages.Base;
using IxdaLix.Services.Models;

namespace IxdaLix.Pages;

public partial class StatusMessagesPage : BaseContentPage
{
    public StatusMessagesPage()
	{
		InitializeComponent();
	}
}

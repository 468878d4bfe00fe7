/*
 * Page code-behind that builds its XAML layout and moves input focus to the picker when
 * Handle_Tapped fires.
 */
using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;

namespace IxdaLix.Pages;

public partial class UserInfoParkingPage : BaseContentPage
{	
	public UserInfoParkingPage()
    {
		InitializeComponent();
	}

	private void Handle_Tapped(object sender, EventArgs e)
	{
		picker.Focus();
	}
}

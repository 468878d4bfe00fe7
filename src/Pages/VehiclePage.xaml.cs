/*
 * Code-behind for a page whose layout is declared in its XAML markup.
 */
using IxdaLix.Constants;
using IxdaLix.Pages.Base;
using CommunityToolkit.Mvvm.Input;

namespace IxdaLix.Pages;

public partial class VehiclePage : BaseContentPage
{
	public VehiclePage()
	{
		// Builds the XAML-declared controls, so this must run before using them.
		InitializeComponent();
	}
}

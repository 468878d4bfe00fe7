/*
 * Builds the page's controls, blanks the injected view model's error text, then makes that view
 * model the page's binding context.
 */
using IxdaLix.Services.Interfaces;
using IxdaLix.Services;
using IxdaLix.ViewModels;
using IxdaLix.Styles;
using IxdaLix.ViewModels.Bookings;
using IxdaLix.Pages.Base;
using IxdaLix.ViewModels.ParkingBooking;

namespace IxdaLix.Pages;

public partial class MyParkingsPage : BaseContentPage
{
	public MyParkingsPage(MyParkingsPageModel viewModel)
	{
		InitializeComponent();
		// Cleared before binding, so the page starts without any error text the view model already
		// held.
		viewModel.ErrorMessage = String.Empty;
		this.BindingContext = viewModel;
	}
}

/*
 * Runs a web view that shows a payment terminal page and reacts when that view reaches a fixed
 * return address. Initialize takes one of two navigation DTOs. The parking DTO also fills the
 * token, vehicle, product and discount fields, and is kept whole for building later parameters.
 * The Navigating command watches each URL. When a URL contains the return address,
 * CheckResponseParking reads the status from it. A Paid status is confirmed through the parking
 * service. Cancel, error or a failed confirmation goes back, and the error cases pass resume data.
 * A success sets profile flags, sends a message and opens the receipt page.
 */
using System.Collections.Specialized;
using System.Web;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Pages.Base;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels.Profile;
using Prism.Common;
using Prism.Navigation;

namespace IxdaLix.Pages;

public partial class NetsPageModel : BaseContentPageModel
{
	/// <summary>
	/// Carries the terminal page address and IATA code for flows outside parking; only those two
	/// properties are read here.
	/// </summary>
	internal sealed class NetsPageDTO
	{
		public string? TransactionId { get; set; }

		public string? TerminalUrl { get; set; }

		public string? Iata { get; set; }
	}

	/// <summary>
	/// Carries the full parking booking. It is stored as failedNetsPaymentDTO, so both the receipt
	/// parameters and the resume parameters are built from it.
	/// </summary>
	internal sealed class NetsPageParkingDTO
	{
		public string? TransactionId { get; set; }

		public string? TerminalUrl { get; set; }

		public string? Iata { get; set; }

		public string? Token { get; set; }

		public string? VehicelRegNumber { get; set; }

		public string? Product { get; set; }
		
		public string? DiscountCode { get; set; }

		public string? FirstName { get; set; }

		public string? LastName { get; set; }

		public string? Email { get; set; }

		public string? PhoneNumber { get; set; }

		public string? TotalAmount { get; set; }

		public string? ChangeReference { get; set; }

		public Parking? Parking { get; set; }

		public List<Extra>? Extras { get; set; }

		public CreditCardViewModel? SelectedCard { get; set; }

		public DateTime FromDate { get; set; }

		public DateTime ToDate { get; set; }

		public bool NewParking { get; set; }
	}

	private readonly IParkingService _parkingService;
	private readonly IProfileCore _profileCore;

	/// <summary>
	/// Set only when the parking DTO arrives. It picks which profile status flag is raised and
	/// whether the receipt page is opened after success.
	/// </summary>
	private bool parkingContext;
	/// <summary>
	/// When false, the confirmation is sent as an amend. It also decides whether analytics events
	/// are tracked.
	/// </summary>
	private bool newParkimg;

	private string? iata;
	private string? url;
	private string? token;
	private string? vehicleRegNumber;
	private string? product;
	private string? discountCode;
	/// <summary>
	/// The stored parking DTO, which supplies extras, price, contact and date fields to both the
	/// success and the failure parameters.
	/// </summary>
	private NetsPageParkingDTO? failedNetsPaymentDTO;

	[ObservableProperty]
	private string _source = null!;

	[ObservableProperty]
	private bool _showBackButton;

	[ObservableProperty]
	private bool _showWorkingOnItMessage;

	[ObservableProperty]
	private bool _webViewIsVisible;

	public NetsPageModel(
		IParkingService parkingService,
		IProfileCore profileCore,
		INavigationService navigationService,
		IOptimizelyService optimizelyService
	) : base(navigationService, optimizelyService)
	{
		_parkingService = parkingService;
		_profileCore = profileCore;
	}

	public override void Initialize(INavigationParameters parameters)
	{
		base.Initialize(parameters);

		// Navigating from EV or extensions that don't relates with Parking
		NetsPageDTO? netsPageDTO = parameters.GetValue<NetsPageDTO>(Constants.NavParamKey.NetsPageDTO);
		// The generic DTO is checked first, so if both keys were present the parking fields would
		// stay unset.
		if (netsPageDTO is not null)
		{
			Source = netsPageDTO.TerminalUrl;
			iata = netsPageDTO.Iata;

			// Busy stays true until the Navigated command clears it after the page loads.
			ShowBackButton = IsBusy = true;
			return;
		}

		// Navigating from Parking
		NetsPageParkingDTO? netsPageParkingDTO = parameters.GetValue<NetsPageParkingDTO>(Constants.NavParamKey.NetsPageParkingDTO);
		if (netsPageParkingDTO is not null)
		{
			Source = netsPageParkingDTO.TerminalUrl;
			iata = netsPageParkingDTO.Iata;

			token = netsPageParkingDTO.Token;
			vehicleRegNumber = netsPageParkingDTO.VehicelRegNumber;
			product = netsPageParkingDTO.Product;
			discountCode = netsPageParkingDTO.DiscountCode;
			newParkimg = netsPageParkingDTO.NewParking;

			parkingContext = true;
			failedNetsPaymentDTO = netsPageParkingDTO;

			ShowBackButton = IsBusy = true;
			// Placed after newParkimg is assigned, because TrackBookParkingEvent reads that field
			// to decide whether to track.
			TrackBookParkingEvent(AppCenterEventCategory.NetsNewParkning);
			return;
		}

		// With neither DTO, Source is never set and only the general error is shown.
		ErrorMessage = Strings.Error_General;
		ShowBackButton = IsBusy = true;
	}

	public override void PageAppearing(string pageName)
	{
		base.PageAppearing(pageName);
	}

	[RelayCommand]
	private async Task Navigating(WebNavigatingEventArgs arg)
	{
		// Each navigation marks the page busy again; Navigated clears it once loading ends.
		IsBusy = ShowBackButton = true;
		if (arg?.Url is not null)
		{
			url = arg.Url;

			// The return address is found by substring match, and the status check runs for every
			// navigating event whose URL contains it.
			if (url.Contains("https://i-am-coming-back-from-parking-payment.com"))
				await CheckResponseParking(url);
		}
	}

	private async Task CheckResponseParking(string urlparam)
	{
		// Payment is cancel
		if (urlparam.Contains("status=Cancel"))
		{
			await _navigationService.GoBackAsync();
			return;
		}

		// Payment failed in NETS level
		if (urlparam.Contains("status=error") || urlparam.Contains("status=Error"))
		{
			await _navigationService.GoBackAsync(ConfirmationFailedParkingNavParam());		
			return;
		}

		// Payment is confirm
		ConfirmedParking? confirmedParking = default;
		// Status checks are case-sensitive substring matches taken in order: Cancel, then error or
		// Error, then Paid. Any other status, for example status=Pending, leaves confirmedParking
		// null and falls into the confirmation-failed path with the general error text.
		if (urlparam.Contains("status=Paid"))
		{
			// Query values missing from the URL come back as null from Get and are passed on
			// unchanged.
			NameValueCollection QueryStringCollection = HttpUtility.ParseQueryString(new Uri(urlparam).Query);
			ConfirmAeroParkingDTO confirmAeroParkingDTO = new ConfirmAeroParkingDTO
			{
				AccessToken = token,
				ApiKey = QueryStringCollection.Get("apiKey"),
				CarPark = QueryStringCollection.Get("carPark"),
				Created = QueryStringCollection.Get("created"),
				Hash = QueryStringCollection.Get("hash"),
				Reference = QueryStringCollection.Get("reference"),
				Status = QueryStringCollection.Get("status"),
			};

			// A booking that is not new is confirmed as an amend of an existing parking.
			if (newParkimg is false)
				confirmAeroParkingDTO.ConfirmIsAmend = true;

			confirmedParking = await _parkingService.ConfirmParking(confirmAeroParkingDTO);
		}

		// confirmedParking is null -> CONFIRMATION FAILED
		if (confirmedParking is null)
		{
			await _navigationService.GoBackAsync(ConfirmationFailedParkingNavParam());			
			return;
		}

		// confirmedParking.ErrorMessage isnt null nor empty -> CONFIRMATION FAILED
		if (confirmedParking.ErrorMessage.IsPresent())
		{
			await _navigationService.GoBackAsync(ConfirmationFailedParkingNavParam(confirmedParking.ErrorMessage));			
			return;
		}

		await SendStatusMsgAndNavigate(confirmedParking);
	}

	/// <summary>
	/// The price comes from the stored DTO's parking, not from the confirmed parking.
	/// </summary>
	private NavigationParameters ConfirmedParkingNavParam(ConfirmedParking? parking)
	{
		NavigationParameters navigationParameters = new NavigationParameters();
		navigationParameters.Add(Constants.NavParamKey.ParkingReceiptPageDTO, new ParkingResumeReceiptPageModel.ParkingReceiptPageDTO
		{
			Parking = parking,
			VehicleRegNumber = vehicleRegNumber,
			Product = product,
			Extras = failedNetsPaymentDTO!.Extras,
			ParkingPrice = failedNetsPaymentDTO.Parking!.Price,
			ChangeReference = failedNetsPaymentDTO.ChangeReference,
		});
		return navigationParameters;
	}

	/// <summary>
	/// Rebuilds everything the resume page needs to retry payment. NetsErrorMsg falls back to the
	/// general error string when no error text is present.
	/// </summary>
	private NavigationParameters ConfirmationFailedParkingNavParam(string? error = null)
	{
		NavigationParameters navigationParameters = new NavigationParameters();
		navigationParameters.Add(Constants.NavParamKey.ParkingResumePageDTO, new ParkingResumeReceiptPageModel.ParkingResumePageDTO
		{
			Iata = failedNetsPaymentDTO!.Iata,
			Token = failedNetsPaymentDTO.Token,
			VehicleRegisterNumber = failedNetsPaymentDTO.VehicelRegNumber,
			FirstName = failedNetsPaymentDTO.FirstName,
			LastName = failedNetsPaymentDTO.LastName,
			Email = failedNetsPaymentDTO.Email,
			PhoneNumber = failedNetsPaymentDTO.PhoneNumber,
			TotalAmount = failedNetsPaymentDTO.TotalAmount,
			Parking = failedNetsPaymentDTO.Parking,
			Extras = failedNetsPaymentDTO.Extras,
			SelectedCard = failedNetsPaymentDTO.SelectedCard,
			FromDate = failedNetsPaymentDTO.FromDate,
			ToDate = failedNetsPaymentDTO.ToDate,
			DiscountCode = discountCode,
			ChangeReference = failedNetsPaymentDTO.ChangeReference,
			NetsErrorMsg = error.IsPresent() ? error! : Strings.Error_General,
		});
		return navigationParameters;
	}

	[RelayCommand]
	private void Navigated()
	{
		IsBusy = false;

		// The web view is shown only for pages other than the return address, and the back button
		// is shown only while the view is hidden.
		WebViewIsVisible = url!.Contains("https://i-am-coming-back-from-parking-payment.com") is false;
		ShowBackButton = !WebViewIsVisible;
	}

	/// <summary>
	/// Busy is cleared first. Profile flags and the message are only sent for a logged-in user, and
	/// the message carries this page model under the ProfileTabChangeIcon key.
	/// </summary>
	private async Task SendStatusMsgAndNavigate(ConfirmedParking? confirmedParking = default)
	{
		IsBusy = false;
		if (_profileCore.IsUserLoggedIn())
		{
			if (parkingContext)
				Settings.NewParkingStatusProfile = true;
			else
				Settings.NewEvStatusProfile = true;

			WeakReferenceMessenger.Default.Send(this, MessageKey.ProfileTabChangeIcon);
		}

		// Outside the parking context, nothing navigates after success.
		if (parkingContext)
			await _navigationService.NavigateAsync(
				Constants.PageName.ParkingResumeReceiptPage ?? "",
				ConfirmedParkingNavParam(confirmedParking));
	}

	/// <summary>
	/// Tracks only for new parkings and sends the stored IATA code with the event.
	/// </summary>
	private void TrackBookParkingEvent(string eventToTrack)
	{
		if (newParkimg)
			AppCenterAnalytics.TrackEventBookParking(eventToTrack, iata);
	}
}

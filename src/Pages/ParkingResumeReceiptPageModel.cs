/*
 * Backs a page that shows either a summary of a parking booking before payment or its receipt
 * afterwards. Initialize picks the mode from whichever DTO arrives in the navigation parameters.
 * SetupParkingResumeData or SetupParkingReceiptData then copies that DTO into observable
 * properties and private fields, and OnNavigatedTo reapplies summary data when the user comes back
 * to the page. The pay command runs RegisterParking, which reserves a new booking or amends one
 * when a change reference is present. It then forwards to the payment page through
 * PayParkingNavParam, or confirms a no-payment amendment and switches this same page into receipt
 * mode. Computed row heights collapse layout rows to zero when their data is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels.ParkingBooking;
using IxdaLix.ViewModels.Profile;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Prism.Ioc;
using Prism.Navigation;

namespace IxdaLix.Pages
{
    public partial class ParkingResumeReceiptPageModel : ParkingBasePageModel
    {
        /// <summary>
        /// Payload that opens the page in summary mode and carries everything RegisterParking later
        /// sends. An absent ChangeReference marks a new booking; a present one marks an amendment
        /// of an existing booking.
        /// </summary>
        internal class ParkingResumePageDTO
        {
            public Parking Parking { get; set; }
            public List<Extra> Extras { get; set; }
            public CreditCardViewModel SelectedCard { get; set; }
            public bool SavePayment { get; set; }
            public DateTime FromDate { get; set; }
            public DateTime ToDate { get; set; }
            public string TotalAmount { get; set; }
            public string Token { get; set; }
            public string Iata { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Email { get; set; }
            public string VehicleRegisterNumber { get; set; }
            public string PhoneNumber { get; set; }
            public string ChangeReference { get; set; }
            public string Guid { get; set; }
            /// <summary>
            /// Read only in OnNavigatedTo on back navigation; when present it is shown as
            /// ErrorMessage and tracked as a failed payment.
            /// </summary>
            public string NetsErrorMsg { get; set; }
            public string DiscountCode { get; set; }
            /// <summary>
            /// Copied into ParkingExpires in summary mode; receipt mode and the error path set
            /// ParkingExpires to null instead.
            /// </summary>
            public string SearchExpires { get; set; }
        }

        /// <summary>
        /// Payload for receipt mode. It either arrives by navigation or is built inside
        /// RegisterParking after an amendment is confirmed without payment.
        /// </summary>
        internal class ParkingReceiptPageDTO
        {
            public ConfirmedParking Parking { get; set; }

            public string VehicleRegNumber { get; set; }

            public string Product { get; set; }

            /// <summary>
            /// Shown as ParkingPrice, while Parking.Price feeds the total line. After an amendment,
            /// RegisterParking puts the full confirmed price here and only the difference in
            /// Parking.Price.
            /// </summary>
            public double ParkingPrice { get; set; }

            public List<Extra> Extras { get; set; }

            public string ChangeReference { get; set; }
        }

        /// <summary>
        /// Height of one text row; the computed row heights return this or zero, so a row
        /// disappears from the layout when its data is missing.
        /// </summary>
        private const double STANDARD_ROW_HEIGHT = 18;

        [ObservableProperty]
        private bool _hasParkigResult;
        [ObservableProperty] [NotifyPropertyChangedFor(nameof(TermsCheckBoxAutomationName))]
        private bool _hasConsented;
        [ObservableProperty] [NotifyPropertyChangedFor(nameof(MarketingCheckBoxAutomationName))]
        private bool _consentToMarketing;
        [ObservableProperty] [NotifyPropertyChangedFor(nameof(HasTermsErrorHeight))]
        private bool _missingTerms;
        /// <summary>
        /// Besides the title and button text, this decides whether NavigateToNextPage pays or
        /// simply leaves the page.
        /// </summary>
        [ObservableProperty] [NotifyPropertyChangedFor(nameof(NavigationBtnText))][NotifyPropertyChangedFor(nameof(PageTitle))]
        private bool _isReceiptMode;
        [ObservableProperty] [NotifyPropertyChangedFor(nameof(PaymentInfoTitleRowHeight))][NotifyPropertyChangedFor(nameof(PaymentInfoRowHeight))]
        private bool _hasPaymentInfo;
        /// <summary>
        /// True only in summary mode for an amendment whose old booking was found in Settings; it
        /// drives the three price-comparison row heights.
        /// </summary>
        [ObservableProperty] [NotifyPropertyChangedFor(nameof(OrgPriceLineRow))][NotifyPropertyChangedFor(nameof(OrgPriceRow))][NotifyPropertyChangedFor(nameof(NewPriceRow))]
        private bool _hasOldParking;
        /// <summary>
        /// The five change flags are set only when an old booking is loaded, and receipt mode
        /// resets them all to false.
        /// </summary>
        [ObservableProperty]
        private bool _productHasChanged;
        [ObservableProperty]
        private bool _parkingPriceHasChanged;
        [ObservableProperty]
        private bool _vehicleRegNumberHasChanged;
        [ObservableProperty]
        private bool _formattedFromHasChanged;
        [ObservableProperty]
        private bool _formattedToHasChanged;

        [ObservableProperty]
        private double _ammendRowHeight;

        [ObservableProperty]
        private string _oldAirportName;
        [ObservableProperty]
        private string _oldProduct;
        [ObservableProperty]
        private string _oldParkingPrice;
        [ObservableProperty]
        private string _oldVehicelRegNumber;
        [ObservableProperty]
        private string _oldFormattedFrom;
        [ObservableProperty]
        private string _oldFormattedTo;
        [ObservableProperty]
        private string _oldPrice;
        [ObservableProperty]
        private string _newPrice;
        [ObservableProperty]
        private string _amountToPayLabel;
        /// <summary>
        /// Set only when Initialize receives neither DTO.
        /// </summary>
        [ObservableProperty]
        private string _noIdeaError;
        [ObservableProperty]
        private string _airportName;
        [ObservableProperty]
        private string _product;
        [ObservableProperty]
        private string _formattedFrom;
        [ObservableProperty]
        private string _formattedTo;
        [ObservableProperty]
        private string _userName;
        [ObservableProperty]
        private string _userEmail;
        [ObservableProperty]
        private string _userPhone;
        [ObservableProperty]
        private string _vehicelRegNumber;
        [ObservableProperty]
        private string _cardIssuer;
        [ObservableProperty]
        private string _maskedPan;
        /// <summary>
        /// Amount on the total line: the caller's TotalAmount for a new booking, the price
        /// difference for an amendment, and Parking.Price from the confirmed booking on the
        /// receipt.
        /// </summary>
        [ObservableProperty]
        private string _price;
        [ObservableProperty]
        private string _parkingPrice;
        [ObservableProperty]
        private string _consentDesc;
        [ObservableProperty]
        private string _amountPaid;
        [ObservableProperty] [NotifyPropertyChangedFor(nameof(ReferenceTitleRowHeight))][NotifyPropertyChangedFor(nameof(ReferenceRowHeight))]
        private string _reference;
        [ObservableProperty] [NotifyPropertyChangedFor(nameof(HasExtras))]
        private List<OfferlineViewmodel> _extras;
        [ObservableProperty] [NotifyPropertyChangedFor(nameof(HasOldExtras))]
        private List<OfferlineViewmodel> _oldExtras;

        /// <summary>
        /// Null when no card was passed; its Id becomes the PaymentId of the reservation request.
        /// </summary>
        private IxdaLix.ViewModels.Profile.CreditCardViewModel? selectedCard;

        private DateTime fromDate;

        private DateTime toDate;

        private Parking parking;

        /// <summary>
        /// True when there is no change reference. TrackBookParkingEvent reads it to choose between
        /// booking and modification analytics.
        /// </summary>
        private bool newParking;

        private bool savePayment;

        /// <summary>
        /// Price of the booking being amended. When an amendment confirms without payment and this
        /// is positive, it is subtracted from the confirmed price for the receipt.
        /// </summary>
        private double oldPrice;

        /// <summary>
        /// Access token passed on to reservation, amendment confirmation and the payment page.
        /// </summary>
        private string token;

        private string iata;

        private string firstName;

        private string lastName;

        private string changeReference;

        private string guid;

        private string discountCode;

        private string availabilityKey;

        /// <summary>
        /// Raw extras kept for the request and the payment page; the observable Extras holds the
        /// flattened view models built from them.
        /// </summary>
        private List<Extra> extras;

        private readonly IAlrevelAirportsService _alrevelAirportsService;

        private readonly IDeviceService _deviceService;

        private readonly IParkingService _parkingService;

        private readonly IProfileCore _profileCore;

        /// <summary>
        /// Dependencies come from the Prism container. MissingTerms starts false so the terms error
        /// row starts collapsed.
        /// </summary>
        public ParkingResumeReceiptPageModel(IAlrevelAirportsService alrevelAirportsService, IDeviceService deviceService,
            IParkingService parkingService, IProfileCore profileCore, INavigationService navigationService, IOptimizelyService optimizelyService) : base(navigationService, optimizelyService)
        {
            _alrevelAirportsService = alrevelAirportsService;
            _deviceService = deviceService;
            _parkingService = parkingService;
            _profileCore = profileCore;
            MissingTerms = false;
        }

        /// <summary>
        /// Runs when the page is created. The resume DTO takes priority if both keys are present.
        /// Without either DTO the error text is set and the method returns before the airport
        /// lookup, so AirportName stays unset. Setup must run first because it assigns the iata
        /// used on the last line.
        /// </summary>
        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            if (parameters.ContainsKey(NavParamKey.ParkingResumePageDTO)
                && parameters.GetValue<ParkingResumePageDTO>(NavParamKey.ParkingResumePageDTO) is ParkingResumePageDTO resumePageDTO)
            {
                SetupParkingResumeData(resumePageDTO);
                // Tracking comes after setup because TrackBookParkingEvent reads newParking,
                // changeReference and iata, which setup assigns.
                TrackBookParkingEvent(AppCenterEventCategory.ParkingResumeReceiptSummary);
                /// As the user is supposed to be logged -
                /// We track if the user is logged or not, just to get a rough amount of logged in users
                TrackUsersLoggedInTroughOutParking(AppCenterEventCategory.ParkingParkingResumeLoggedInEventName);
            }
            else if (parameters.ContainsKey(NavParamKey.ParkingReceiptPageDTO)
                && parameters.GetValue<ParkingReceiptPageDTO>(NavParamKey.ParkingReceiptPageDTO) is ParkingReceiptPageDTO receiptDTO)
            {
                SetupParkingReceiptData(receiptDTO);
            }
            else
            {
                ParkingExpires = null;
                TrackBookParkingEvent(AppCenterEventCategory.ParkingResumeReceiptGeneralError);
                NoIdeaError = Strings.Error_General;
                return;
            }

            // The null-conditional leaves AirportName null when the service finds no airport for
            // the code.
            AirportName = _alrevelAirportsService.Airport(iata)?.Name;
        }

        /// <summary>
        /// Handles only back navigation that carries a resume DTO. It reapplies the whole summary,
        /// so the returned state replaces what the page showed before.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            var navMode = parameters.GetNavigationMode();
            if (navMode == NavigationMode.Back && parameters.ContainsKey(NavParamKey.ParkingResumePageDTO))
            {
                ParkingResumePageDTO resumePageDTO = parameters.GetValue<ParkingResumePageDTO>(NavParamKey.ParkingResumePageDTO);
                if (resumePageDTO != null)
                {
                    SetupParkingResumeData(resumePageDTO);
                    // An error from the payment page is displayed and tracked as a failed payment;
                    // otherwise the summary view is tracked again.
                    if (resumePageDTO.NetsErrorMsg.IsPresent())
                    {
                        ErrorMessage = resumePageDTO.NetsErrorMsg;
                        TrackBookParkingEvent(AppCenterEventCategory.ParkingResumeReceiptNetsFailed);
                    }
                    else
                    {
                        TrackBookParkingEvent(AppCenterEventCategory.ParkingResumeReceiptSummary);
                    }
                }
            }
        }

        public override void PageAppearing(string pageName)
        {
            base.PageAppearing(pageName);
        }

        /// <summary>
        /// Fills summary mode from the DTO. Parking must be non-null, since its Name,
        /// AvailabilityKey, Price and OldPrice are all read. It can run more than once through
        /// OnNavigatedTo, and each run overwrites the earlier values.
        /// </summary>
        private void SetupParkingResumeData(ParkingResumePageDTO parkingResume)
        {
            IsReceiptMode = false;
            HasParkigResult = true;

            AmountPaid = Strings.StartParkingPage_Amount;
            iata = parkingResume.Iata;
            token = parkingResume.Token;
            Product = parkingResume.Parking.Name;

            firstName = parkingResume.FirstName;
            lastName = parkingResume.LastName;
            UserName = firstName + " " + lastName;

            UserEmail = parkingResume.Email;
            VehicelRegNumber = parkingResume.VehicleRegisterNumber;
            UserPhone = parkingResume.PhoneNumber;
            parking = parkingResume.Parking;

            FormattedFrom = parkingResume.FromDate.GetFormattedShortDate();
            fromDate = parkingResume.FromDate;
            FormattedTo = parkingResume.ToDate.GetFormattedShortDate();
            toDate = parkingResume.ToDate;
            changeReference = parkingResume.ChangeReference;
            // Computed before any tracking call so that the analytics category matches the booking
            // type.
            newParking = changeReference.NotPresent();
            guid = parkingResume.Guid;
            discountCode = parkingResume.DiscountCode;
            availabilityKey = parkingResume.Parking.AvailabilityKey;

            savePayment = parkingResume.SavePayment;

            ParkingExpires = parkingResume.SearchExpires;

            // The change-consent text appears only for amendments; for new bookings it is empty.
            ConsentDesc = changeReference.IsPresent() ? Strings.ParkingResumeReceiptPage_ChangeConsent ?? "" : string.Empty;

            // Without a card the payment info rows keep their current state, and selectedCard
            // keeps whatever it held before.
            if (parkingResume.SelectedCard != null)
            {
                HasPaymentInfo = true;
                selectedCard = parkingResume.SelectedCard;
                MaskedPan = selectedCard.MaskedPan.ToCreditCardFormat();
                CardIssuer = selectedCard.Issuer;
            }

            // Amendment branch: shows old and new values side by side and charges only the
            // difference.
            if (changeReference.IsPresent())
            {
                // Settings.OldParking holds the booking being changed. If it is null the
                // comparison rows stay hidden, but the price difference below is still computed.
                var oldParking = Settings.OldParking;
                if (oldParking is not null)
                {
                    HasOldParking = true;

                    AmmendRowHeight = STANDARD_ROW_HEIGHT;

                    OldExtras = oldParking.Extras;
                    OldAirportName = oldParking.AirportName;
                    OldProduct = oldParking.ProductName;
                    OldParkingPrice = oldParking.PriceFormatted;
                    OldVehicelRegNumber = oldParking.VehicleRegistrationNumber;
                    OldFormattedFrom = oldParking.FormattedFrom;
                    OldFormattedTo = oldParking.FormattedTo;
                    // Prices are formatted as "kr {value},-", so a price of 450 becomes "kr
                    // 450,-".
                    OldPrice = $"kr {oldParking.Price},-";
                    NewPrice = $"kr {parkingResume.Parking.Price},-";

                    // Each flag is true when the old and new text differ, for example a changed
                    // start date gives FormattedFromHasChanged = true.
                    ProductHasChanged = OldProduct.Equals(Product) == false;
                    ParkingPriceHasChanged = OldParkingPrice.Equals(ParkingPrice) == false;
                    VehicleRegNumberHasChanged =
                        OldVehicelRegNumber.Equals(VehicelRegNumber) == false;
                    FormattedFromHasChanged = OldFormattedFrom.Equals(FormattedFrom) == false;
                    FormattedToHasChanged = OldFormattedTo.Equals(FormattedTo) == false;
                }

                // New price 600 with old price 450 gives "kr 150,-". A cheaper change gives a
                // negative amount, such as "kr -100,-".
                var amountToPay = parkingResume.Parking.Price - parkingResume.Parking.OldPrice;
                Price = $"kr {amountToPay},-";
            }
            else
            {
                HasOldParking = false;

                // For a new booking the parking price is formatted here, while the total is the
                // caller's TotalAmount text taken unchanged.
                ParkingPrice = $"kr {parkingResume.Parking.Price},-";
                Price = parkingResume.TotalAmount;
            }
            // Flattens the extras into one row per offer line for the list.
            Extras = SetUpExtraList(parkingResume.Extras);
            extras = parkingResume.Extras;

            // Kept so RegisterParking can reduce the confirmed price to the difference on the
            // receipt.
            oldPrice = parkingResume.Parking.OldPrice;
        }

        /// <summary>
        /// Switches to receipt mode, either from Initialize or from RegisterParking once an
        /// amendment is confirmed. It clears the expiry and all change flags and always shows card
        /// info from the confirmed booking.
        /// </summary>
        private void SetupParkingReceiptData(ParkingReceiptPageDTO confirmedParking)
        {
            // The chained assignment sets both flags true.
            IsReceiptMode = HasParkigResult = true;

            AmountPaid = Strings.StartParkingPage_Paid;

            iata = confirmedParking.Parking.Iata;
            Product = confirmedParking.Product;
            Reference = confirmedParking.Parking.ProductReference;
            FormattedFrom = confirmedParking.Parking.From.GetFormattedShortDate();
            FormattedTo = confirmedParking.Parking.To.GetFormattedShortDate();

            UserName = confirmedParking.Parking.Firstname + " " + confirmedParking.Parking.LastName;
            UserEmail = confirmedParking.Parking.Email;
            UserPhone = confirmedParking.Parking.MobilePhone;
            VehicelRegNumber = confirmedParking.VehicleRegNumber;
            
            Price = $"kr {confirmedParking.Parking.Price},-";
            ParkingPrice = $"kr {confirmedParking.ParkingPrice},-";

            // Recomputed before the tracking call at the end so the receipt event goes to the
            // right tracker.
            newParking = confirmedParking.ChangeReference.NotPresent();
            changeReference = confirmedParking.ChangeReference;


            Extras = SetUpExtraList(confirmedParking.Extras);
            extras = confirmedParking.Extras;

            ParkingExpires = null;
            
            ProductHasChanged = ParkingPriceHasChanged = VehicleRegNumberHasChanged =
                FormattedFromHasChanged = FormattedToHasChanged = HasOldParking = false;
            
            HasPaymentInfo = true;
            MaskedPan = confirmedParking.Parking.MaskedPan.ToCreditCardFormat();
            CardIssuer = confirmedParking.Parking.PaymentMethodType;

            TrackBookParkingEvent(AppCenterEventCategory.ParkingResumeReceiptReceipt);

            // Product purchase is tracked only when iata equals "osl", ignoring case. It sends the
            // first space-separated word of the product name, so "Express Garage" sends "Express".
            if (iata.IsPresent() && iata.Equals("osl", StringComparison.InvariantCultureIgnoreCase))
            {
                AppCenterAnalytics.TrackParkingProductPurchased(Product.Split(' ').First());
            }
            // A booked event is tracked for every receipt, whatever the airport.
            AppCenterAnalytics.TrackParkingsBookCancel(AppCenterEventCategory.BookCancelParkingBookedEvent, iata);
            
            /// As the user is supposed to be logged -
            /// We track if the user is logged or not, just to get a rough amount of logged in users
            TrackUsersLoggedInTroughOutParking(AppCenterEventCategory.ParkingParkingReceiptLoggedInEventName); 
        }

        public bool HasExtras => Extras?.Any() == true;

        public bool HasOldExtras => OldExtras?.Any() == true;

        /// <summary>
        /// The title rows use fixed heights of 45 and 40, while the data rows use the standard
        /// height; each drops to zero when there is nothing to show.
        /// </summary>
        public double PaymentInfoTitleRowHeight => HasPaymentInfo ? 45 : 0;

        public double PaymentInfoRowHeight => HasPaymentInfo ? STANDARD_ROW_HEIGHT : 0;

        public double HasTermsErrorHeight => MissingTerms ? STANDARD_ROW_HEIGHT : 0;

        public double ReferenceTitleRowHeight => Reference.IsPresent() ? 40 : 0;

        public double ReferenceRowHeight => Reference.IsPresent() ? STANDARD_ROW_HEIGHT : 0;

        /// <summary>
        /// The three comparison rows use 30, 35 and 20, and they are shown only while an old
        /// booking is displayed.
        /// </summary>
        public double OrgPriceLineRow => HasOldParking ? 30 : 0;

        public double OrgPriceRow => HasOldParking ? 35 : 0;

        public double NewPriceRow => HasOldParking ? 20 : 0;

        /// <summary>
        /// In receipt mode the button reads OK and leaves the page; in summary mode it is the pay
        /// button.
        /// </summary>
        public string NavigationBtnText => IsReceiptMode ? Strings.General_Ok : Strings.ParkingResumeReceiptPage_PayButton;

        public string PageTitle => IsReceiptMode ? Strings.ParkingResumeReceiptPage_Receipt : Strings.ParkingResumeReceiptPage_Summary;
        /// <summary>
        /// Screen reader names combine the checkbox label with its selected or not-selected state,
        /// and they refresh through the NotifyPropertyChangedFor attributes on the consent fields.
        /// </summary>
        public string TermsCheckBoxAutomationName => HasConsented ? Strings.General_AutomationTermsConditionsCheckBox + " " + Strings.General_Selected : Strings.General_AutomationTermsConditionsCheckBox + " " + Strings.General_NotSelected;

        public string MarketingCheckBoxAutomationName => ConsentToMarketing ? Strings.ParkingServicePage_AutomationMarketingConditionsCheckBox + " " + Strings.General_Selected : Strings.ParkingServicePage_AutomationMarketingConditionsCheckBox + " " + Strings.General_NotSelected;

        /// <summary>
        /// Cancelling an amendment returns to the root. A new booking goes back to the find-parking
        /// page with the airport and dates, so that search can be shown again.
        /// </summary>
        [RelayCommand]
        private async Task CancelParkingPurchase()
        {
            if (changeReference.IsPresent())
            {
                await GoBackToRoot();
                return;
            }
            await NavigateToAsync(PageName.FindParkingPage, BackToFindParkingNavParam());
        }

        private NavigationParameters BackToFindParkingNavParam()
        {
            var navParam = new NavigationParameters
            {
                {
                    NavParamKey.FindParkingFromCancel,
                    new FindParkingPageModel.BackToFindParkingDTO
                    {
                        Iata = iata,
                        FromDate = fromDate,
                        ToDate = toDate
                    }
                }
            };
            return navParam;
        }

        /// <summary>
        /// Goes back to the root through the navigation service directly, skipping the base class
        /// helper.
        /// </summary>
        [RelayCommand]
        private async Task ErrorParkingPurchase()
        {
            await _navigationService.GoBackToRootAsync();
        }

        [RelayCommand]
        private async Task NavigateToNextPage()
        {
            if (IsReceiptMode)
            {
                await GoBackToRoot();
                return;
            }

            await RegisterParking();
        }

        /// <summary>
        /// Only the language code "no" gets the Norwegian terms page; any other language opens the
        /// English one.
        /// </summary>
        [RelayCommand]
        private async Task GoToTermsCondition()
        {
            var url = LanguageHelper.CurrentLanguage().Equals("no")
                ? "https://parking-operator.example/vilkar/betingelser-og-vilkar-for-forhandsbooking-av-parkering/"
                : "https://parking-operator.example/en/terms/terms-and-conditions-for-the-reservation-of-parking/";

            await _deviceService.OpenUrlAsync(url);
        }

        /// <summary>
        /// Each toggle also updates the matching automation name.
        /// </summary>
        [RelayCommand]
        private void UserHasConsented() => HasConsented = !HasConsented;

        [RelayCommand]
        private void UserHasConsentedToMarketing() => ConsentToMarketing = !ConsentToMarketing;

        /// <summary>
        /// Clears earlier errors first so a retry starts with no stale message. Nothing is sent
        /// until the terms box is checked; until then the terms error row is shown and the method
        /// returns.
        /// </summary>
        private async Task RegisterParking()
        {
            MissingTerms = false;
            ErrorMessage = string.Empty;

            if (!HasConsented)
            {
                MissingTerms = true;
                return;
            }

            // The escaped colons in the format keep a literal colon whatever the culture's time
            // separator, so 14:30 is always sent as "T14:30".
            var parkingDTO = new ReserveParkingDTO
            {
                AvailabilityKey = parking.AvailabilityKey,
                AccessToken = token,
                Iata = iata,
                ProductId = parking.ProductId,
                ProductName = parking.Name,
                From = fromDate.ToString("yyyy-MM-ddTHH\\:mm"),
                To = toDate.ToString("yyyy-MM-ddTHH\\:mm"),
                FirstName = firstName,
                LastName = lastName,
                Email = UserEmail,
                VehicleRegistrationNumber = VehicelRegNumber,
                ExtraRequest = new ExtraRequest
                {
                    Extras = extras
                },
                SavePayment = savePayment,
                PaymentId = selectedCard?.Id,
                Phone = UserPhone,
                PromotionCode = discountCode,
                ConsentToMarketing = ConsentToMarketing
            };

            // Locks the UI while requests run; both branches fall through to the unlock at the
            // end.
            IsLockingScreen = true;
            if (changeReference.IsPresent())
            {
                TrackBookParkingEvent(AppCenterEventCategory.CancelParkingEvent);
                // ParkingAmend returns null after it has already set ErrorMessage itself.
                var result = await ParkingAmend(parkingDTO);
                if (result != null && result.TerminalUrl.IsPresent())
                {
                    // A terminal URL containing this return address means the amendment needs no
                    // payment. Its reference and status query values go straight to confirmation
                    // with NoMoneyTaken set, skipping the payment page.
                    if (result.TerminalUrl.Contains("https://i-am-coming-back-from-parking-payment.com"))
                    {
                        var queryString = HttpUtility.ParseQueryString(new Uri(result.TerminalUrl).Query);
                        var confirmedParking = await _parkingService.ConfirmParking(new ConfirmAeroParkingDTO()
                        {
                            AccessToken = token,
                            ConfirmIsAmend = true,
                            NoMoneyTaken = true,
                            Reference = queryString.Get("reference"),
                            Status = queryString.Get("status")
                        });

                        // On failure the page stays in summary mode with the error shown.
                        if (confirmedParking == null)
                        {
                            ErrorMessage = Strings.Error_General;
                        }
                        else
                        {
                            if (confirmedParking.ErrorMessage.IsPresent())
                            {
                                ErrorMessage = confirmedParking.ErrorMessage;
                            }
                            else
                            {
                                var receiptDto = new ParkingReceiptPageDTO()
                                {
                                    Parking = confirmedParking,
                                    VehicleRegNumber = confirmedParking.VehicleRegistrationNumber,
                                    Product = Product,
                                    Extras = parkingDTO.ExtraRequest.Extras,
                                    ParkingPrice = confirmedParking.Price,
                                    ChangeReference = changeReference
                                };
                                // The receipt total shows only the difference: a confirmed price
                                // of 600 with oldPrice 450 gives 150, while ParkingPrice already
                                // holds 600. receiptDto.Parking is the same object as
                                // confirmedParking.
                                if (oldPrice > 0)
                                {
                                    receiptDto.Parking.Price = confirmedParking.Price - oldPrice;

                                }
                                // The same page switches to receipt mode in place, with no
                                // navigation.
                                SetupParkingReceiptData(receiptDto);
                            }
                        }
                    }
                    else
                    {
                        // Any other terminal URL means payment is required, so the amendment
                        // continues on the payment page.
                        TrackBookParkingEvent(AppCenterEventCategory.CanceledParkingEvent);
                        TrackBookParkingEvent(AppCenterEventCategory.ParkingResumeReceiptToNets);
                        await NavigateToAsync(PageName.NetsPage, PayParkingNavParam(result));
                    }
                }
                else
                {
                    // A null result keeps the message ParkingAmend set; otherwise the server
                    // message is used, or the general error if there is none.
                    if (result != null)
                        ErrorMessage = result.ErrorMessage.IsPresent() ? result.ErrorMessage : Strings.Error_General;
                    TrackBookParkingEvent(AppCenterEventCategory.CanceledFailedParkingEvent);
                }
            }
            else
            {
                // New booking: a terminal URL leads to payment, and anything else shows the server
                // message or the general error.
                var result = await _parkingService.ReserveParking(parkingDTO);

                if (result != null && result.TerminalUrl.IsPresent())
                {
                    TrackBookParkingEvent(AppCenterEventCategory.ParkingResumeReceiptToNets);
                    await NavigateToAsync(PageName.NetsPage, PayParkingNavParam(result));
                }
                else if (result != null && result.ErrorMessage.IsPresent())
                {
                    ErrorMessage = result.ErrorMessage;
                    TrackBookParkingEvent(AppCenterEventCategory.ParkingResumeReceiptReserveFailed);
                }
                else
                {
                    ErrorMessage = Strings.Error_General;
                    TrackBookParkingEvent(AppCenterEventCategory.ParkingResumeReceiptReserveFailed);
                }
            }
            IsLockingScreen = false;
        }

        /// <summary>
        /// Turns amendment failures into null with ErrorMessage set. A null reply shows the
        /// delete-parking error text and any exception shows the general error, so the caller only
        /// needs to check for null.
        /// </summary>
        private async Task<ParkingPaymentData> ParkingAmend(ReserveParkingDTO reserveParking)
        {
            try
            {
                var parking = await _parkingService.AmendParking(changeReference, reserveParking);
                if (parking != null)
                    return parking;

                ErrorMessage = Strings.ProfilePage_MyParking_DeleteParkingErrorMsg;
                return null;
            }
            catch (Exception e)
            {
                ErrorMessage = Strings.Error_General;
                return null;
            }
        }

        /// <summary>
        /// Hands the payment page the terminal URL together with the full booking state, including
        /// the displayed Price as TotalAmount and the change reference.
        /// </summary>
        private NavigationParameters PayParkingNavParam(ParkingPaymentData paymentData)
        {
            var navParam = new NavigationParameters
            {
                {
                    NavParamKey.NetsPageParkingDTO,
                    new NetsPageModel.NetsPageParkingDTO
                    {
                        TerminalUrl = paymentData.TerminalUrl,
                        Iata = iata,
                        Token = token,
                        VehicelRegNumber = VehicelRegNumber,
                        Product = Product,
                        FromDate = fromDate,
                        ToDate = toDate,
                        FirstName = firstName,
                        LastName = lastName,
                        Email = UserEmail,
                        Extras = extras,
                        SelectedCard = selectedCard,
                        PhoneNumber = UserPhone,
                        Parking = parking,
                        TotalAmount = Price,
                        DiscountCode = discountCode,
                        NewParking = newParking,
                        ChangeReference = changeReference
                    }
                }
            };
            return navParam;
        }

        /// <summary>
        /// Flattens each extra's offer lines into view models tagged with that extra's logo and id,
        /// so two extras with three and one lines give four rows. Null input gives an empty list,
        /// which makes HasExtras false.
        /// </summary>
        private List<OfferlineViewmodel> SetUpExtraList(List<Extra> extrasParam)
        {
            var offerlinesViewmodels = new List<OfferlineViewmodel>();

            if (extrasParam == null)
                return offerlinesViewmodels;

            foreach (var extra in extrasParam)
            {
                offerlinesViewmodels.AddRange(extra.OfferLines.Select((offer) => new OfferlineViewmodel(offer, extra.Logo, extra.Id)));
            }

            return offerlinesViewmodels;
        }

        /// <summary>
        /// New bookings go to the booking tracker and amendments to the modification tracker;
        /// nothing is tracked when neither condition holds. newParking and changeReference must be
        /// set before this is called.
        /// </summary>
        private void TrackBookParkingEvent(string eventToTrack)
        {
            if (newParking)
            {
                AppCenterAnalytics.TrackEventBookParking(eventToTrack, iata);
            }
            else
            {
                if (changeReference.IsPresent())
                {
                    AppCenterAnalytics.TrackModifyParkingBooking(eventToTrack, iata);
                }
            }
        }

        /// <summary>
        /// Sends the event together with the current login state from the profile service.
        /// </summary>
        private void TrackUsersLoggedInTroughOutParking(string eventName)
        {
            AppCenterAnalytics.TrackUsersLoggedInTroughOutParking(eventName, _profileCore.IsUserLoggedIn());
        }
    }
}

/*
 * Drives the contact-and-payment step of a parking booking, either for a new or modified booking
 * or for editing the contact details of an existing one. InitializeAsync picks the mode from
 * whichever navigation DTO it receives. It fills the bound fields from that DTO and, for a
 * logged-in user, from the profile and saved cards. RegisterOrChangeParking then either validates
 * the fields and forwards everything to the receipt page, or posts the edited details to the
 * parking service. OnNavigatedTo handles returns from the login and card pages, and shared fields
 * such as newParking, changeUserInfo and changeReference decide which analytics call
 * TrackBookParkingEvent makes.
 */
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using IxdaLix.Extensions;
using IxdaLix.ViewModels.ParkingBooking;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;

namespace IxdaLix.Pages
{
    public partial class UserInfoParkingPageModel : ParkingBasePageModel
    {
        /// <summary>
        /// Saved cards of the logged-in user. They are fetched only when logged in, handed to the
        /// card page, and replaced by the list that page returns.
        /// </summary>
        private List<Services.Models.CreditCard> creditCards;
        private List<Services.Models.Extra> extras;
        /// <summary>
        /// Card passed on to the receipt page; null when no card is saved or after the user clears
        /// it.
        /// </summary>
        private ViewModels.Profile.CreditCardViewModel selectedCard;
        private Services.Models.Parking parking;
        /// <summary>
        /// True when the incoming booking has no change reference, meaning a fresh booking; it is
        /// the first branch checked by TrackBookParkingEvent.
        /// </summary>
        private bool newParking;
        /// <summary>
        /// Set only in the edit-contact-details path and used solely to choose the analytics call.
        /// </summary>
        private bool changeUserInfo;
        /// <summary>
        /// The token stays empty for guests and is filled in RegisterParking just before the
        /// receipt parameters are built.
        /// </summary>
        private string iata, token, changeReference, guid, discountCode;
        private DateTime fromDate, toDate;

        private readonly Services.ICreditCardService _creditCardService;
        private readonly Services.ILoginService _loginService;
        private readonly Prism.Services.IPageDialogService _pageDialogService;
        private readonly Services.IParkingService _parkingService;
        private readonly Services.IProfileCore _profileCore;

        [ObservableProperty]
        private bool _missingFirstName;

        [ObservableProperty]
        private bool _missingLastName;

        [ObservableProperty]
        private bool _missingEmail;

        [ObservableProperty]
        private bool _missingPhoneNumber;

        [ObservableProperty]
#nullable disable
        private string _parkingName;

        [ObservableProperty]
        private string _imageUrl;

        [ObservableProperty]
        private string _price;

        [ObservableProperty]
        private string _maskedPan;

        [ObservableProperty]
        private string _firstName;

        [ObservableProperty]
        private string _lastName;

        [ObservableProperty]
        private string _phoneNumber;

        [ObservableProperty]
        private bool _saveCreditCard;

        [ObservableProperty]
        private bool _showSaveCardOption;

        [ObservableProperty]
        private string _vehicleRegisterNumber;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(AutomationEmail))]
        private string _email;

        [ObservableProperty]
        private bool _userHasOnlineEmail;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowClearCreditCard))]
        private bool _hasCreditCards;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowClearCreditCard))]
        private string _cardExpiryDate;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowClearCreditCard))]
        private bool _userNotLoggedIn;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(VehicleRegisterNumberBackground))]
        private bool _missingVehicleRegisterNumber;

        /// <summary>
        /// True only when the page was opened with a ChangeParkingDTO. Through the dependent
        /// properties it hides back navigation and the clear-card button, and switches the button
        /// text.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowClearCreditCard))]
        [NotifyPropertyChangedFor(nameof(CanNavigateBack))]
        [NotifyPropertyChangedFor(nameof(RegisterOrChange))]
        private bool _changeParking;

        [ObservableProperty]
        private Color _emailBorderColor;

        [ObservableProperty]
        private List<OfferlineViewmodel> _extras;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(VehicleRegisterNumberPickerColumnWidth))]
        private ObservableCollection<ViewModels.Profile.VehicleViewModel> _vehicles;
#nullable restore

        public UserInfoParkingPageModel(
            Services.ICreditCardService creditCardService,
            Services.ILoginService loginService,
            Prism.Services.IPageDialogService pageDialogService,
            Services.IParkingService parkingService,
            Services.IProfileCore profileCore,
            Prism.Navigation.INavigationService navigationService,
            Services.IOptimizelyService optimizelyService)
        : base(navigationService, optimizelyService)
        {
            _creditCardService = creditCardService;
            _loginService = loginService;
            _pageDialogService = pageDialogService;
            _parkingService = parkingService;
            _profileCore = profileCore;

            // The contact fields start as empty strings so the bindings and the checks in
            // ValidInput begin with no text rather than null.
            _firstName = _lastName = _email = _phoneNumber = _vehicleRegisterNumber = string.Empty;
        }

        /// <summary>
        /// Input for the new or modified booking path. A present ChangeReference marks an existing
        /// booking being modified, and ChangeDetails, when given, supplies the contact details and
        /// the card to preselect.
        /// </summary>
        internal class StartParkingPageDTO
        {
            public string Iata { get; set; }
            public Services.Models.Parking Parking { get; set; }
            public List<Services.Models.Extra> Extra { get; set; }
            public DateTime FromDate { get; set; }
            public DateTime ToDate { get; set; }
            public string SearchExpires { get; set; }
            public string ChangeReference { get; set; }
            public string Guid { get; set; }
            public ViewModels.ParkingBooking.BookingViewModel ChangeDetails { get; set; }
            public string DiscountCode { get; set; }
        }

        public override async Task InitializeAsync(Prism.Navigation.INavigationParameters parameters)
        {
            await base.InitializeAsync(parameters);

            // Locks the screen while the profile and cards load; the method unlocks it at its end
            // on every path.
            IsLockingScreen = true;
            TrackUsersLoggedInTroughOutParking();

            // The booking path is tried first. When this key is absent the method falls back to
            // the edit-details DTO, and if neither is present only the lock and the login
            // analytics run.
            var initParking = parameters.GetValue<StartParkingPageDTO>(Constants.NavParamKey.StartParkingDTO);
            if (initParking is not null)
            {
                ChangeParking = false;
                iata = initParking.Iata;
                parking = initParking.Parking;
                extras = initParking.Extra;
                // The bound offer-line list is built for display, while the raw extras are kept in
                // the field for the receipt page.
                Extras = SetUpExtraList(initParking.Extra);
                fromDate = initParking.FromDate;
                toDate = initParking.ToDate;
                ParkingExpires = initParking.SearchExpires;
                ParkingName = parking.Name;
                ImageUrl = parking.Image;
                // GetPrice reads the parking field assigned just above, so this line must follow
                // that assignment.
                Price = GetPrice(parking.Price, initParking.Extra);
                changeReference = initParking.ChangeReference;
                // No change reference means a new booking. This flag and the reference must be set
                // before TrackBookParkingEvent runs further down.
                newParking = changeReference.NotPresent();
                guid = initParking.Guid;
                discountCode = initParking.DiscountCode;

                // Profile data fills the form first; ChangeDetails further down overwrites it, so
                // a modified booking keeps its own contact details.
                if (_profileCore.IsUserLoggedIn())
                {
                    UserNotLoggedIn = false;
                    IsLockingScreen = true;
                    var profile = await _profileCore.FetchProfile();

                    creditCards = await _creditCardService.GetCards();

                    FirstName = profile.FirstName;
                    LastName = profile.LastName;
                    Email = profile.Email;
                    PhoneNumber = profile.PhoneNumber;
                    Vehicles = new(UserVehicles(profile));
                    // Defaults to the first saved plate, trimmed; with no plates in the profile
                    // the list is empty and the number becomes null.
                    VehicleRegisterNumber = Vehicles.FirstOrDefault()?.VehicleNumber.Trim();
                }
                else
                {
                    UserNotLoggedIn = true;
                }
                // Cards are fetched only for a logged-in user, so a guest reaches the else branch.
                if (creditCards?.Any() == true)
                {
                    HasCreditCards = true;
                    var userCards = creditCards.Select(c =>
                    {
                        return new ViewModels.Profile.CreditCardViewModel(c);
                    }).ToList();
                    // Prefers the saved card whose masked number matches the booking being
                    // modified. With no ChangeDetails or no match it takes the first card; for
                    // example, cards A and B with ChangeDetails carrying B select B.
                    selectedCard = userCards.FirstOrDefault(c => c.MaskedPan.Equals(initParking.ChangeDetails?.MaskedPan)) ?? userCards.FirstOrDefault();
                    MaskedPan = selectedCard.MaskedPanFormatted;
                    CardExpiryDate = selectedCard.ExpiryDateFormatted;
                }
                else
                {
                    // The save-card option is offered only to a logged-in user who has no saved
                    // card.
                    ShowSaveCardOption = !UserNotLoggedIn;
                }
                if (initParking.ChangeDetails is not null)
                {
                    FirstName = initParking.ChangeDetails.FirstName;
                    LastName = initParking.ChangeDetails.LastName;
                    Email = initParking.ChangeDetails.Email;
                    PhoneNumber = initParking.ChangeDetails.MobilePhone;
                    VehicleRegisterNumber = initParking.ChangeDetails.VehicleRegistrationNumber;
                }
                // Passes the login state so the booking event records whether the user was logged
                // in.
                TrackBookParkingEvent(Constants.AppCenterEventCategory.UserInfoParkingEvent, !UserNotLoggedIn);
            }
            else
            {
                var changeParkingInfoDto = parameters.GetValue<Services.Models.ChangeParkingDTO>(Constants.NavParamKey.EditParkingInfoDto);
                if (changeParkingInfoDto is not null)
                {
                    // In this edit path newParking stays false, so changeUserInfo routes this
                    // page's analytics to the user-info-changed call.
                    ChangeParking = changeUserInfo = true;
                    FirstName = changeParkingInfoDto.FirstName;
                    LastName = changeParkingInfoDto.LastName;
                    Email = changeParkingInfoDto.Email;
                    PhoneNumber = changeParkingInfoDto.PhoneNumber;
                    VehicleRegisterNumber = changeParkingInfoDto.VehicleRegistrationNumber.Trim();
                    iata = changeParkingInfoDto.Iata;
                    guid = changeParkingInfoDto.Guid;

                    // Only vehicles are loaded from the profile here; the contact fields keep the
                    // values from the DTO.
                    if (_profileCore.IsUserLoggedIn())
                    {
                        UserNotLoggedIn = false;
                        IsLockingScreen = true;
                        var profile = await _profileCore.FetchProfile();
                        Vehicles = new(UserVehicles(profile));
                    }
                    TrackBookParkingEvent(Constants.AppCenterEventCategory.ParkingChangeUserInfoOpened);
                }
            }
            // Unlocks only after all awaited loads have finished, so the form stays locked while
            // data arrives.
            IsLockingScreen = false;
        }

        [RelayCommand]
        private void OnSaveCreditCard() { SaveCreditCard = !SaveCreditCard; }
        /// <summary>
        /// The clear-card button shows only in the booking flow for a logged-in user with saved
        /// cards and a current card. Clearing sets CardExpiryDate to null, which hides the button
        /// again.
        /// </summary>
        public bool ShowClearCreditCard => UserNotLoggedIn is false && ChangeParking is false && HasCreditCards is true && CardExpiryDate.IsPresent();

        [RelayCommand]
        private async Task OnCancelChangeInfo()
        {
            TrackBookParkingEvent(Constants.AppCenterEventCategory.ParkingChangeUserInfoCanceled);
            await GoBack();
        }

        /// <summary>
        /// Edit mode blocks back navigation, so leaving goes through the cancel command instead.
        /// </summary>
        public bool CanNavigateBack => !ChangeParking;

        /// <summary>
        /// Single button handler. ChangeParking, fixed in InitializeAsync, decides between saving
        /// edited details and continuing the booking.
        /// </summary>
        [RelayCommand]
        private async Task RegisterOrChangeParking()
        {
            if (ChangeParking)
            {
                await OnChangeInfo();
            }
            else
            {
                await RegisterParking();
            }
        }

        [RelayCommand]
        private async Task ChangeCreditCard()
        {
            TrackBookParkingEvent(Constants.AppCenterEventCategory.UserInfoParkingChangeCardEvent);
            // The card page returns its choice through a ChangedCreditCardDTO, which OnNavigatedTo
            // handles.
            await NavigateToAsync(Constants.PageName.CreditCardPage, ChangeCreditCardNavParam());
        }

        [RelayCommand]
        private void OnClearCreditCard()
        {
            // With no card selected the receipt page receives null for SelectedCard, and the save
            // option is offered again so a new card can be stored.
            selectedCard = null;
            CardExpiryDate = MaskedPan = null;
            ShowSaveCardOption = true;
        }

        private Prism.Navigation.NavigationParameters ChangeCreditCardNavParam()
        {
            var navParam = new Prism.Navigation.NavigationParameters();
            // SelectCard opens the card page in selection mode with the currently cached list.
            navParam.Add(Constants.NavParamKey.CreditCardPageDTO,
            new CreditCardPageModel.CreditCardPageDTO()
            {
                CreditCards = creditCards,
                SelectCard = true
            });
            return navParam;
        }

        /// <summary>
        /// Sends the edited contact details for the booking identified by iata and guid. On success
        /// it shows a confirmation and goes back; on failure it stays on the page with a general
        /// error. The screen lock is released in both cases.
        /// </summary>
        private async Task OnChangeInfo()
        {
            IsLockingScreen = true;
            ErrorMessage = string.Empty;

            var changeParkingInfoDto = new Services.Models.ChangeParkingDTO
            {
                Iata = iata,
                Language = Helpers.LanguageHelper.CurrentLanguage(),
                Guid = guid,
                FirstName = FirstName,
                LastName = LastName,
                Email = Email,
                VehicleRegistrationNumber = VehicleRegisterNumber,
                PhoneNumber = PhoneNumber
            };

            if (await _parkingService.ChangeParkingInformation(changeParkingInfoDto))
            {
                TrackBookParkingEvent(Constants.AppCenterEventCategory.ParkingChangeUserInfoChanged);

                await _pageDialogService.DisplayAlertAsync(
                    Resources.Strings.Strings.UserParkingPage_UpdatedDialogTitle,
                    Resources.Strings.Strings.UserParkingPage_UpdatedDialogDesc,
                    Resources.Strings.Strings.UserParkingPage_UpdatedDialogOk);

                await GoBack();
            }
            else
            {
                TrackBookParkingEvent(Constants.AppCenterEventCategory.ParkingChangeUserInfoFailed);

                ErrorMessage = Resources.Strings.Strings.Error_General;
            }
            IsLockingScreen = false;
        }

        private async Task RegisterParking()
        {
            // Clears the flags from any earlier attempt first, because ValidInput only ever sets
            // them to true.
            MissingPhoneNumber = MissingVehicleRegisterNumber = MissingEmail = MissingLastName = MissingFirstName = false;
            ErrorMessage = string.Empty;
            if (ValidInput())
            {
                // Guests continue with an empty token. For a logged-in user, tokens are refreshed
                // when expired before the access token is read.
                token = string.Empty;
                if (_profileCore.IsUserLoggedIn())
                {
                    await _loginService.UpdateTokensIfExpired();
                    token = _loginService.GetAccessToken();
                }
                await NavigateToAsync(Constants.PageName.ParkingResumeReceiptPage, StarParkingNavParam());
                // Reached only for valid input. On invalid input the method returns without
                // navigating, and the missing flags mark the fields.
                IsLockingScreen = false;
            }
        }

        /// <summary>
        /// Packs the whole booking state for the receipt page, including the formatted total as
        /// TotalAmount and the save-card choice.
        /// </summary>
        private Prism.Navigation.NavigationParameters StarParkingNavParam()
        {
            var navParam = new Prism.Navigation.NavigationParameters();
            navParam.Add(Constants.NavParamKey.ParkingResumePageDTO,
            new ParkingResumeReceiptPageModel.ParkingResumePageDTO()
            {
                Parking = parking,
                Extras = extras,
                FromDate = fromDate,
                ToDate = toDate,
                Token = token,
                Iata = iata,
                FirstName = FirstName,
                LastName = LastName,
                Email = Email,
                VehicleRegisterNumber = VehicleRegisterNumber.Trim(),
                PhoneNumber = PhoneNumber,
                SelectedCard = selectedCard,
                TotalAmount = Price,
                ChangeReference = changeReference,
                Guid = guid,
                DiscountCode = discountCode,
                SavePayment = SaveCreditCard,
                SearchExpires = ParkingExpires
            });
            return navParam;
        }

        [RelayCommand]
        private void SelectedVehicleRegNumber(ViewModels.Profile.VehicleViewModel vehicleViewModel)
        {
            // A picker selection replaces the typed number with the trimmed plate; a null
            // selection sets it to null.
            VehicleRegisterNumber = vehicleViewModel?.VehicleNumber.Trim();
        }

        [RelayCommand]
        private void EmailTextChanged(string email)
        {
            // Any address containing this domain substring gets a highlighted border and sets
            // UserHasOnlineEmail; any other address clears both.
            if (email.Contains("@online.no"))
            {
                EmailBorderColor = Color.FromArgb("#CC7005");
                UserHasOnlineEmail = true;
            }
            else
            {
                EmailBorderColor = Colors.Transparent;
                UserHasOnlineEmail = false;
            }
        }

        /// <summary>
        /// The button label reads as the next step in the booking flow and as change in edit mode.
        /// </summary>
        public string RegisterOrChange => ChangeParking is false ? Resources.Strings.Strings.UserParkingPage_Next : Resources.Strings.Strings.UserParkingPage_Change;

        /// <summary>
        /// The background switches to the warning color while the registration number is flagged
        /// missing.
        /// </summary>
        public Color VehicleRegisterNumberBackground =>
            MissingVehicleRegisterNumber is false ? Constants.AlrevelColors.alrevel_white : Constants.AlrevelColors.alrevel_varselRod;

        /// <summary>
        /// Accessibility text is the label plus the address when an email is present, otherwise the
        /// enter-email prompt. It is refreshed whenever Email changes.
        /// </summary>
        public string AutomationEmail => Email.IsPresent() ? ($"{Resources.Strings.Strings.UserParkingPage_AutomationEmail} {Email}") : Resources.Strings.Strings.UserParkingPage_AutomationEmailEnter ?? "";

        /// <summary>
        /// The picker column shows only with more than one vehicle: two saved plates give 40, while
        /// one or none give 0.
        /// </summary>
        public int VehicleRegisterNumberPickerColumnWidth => Vehicles?.Any() is true && Vehicles.Count > 1 ? 40 : 0;

        /// <summary>
        /// Runs every check instead of stopping at the first failure, so all missing fields are
        /// flagged at once. Returns true only when no flag is set.
        /// </summary>
        private bool ValidInput()
        {
            if (FirstName.NotPresent())
            {
                MissingFirstName = true;
            }
            if (LastName.NotPresent())
            {
                MissingLastName = true;
            }
            if (Email.NotPresent())
            {
                MissingEmail = true;
            }
            if (Regex.Match(Email, @"^[\w\.+-]+@[\w-\.]+\.[a-z]{2,}$").Success is false)
            {
                MissingEmail = true;
            }
            if (PhoneNumber.NotPresent())
            {
                MissingPhoneNumber = true;
            }
            if (VehicleRegisterNumber.NotPresent())
            {
                MissingVehicleRegisterNumber = true;
            }
            return MissingFirstName is false && MissingLastName is false && MissingEmail is false && MissingPhoneNumber is false && MissingVehicleRegisterNumber is false;
        }

        /// <summary>
        /// Splits the profile's comma-separated plate string into one view model per entry, so
        /// "AB1,CD2" gives two. Entries are not trimmed here, and a null profile or plate string
        /// gives an empty list.
        /// </summary>
        private List<ViewModels.Profile.VehicleViewModel> UserVehicles(Services.Models.UserProfile profile)
        {
            List<ViewModels.Profile.VehicleViewModel> vehicles = new();
            if (profile?.VehicleRegistrationPlates is not null)
            {
                foreach (var vehicle in profile.VehicleRegistrationPlates.Split(',').ToList())
                {
                    vehicles.Add(new(vehicle));
                }
            }
            return vehicles;
        }

        private string GetPrice(double parkingPrice, List<Services.Models.Extra> extrasParam)
        {
            // With no extras the parking price alone is shown, so 200 gives "kr 200,-".
            if(extrasParam is null || (extrasParam is not null && extrasParam.Any() is false))
            {
                return $"kr {parkingPrice},-";
            }
            // The total starts from the parking field, and InitializeAsync passes that same price
            // as the parameter. Each offer line's unit price is then added once, so price 200 plus
            // lines of 50 and 30 gives "kr 280,-".
            double total = parking.Price;

            foreach (var extra in extrasParam)
            {
                foreach (var line in extra.OfferLines)
                {
                    total += line.PricePerUnit;
                }
            }
            return $"kr {total},-";
        }

        /// <summary>
        /// Flattens every offer line of every extra into one list, tagging each line with its
        /// extra's logo and id; null input gives an empty list.
        /// </summary>
        private List<OfferlineViewmodel> SetUpExtraList(List<Services.Models.Extra> extrasParam)
        {
            List<OfferlineViewmodel> offerLines = new();

            if (extrasParam is null)
            {
                return offerLines;
            }

            foreach (var extra in extrasParam)
            {
                foreach (var offerLine in extra.OfferLines)
                {
                    offerLines.Add(new OfferlineViewmodel(offerLine, extra.Logo, extra.Id));
                }
            }
            return offerLines;
        }

        /// <summary>
        /// Chooses one analytics call by precedence: a new booking first, then edit-details mode,
        /// then a modified booking with a change reference. If none applies, nothing is tracked.
        /// </summary>
        private void TrackBookParkingEvent(string eventToTrack, bool? userLoggedIn = null)
        {
            if (newParking)
            {
                AppAnalytics.AppCenterAnalytics.TrackEventBookParking(eventToTrack, iata, userLoggedIn);
            }
            else if (changeUserInfo)
            {
                AppAnalytics.AppCenterAnalytics.TracParkingUserInfoChanged(eventToTrack, iata);
            }
            else if(changeReference.IsPresent())
            {
                AppAnalytics.AppCenterAnalytics.TrackModifyParkingBooking(eventToTrack, iata, userLoggedIn);
            }
        }

        [RelayCommand]
        private async Task OnLoginAsync()
        {
            // A logged-in user is logged out first, so the login page always starts from a
            // signed-out state.
            if (_profileCore.IsUserLoggedIn())
            {
                await _profileCore.LogOut();
            }
            IsLockingScreen = true;
            AppAnalytics.AppCenterAnalytics.TrackUsersLoggedInTroughOutParking(null, _profileCore.IsUserLoggedIn());
            var navParam = new Prism.Navigation.NavigationParameters();
            // The ParkingLogin flag marks this login as coming from the booking flow.
            // OnNavigatedTo reloads the profile and cards when the navigation back carries this
            // flag as true.
            navParam.Add(Constants.NavParamKey.ParkingLogin, true);

            await NavigateToAsync("LoginPage", navParam);
            IsLockingScreen = false;
        }

        private void TrackUsersLoggedInTroughOutParking()
        {
            AppAnalytics.AppCenterAnalytics.TrackUsersLoggedInTroughOutParking(Constants.AppCenterEventCategory.ParkingUserInfoParkingPageLoggedInEventName, _profileCore.IsUserLoggedIn());
        }

        /// <summary>
        /// First arrival is handled by InitializeAsync, so this method only reacts to navigation
        /// back to the page. A return from login reloads the profile and cards, and a return from
        /// the card page applies the chosen card.
        /// </summary>
        public override async void OnNavigatedTo(Prism.Navigation.INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.GetNavigationMode() == Prism.Navigation.NavigationMode.New)
            {
                return;
            }

            IsLockingScreen = true;
            ErrorMessage = string.Empty;
            if (parameters.ContainsKey(Constants.NavParamKey.ParkingLogin) && parameters.GetValue<bool>(Constants.NavParamKey.ParkingLogin))
            {
                if (_profileCore.IsUserLoggedIn())
                {
                    UserNotLoggedIn = false;
                    IsLockingScreen = true;
                    var profile = await _profileCore.FetchProfile();

                    creditCards = await _creditCardService.GetCards();

                    FirstName = profile.FirstName;
                    LastName = profile.LastName;
                    Email = profile.Email;
                    PhoneNumber = profile.PhoneNumber;
                    Vehicles = new(UserVehicles(profile));
                    VehicleRegisterNumber = Vehicles.FirstOrDefault()?.VehicleNumber.Trim();
                }
                else
                {
                    UserNotLoggedIn = true;
                }

                // Unlike InitializeAsync, no booking details are consulted here, so the first
                // saved card is chosen.
                if (creditCards?.Any() == true)
                {
                    HasCreditCards = true;
                    var userCards = creditCards.Select(c =>
                    {
                        return new ViewModels.Profile.CreditCardViewModel(c);
                    }).ToList();
                    selectedCard = userCards.FirstOrDefault();
                    MaskedPan = selectedCard.MaskedPanFormatted;
                    CardExpiryDate = selectedCard.ExpiryDateFormatted;
                }
                else
                {
                    ShowSaveCardOption = !UserNotLoggedIn;
                }
            }
            else
            {
                var changedCreditCardDTO = parameters.GetValue<CreditCardPageModel.ChangedCreditCardDTO>(Constants.NavParamKey.ChangedCreditCardDTO);
                if (changedCreditCardDTO is not null)
                {
                    // The returned card and list replace the cached ones; a null selection also
                    // clears the shown number and expiry.
                    selectedCard = changedCreditCardDTO.SelectedCreditCard;
                    MaskedPan = changedCreditCardDTO.SelectedCreditCard?.MaskedPanFormatted;
                    CardExpiryDate = changedCreditCardDTO.SelectedCreditCard?.ExpiryDateFormatted;
                    creditCards = changedCreditCardDTO.CreditCards;
                    // A card chosen on the card page turns off both the save-card choice and its
                    // option.
                    ShowSaveCardOption = SaveCreditCard = false;
                }
                else if (!parameters.ContainsKey(Constants.NavParamKey.ParkingLogin) && parameters.GetValue<bool>(Constants.NavParamKey.ParkingLogin) is true)
                {
                    ErrorMessage = Resources.Strings.Strings.Error_General;
                    IsBusy = false;
                }
            }
            IsLockingScreen = false;
        }

        public override void PageAppearing(string pageName)
        {
            base.PageAppearing(pageName);
        }
    }
}

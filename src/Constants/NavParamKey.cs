/*
 * Holds the string keys for navigation parameters, one per field, plus a ready-made parameter set
 * that turns off navigation animation. Each key's value comes from nameof, so it is exactly the
 * field's identifier, spelling included. Renaming a field through the compiler changes the string
 * for every caller that uses the field, but not for code that wrote the text as a literal. The
 * keys are static readonly fields, not constants, so they cannot be used in attribute arguments or
 * switch case labels.
 */
using Prism.Navigation;

namespace IxdaLix.Constants
{
    public static class NavParamKey
    {
        /// <summary>
        /// A property, not a field: each read builds a new NavigationParameters, so a caller may
        /// add its own entries to the result without changing what the next caller receives.
        /// </summary>
        public static NavigationParameters NoAnimationParamsList
        {
            get
            {
                var navigationParameters = new NavigationParameters();
                // Prism reads the "animated" entry as its animation flag, so false asks for
                // navigation without a transition.
                navigationParameters.Add("animated", false);
                return navigationParameters;
            }
        }
        /// <summary>
        /// The value of each key is its own name, e.g. AddCardDto holds "AddCardDto".
        /// </summary>
        public static readonly string AddCardDto = nameof(AddCardDto);
        public static readonly string AissitantPageDTO = nameof(AissitantPageDTO);
        public static readonly string ChangedCreditCardDTO = nameof(ChangedCreditCardDTO);
        public static readonly string Consents = nameof(Consents);
        public static readonly string Coupon = nameof(Coupon);
        public static readonly string Coupons = nameof(Coupons);
        public static readonly string CreditCardPageDTO = nameof(CreditCardPageDTO);
        public static readonly string CreditCardPageReturnedCards = nameof(CreditCardPageReturnedCards);
        public static readonly string DeleteProfileResult = nameof(DeleteProfileResult);
        public static readonly string EditParkingInfoDto = nameof(EditParkingInfoDto);
        public static readonly string EvChargingDTO = nameof(EvChargingDTO);
        public static readonly string EvChargingIntroPageDTO = nameof(EvChargingIntroPageDTO);
        public static readonly string EvChargingConfirmationDTO = nameof(EvChargingConfirmationDTO);
        public static readonly string ExtrasParkingDTO = nameof(ExtrasParkingDTO);
        public static readonly string FacilityDTO = nameof(FacilityDTO);
        public static readonly string FacilityViewModel = nameof(FacilityViewModel);
        public static readonly string FacilitiesToFlight = nameof(FacilitiesToFlight);
        public static readonly string FacilitiesAddedToFlight = nameof(FacilitiesAddedToFlight);
        /// <summary>
        /// FacilitiesFilters and FacilityFilters are two separate keys with different strings; a
        /// value stored under one cannot be read under the other.
        /// </summary>
        public static readonly string FacilitiesFilters = nameof(FacilitiesFilters);
        public static readonly string FacilityFilters = nameof(FacilityFilters);
        public static readonly string FindParking = nameof(FindParking);
        public static readonly string FindParkingBooking = nameof(FindParkingBooking);
        public static readonly string FindParkingFromFlight = nameof(FindParkingFromFlight);
        public static readonly string FindParkingFromCancel = nameof(FindParkingFromCancel);
        public static readonly string FindParkingFromChange = nameof(FindParkingFromChange);
        public static readonly string FindReturn = nameof(FindReturn);
        public static readonly string FlightAdded = nameof(FlightAdded);
        public static readonly string FlightCityCountry = nameof(FlightCityCountry);
        public static readonly string FollowedTravel = nameof(FollowedTravel);
        public static readonly string SelectedFollowedTravel = nameof(SelectedFollowedTravel);
        public static readonly string TransportAddedToFlight = nameof(TransportAddedToFlight);
        public static readonly string IrrStatusMessages = nameof(IrrStatusMessages);
        public static readonly string LostLuggageBaggageHandlers = nameof(LostLuggageBaggageHandlers);
        public static readonly string LostLuggageBaggageHandler = nameof(LostLuggageBaggageHandler);
        public static readonly string MapPageName = nameof(MapPageName);
        public static readonly string MyParkings = nameof(MyParkings);
        public static readonly string MyProfileDTO = nameof(MyProfileDTO);
        public static readonly string NetsPageDTO = nameof(NetsPageDTO);
        public static readonly string NetsPageParkingDTO = nameof(NetsPageParkingDTO);
        public static readonly string ParkingLogin = nameof(ParkingLogin);
        public static readonly string ParkingNetsFailedPageDTO = nameof(ParkingNetsFailedPageDTO);
        public static readonly string ParkingResumePageDTO = nameof(ParkingResumePageDTO);
        public static readonly string ParkingReceiptPageDTO = nameof(ParkingReceiptPageDTO);
        
        /// <summary>
        /// Keys are matched as exact, case-sensitive strings, so sender and receiver must use the
        /// same field.
        /// </summary>
        public static readonly string Parkings = nameof(Parkings);
        public static readonly string ParkingStatus = nameof(ParkingStatus);
        public static readonly string PreOrder = nameof(PreOrder);
        public static readonly string PreviousSuggestions = nameof(PreviousSuggestions);
        /// <summary>
        /// Same string as PageName.SearchTravelPage; the two fields are independent, and only their
        /// values coincide.
        /// </summary>
        public static readonly string SearchTravelPage = nameof(SearchTravelPage);
        public static readonly string SelectedAirport = nameof(SelectedAirport);
        public static readonly string SmsSentTextDTO = nameof(SmsSentTextDTO);
        public static readonly string StartChargingDTO = nameof(StartChargingDTO);
        public static readonly string StartChargingChangeCardDTO = nameof(StartChargingChangeCardDTO);
        public static readonly string StartParkingDTO = nameof(StartParkingDTO);
        public static readonly string TipsOfferPageDTO = nameof(TipsOfferPageDTO);
        public static readonly string TripPlannerSearchPageDTO = nameof(TripPlannerSearchPageDTO);
        public static readonly string TripPlannerDetailDTO = nameof(TripPlannerDetailDTO);
        public static readonly string TravelContext = nameof(TravelContext);
        public static readonly string TripPattern = nameof(TripPattern);
        public static readonly string UpdateProfile = nameof(UpdateProfile);
        public static readonly string UserProfile = nameof(UserProfile);
        /// <summary>
        /// A field added here gets its value from nameof like the others, so no separate string
        /// needs to be kept in step.
        /// </summary>
        public static readonly string WebCameraPageIata = nameof(WebCameraPageIata);
    }
}

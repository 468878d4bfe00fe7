/*
 * Page identifiers whose string values come from nameof and so equal their field names. Most are
 * static readonly fields that are read at runtime, while two are const and can appear wherever a
 * compile-time constant is required. Every value is the plain page name with no path or query,
 * e.g. CouponPage holds "CouponPage".
 */
namespace IxdaLix.Constants
{
    public static class PageName
    {
        public static readonly string AboutMePage = nameof(AboutMePage);
        public static readonly string AboutTheAppPage = nameof(AboutTheAppPage);
        public static readonly string AddCreditCardPage = nameof(AddCreditCardPage);
        public static readonly string AssistantPage = nameof(AssistantPage);
        public static readonly string AssistantSmsReturnPage = nameof(AssistantSmsReturnPage);
        /// <summary>
        /// Unlike its neighbours this is const, so it can be used in switch case labels and
        /// attribute arguments, and its value is copied into each caller at compile time.
        /// </summary>
        public const string AirportsPage = nameof(AirportsPage);
        public static readonly string ConsentGroupPage = nameof(ConsentGroupPage);
        public static readonly string CouponPage = nameof(CouponPage);
        public static readonly string CouponsPage = nameof(CouponsPage);
        public static readonly string CreditCardPage = nameof(CreditCardPage);
        public static readonly string DeleteProfilePage = nameof(DeleteProfilePage);
        public static readonly string EmailPage = nameof(EmailPage);
        public static readonly string ExtrasParkingPage = nameof(ExtrasParkingPage);
        public static readonly string FacilitiesPage = nameof(FacilitiesPage);
        public static readonly string FacilityDetailsPage = nameof(FacilityDetailsPage);
        public static readonly string FacilityFilterPage = nameof(FacilityFilterPage);
        public static readonly string FindParkingPage = nameof(FindParkingPage);
        public static readonly string FlightPage = nameof(FlightPage);
        public static readonly string HandlerPage = nameof(HandlerPage);
        public static readonly string LandingPage = nameof(LandingPage);
        public static readonly string LostLuggagePage = nameof(LostLuggagePage);
        public static readonly string MyConsentPage = nameof(MyConsentPage);
        public static readonly string MyParkingsPage = nameof(MyParkingsPage);
        public static readonly string MyProfilePage = nameof(MyProfilePage);
        public static readonly string NetsPage = nameof(NetsPage);
        public static readonly string OnAirportPage = nameof(OnAirportPage);
        public static readonly string ParkingResumeReceiptPage = nameof(ParkingResumeReceiptPage);
        public static readonly string PasswordPage = nameof(PasswordPage);
        public static readonly string PhonePage = nameof(PhonePage);
        /// <summary>
        /// Shares its string with NavParamKey.SearchTravelPage; the two fields are separate.
        /// </summary>
        public static readonly string SearchTravelPage = nameof(SearchTravelPage);
        public static readonly string StatusMessagesPage = nameof(StatusMessagesPage);
        public static readonly string TipsOfferPage = nameof(TipsOfferPage);
        public static readonly string TripPlannerDetailPage = nameof(TripPlannerDetailPage);
        public static readonly string TripPlannerSearchPage = nameof(TripPlannerSearchPage);
        public static readonly string UserInfoParkingPage = nameof(UserInfoParkingPage);
        public static readonly string VehiclePage = nameof(VehiclePage);
        public static readonly string WebCameraPage = nameof(WebCameraPage);
        /// <summary>
        /// Also const, and declared last rather than in the alphabetical order the other names
        /// follow.
        /// </summary>
        public const string LoginPage = nameof(LoginPage);
           }
}

using System;using IxdaLix.Pages.Base;using IxdaLix.Pages.Common;using Prism;using Prism.Ioc;using Prism.Navigation;using IxdaLix.Pages;

namespace IxdaLix.Extensions.PrismExtensions
{
    /// <summary>
    /// Prism builder extension that makes every page reachable by navigation; a page missing here
    /// cannot be navigated to by name.
    /// </summary>
    public static class RegisterNavigationExtension
    {
        /// <summary>
        /// Returns the same builder so it can be chained with the other startup extensions.
        /// </summary>
        public static PrismAppBuilder RegisterNavigation(this PrismAppBuilder builder) =>
            builder.RegisterTypes(container =>
            {
                // Registered without a view model, so this page gets no view model of its own from
                // the container.
                container.RegisterForNavigation<BaseNavigationPage>();
                // NOT YET BUILT: container.RegisterForNavigation<AssistantPage, AssistantPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<AssistantSmsReturnPage, AssistantSmsReturnPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<CouponPage, CouponPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<CouponsPage, CouponsPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<FacilitiesPage, FacilitiesPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<FacilityDetailsPage, FacilityDetailsPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<FacilityFilterPage, FacilityFilterPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<HandlerPage, HandlerPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<LostLuggagePage, LostLuggagePageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<OnAirportPage, OnAirportPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<TipsOfferPage, TipsOfferPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<TripPlannerDetailPage, TripPlannerDetailPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<TripPlannerSearchPage, TripPlannerSearchPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<WebCameraPage, WebCameraPageModel>();

                // The tabbed root is registered, like the navigation page, with no paired view
                // model.
                container.RegisterForNavigation<TabbedRootPage>();

                // NOT YET BUILT: container.RegisterForNavigation<AirportsPage, AirportsPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<NetsPage, NetsPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<StatusMessagesPage, StatusMessagesPageModel>();

                // NOT YET BUILT: container.RegisterForNavigation<ExtrasParkingPage, ExtrasParkingPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<FindParkingPage, FindParkingPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<MyParkingsPage, MyParkingsPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<ParkingResumeReceiptPage, ParkingResumeReceiptPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<UserInfoParkingPage, UserInfoParkingPageModel>();

                // NOT YET BUILT: container.RegisterForNavigation<AboutMePage, AboutMePageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<AboutTheAppPage, AboutTheAppPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<AddCreditCardPage, AddCreditCardPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<ConsentGroupPage, ConsentGroupPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<CreditCardPage, CreditCardPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<DeleteProfilePage, DeleteProfilePageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<EmailPage, EmailPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<MyConsentPage, MyConsentPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<MyProfilePage, MyProfilePageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<LoginPage, LoginPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<PasswordPage, PasswordPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<PhonePage, PhonePageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<ProfileTabPage, ProfileTabPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<VehiclePage, VehiclePageModel>();

                // Each page is paired with its view model; navigating by the page name builds both
                // through the container.
                // NOT YET BUILT: container.RegisterForNavigation<FlightPage, FlightPageModel>();

                // NOT YET BUILT: container.RegisterForNavigation<LandingPage, LandingPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<SearchTravelPage, SearchTravelPageModel>();
                // NOT YET BUILT: container.RegisterForNavigation<TravelsPage, TravelsPageModel>();
            });

        /// <summary>
        /// Hooks a global navigation observer; the subscription body is empty, so navigation events
        /// currently have no effect.
        /// </summary>
        public static PrismAppBuilder AddPageNavigationObserver(this PrismAppBuilder builder) =>
            builder.AddGlobalNavigationObserver((containerRegistry, context) =>
            {
                context.Subscribe(x =>
                {
                });
            });
    }
}

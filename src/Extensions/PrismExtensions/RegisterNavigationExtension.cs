/*
 * Registers the app's pages with Prism's container so they can be reached by navigation, and
 * attaches a global observer to navigation events. Most pages are paired with a page model, which
 * Prism sets as the page's binding context when it navigates there. BaseNavigationPage and
 * TabbedRootPage are registered without one. Both methods return the builder so they can be
 * chained during startup.
 */
using System;using IxdaLix.Pages.Base;using IxdaLix.Pages.Common;using Prism;using Prism.Ioc;using Prism.Navigation;using IxdaLix.Pages;

namespace IxdaLix.Extensions.PrismExtensions
{
    public static class RegisterNavigationExtension
    {
        /// <summary>
        /// Each RegisterForNavigation call makes a page resolvable by a navigation key, which by
        /// default is the page type's name. For example, navigating to "LoginPage" creates a
        /// LoginPage bound to a new LoginPageModel. A page left out of this list cannot be reached
        /// by name.
        /// </summary>
        public static PrismAppBuilder RegisterNavigation(this PrismAppBuilder builder) =>
            builder.RegisterTypes(container =>
            {
                // No page model type is given here, so this page is not explicitly paired with
                // one.
                container.RegisterForNavigation<BaseNavigationPage>();
                container.RegisterForNavigation<AssistantPage, AssistantPageModel>();
                container.RegisterForNavigation<AssistantSmsReturnPage, AssistantSmsReturnPageModel>();
                container.RegisterForNavigation<CouponPage, CouponPageModel>();
                container.RegisterForNavigation<CouponsPage, CouponsPageModel>();
                container.RegisterForNavigation<FacilitiesPage, FacilitiesPageModel>();
                container.RegisterForNavigation<FacilityDetailsPage, FacilityDetailsPageModel>();
                container.RegisterForNavigation<FacilityFilterPage, FacilityFilterPageModel>();
                container.RegisterForNavigation<HandlerPage, HandlerPageModel>();
                container.RegisterForNavigation<LostLuggagePage, LostLuggagePageModel>();
                container.RegisterForNavigation<OnAirportPage, OnAirportPageModel>();
                container.RegisterForNavigation<TipsOfferPage, TipsOfferPageModel>();
                container.RegisterForNavigation<TripPlannerDetailPage, TripPlannerDetailPageModel>();
                container.RegisterForNavigation<TripPlannerSearchPage, TripPlannerSearchPageModel>();
                container.RegisterForNavigation<WebCameraPage, WebCameraPageModel>();

                // Like BaseNavigationPage, this page is registered without an explicit page model.
                container.RegisterForNavigation<TabbedRootPage>();

                container.RegisterForNavigation<AirportsPage, AirportsPageModel>();
                container.RegisterForNavigation<NetsPage, NetsPageModel>();
                container.RegisterForNavigation<StatusMessagesPage, StatusMessagesPageModel>();

                container.RegisterForNavigation<ExtrasParkingPage, ExtrasParkingPageModel>();
                container.RegisterForNavigation<FindParkingPage, FindParkingPageModel>();
                container.RegisterForNavigation<MyParkingsPage, MyParkingsPageModel>();
                container.RegisterForNavigation<ParkingResumeReceiptPage, ParkingResumeReceiptPageModel>();
                container.RegisterForNavigation<UserInfoParkingPage, UserInfoParkingPageModel>();

                container.RegisterForNavigation<AboutMePage, AboutMePageModel>();
                container.RegisterForNavigation<AboutTheAppPage, AboutTheAppPageModel>();
                container.RegisterForNavigation<AddCreditCardPage, AddCreditCardPageModel>();
                container.RegisterForNavigation<ConsentGroupPage, ConsentGroupPageModel>();
                container.RegisterForNavigation<CreditCardPage, CreditCardPageModel>();
                container.RegisterForNavigation<DeleteProfilePage, DeleteProfilePageModel>();
                container.RegisterForNavigation<EmailPage, EmailPageModel>();
                container.RegisterForNavigation<MyConsentPage, MyConsentPageModel>();
                container.RegisterForNavigation<MyProfilePage, MyProfilePageModel>();
                container.RegisterForNavigation<LoginPage, LoginPageModel>();
                container.RegisterForNavigation<PasswordPage, PasswordPageModel>();
                container.RegisterForNavigation<PhonePage, PhonePageModel>();
                container.RegisterForNavigation<ProfileTabPage, ProfileTabPageModel>();
                container.RegisterForNavigation<VehiclePage, VehiclePageModel>();

                // Pairing is per call, so moving a page to another group in this list does not
                // change its key or its model.
                container.RegisterForNavigation<FlightPage, FlightPageModel>();

                container.RegisterForNavigation<LandingPage, LandingPageModel>();
                container.RegisterForNavigation<SearchTravelPage, SearchTravelPageModel>();
                container.RegisterForNavigation<TravelsPage, TravelsPageModel>();
            });

        /// <summary>
        /// Adds an observer that Prism calls for navigation across the whole app. Through
        /// context.Subscribe it receives each navigation event after the container is set up.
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

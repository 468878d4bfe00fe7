/*
 * Registers each app service interface with its implementation in Prism's container as a
 * singleton. One instance is created when the interface is first resolved, and every page model
 * and service that asks for it shares that instance. Services that depend on other services get
 * them from the same container, so those instances are shared too. The method returns the builder
 * so it can be chained at startup.
 */
using System;using IxdaLix.Services.Entur;using IxdaLix.Services.ShareService;using IxdaLix.Services.Web;using Prism;using Prism.Ioc;using IxdaLix.Services;

namespace IxdaLix.Extensions.PrismExtensions
{
    public static class RegisterServiceExtension
    {
        public static PrismAppBuilder RegisterServices(this PrismAppBuilder builder)
        {
            // Every registration here is a singleton. Any state a service keeps in its fields
            // lasts as long as the container and is seen by every consumer, so services must not
            // hold data meant for a single page.
            builder.RegisterTypes(container =>
            {
                // A singleton registered by type is built when it is first resolved, after the
                // container is set up. Because of this, the order of lines in this block does not
                // decide which service is built first.
                container.RegisterSingleton<IAccountStore, AccountStore>();
                container.RegisterSingleton<IAirportService, AirportService>();
                container.RegisterSingleton<IAppInformationService, AppInformationService>();
                container.RegisterSingleton<IAssistantService, AssistantService>();
                container.RegisterSingleton<IAlrevelAirportsService, AlrevelAirportsService>();
                container.RegisterSingleton<IBaggageService, BaggageService>();
                container.RegisterSingleton<IWelnovelService, WelnovelService>();
                container.RegisterSingleton<IConnectivityService, ConnectivityService>();
                container.RegisterSingleton<IDeviceService, DeviceService>();
                container.RegisterSingleton<IConsentsService, ConsentsService>();
                container.RegisterSingleton<ICreditCardService, CreditCardService>();
                container.RegisterSingleton<IFacilitiesWebService, FacilitiesWebService>();
                container.RegisterSingleton<IFlightWebService, FlightWebService>();
                container.RegisterSingleton<IFollowFlightService, FollowFlightService>();
                container.RegisterSingleton<IEmailService, EmailService>();
                container.RegisterSingleton<IEnTurService, EnTurService>();
                container.RegisterSingleton<IHotelService, HotelService>();
                container.RegisterSingleton<IInformationService, InformationService>();
                container.RegisterSingleton<IInternalService, InternalService>();
                container.RegisterSingleton<ILocationService, LocationService>();
                container.RegisterSingleton<ILoginService, LoginService>();
                container.RegisterSingleton<IOptimizelyService, OptimizelyService>();
                container.RegisterSingleton<IParkingService, ParkingService>();
                container.RegisterSingleton<IPermissionsService, PermissionsService>();
                container.RegisterSingleton<IPhoneService, PhoneService>();
                container.RegisterSingleton<IProfileCore, ProfileCore>();
                container.RegisterSingleton<IProfileWebService, ProfileWebService>();
                container.RegisterSingleton<IPushService, PushService>();
                container.RegisterSingleton<IQueueWebService, QueueWebService>();
                container.RegisterSingleton<IShareService, ShareService>();
                container.RegisterSingleton<ISmsService, SmsService>();
                container.RegisterSingleton<IStatusMessagesWebService, StatusMessagesWebService>();
                container.RegisterSingleton<ITipsWebService, TipsWebService>();
                container.RegisterSingleton<ITravelService, TravelService>();
                container.RegisterSingleton<IWeatherService, WeatherService>();
                // To add a service, register its interface here. A page model whose constructor
                // asks for an unregistered interface fails to resolve when its page is navigated
                // to.
                container.RegisterSingleton<IWebViewUtils, WebViewUtils>();
            });

            return builder;
        }
    }
}

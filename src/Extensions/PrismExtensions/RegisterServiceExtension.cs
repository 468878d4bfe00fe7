using System;using IxdaLix.Services.Entur;using IxdaLix.Services.ShareService;using IxdaLix.Services.Web;using Prism;using Prism.Ioc;using IxdaLix.Services;

namespace IxdaLix.Extensions.PrismExtensions
{
    /// <summary>
    /// Registers the app services with the Prism container.
    /// </summary>
    public static class RegisterServiceExtension
    {
        /// <summary>
        /// Returns the builder unchanged after queuing the registrations, so calls can be chained.
        /// </summary>
        public static PrismAppBuilder RegisterServices(this PrismAppBuilder builder)
        {
            builder.RegisterTypes(container =>
            {
                // Every service is a singleton: one shared instance for the app's lifetime, so any
                // state it holds is seen by every page model that resolves it.
                // NOT YET BUILT: container.RegisterSingleton<IAirportService, AirportService>();
                // NOT YET BUILT: container.RegisterSingleton<IAppInformationService, AppInformationService>();
                // NOT YET BUILT: container.RegisterSingleton<IAssistantService, AssistantService>();
                // NOT YET BUILT: container.RegisterSingleton<IAlrevelAirportsService, AlrevelAirportsService>();
                // NOT YET BUILT: container.RegisterSingleton<IBaggageService, BaggageService>();
                // NOT YET BUILT: container.RegisterSingleton<IWelnovelService, WelnovelService>();
                // NOT YET BUILT: container.RegisterSingleton<IConnectivityService, ConnectivityService>();
                // NOT YET BUILT: container.RegisterSingleton<IDeviceService, DeviceService>();
                // NOT YET BUILT: container.RegisterSingleton<IConsentsService, ConsentsService>();
                // NOT YET BUILT: container.RegisterSingleton<ICreditCardService, CreditCardService>();
                // NOT YET BUILT: container.RegisterSingleton<IFacilitiesWebService, FacilitiesWebService>();
                // NOT YET BUILT: container.RegisterSingleton<IFlightWebService, FlightWebService>();
                // NOT YET BUILT: container.RegisterSingleton<IFollowFlightService, FollowFlightService>();
                // NOT YET BUILT: container.RegisterSingleton<IEmailService, EmailService>();
                // NOT YET BUILT: container.RegisterSingleton<IEnTurService, EnTurService>();
                // NOT YET BUILT: container.RegisterSingleton<IHotelService, HotelService>();
                // NOT YET BUILT: container.RegisterSingleton<IInformationService, InformationService>();
                // NOT YET BUILT: container.RegisterSingleton<IInternalService, InternalService>();
                // NOT YET BUILT: container.RegisterSingleton<ILocationService, LocationService>();
                // NOT YET BUILT: container.RegisterSingleton<ILoginService, LoginService>();
                // NOT YET BUILT: container.RegisterSingleton<IOptimizelyService, OptimizelyService>();
                // NOT YET BUILT: container.RegisterSingleton<IParkingService, ParkingService>();
                container.RegisterSingleton<IPhoneService, PhoneService>();
                // Registered as a singleton like the rest, so all consumers share one profile
                // instance.
                // NOT YET BUILT: container.RegisterSingleton<IProfileCore, ProfileCore>();
                // NOT YET BUILT: container.RegisterSingleton<IProfileWebService, ProfileWebService>();
                // NOT YET BUILT: container.RegisterSingleton<IPushService, PushService>();
                // NOT YET BUILT: container.RegisterSingleton<IQueueWebService, QueueWebService>();
                // NOT YET BUILT: container.RegisterSingleton<IShareService, ShareService>();
                // NOT YET BUILT: container.RegisterSingleton<ISmsService, SmsService>();
                // NOT YET BUILT: container.RegisterSingleton<IStatusMessagesWebService, StatusMessagesWebService>();
                // NOT YET BUILT: container.RegisterSingleton<ITipsWebService, TipsWebService>();
                // NOT YET BUILT: container.RegisterSingleton<ITravelService, TravelService>();
                // NOT YET BUILT: container.RegisterSingleton<IWeatherService, WeatherService>();
            });

            return builder;
        }
    }
}

/*
 * Backs a lost-luggage contact page for one airline and its baggage handler. Initialize reads the
 * navigation parameters, stores the airline, handler and IATA code, and derives the phone number
 * and combined name the view binds to. Three commands place a call, send an email or open a web
 * address, and each first logs an analytics event tagged with the stored IATA code and airline
 * name. Initialize has to run before any command, because the commands read Airline and iata.
 */
using System.Diagnostics.CodeAnalysis;
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using Prism.Navigation;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using Prism.Services;

using System.Threading.Tasks;

namespace IxdaLix.Pages;

public partial class HandlerPageModel : BaseContentPageModel
{
    /// <summary>
    /// Set only in Initialize and read only when analytics events are logged.
    /// </summary>
    private string iata;

    private readonly IDeviceService _deviceService;
    private readonly IEmailService _emailService;
    private readonly IPageDialogService _pageDialogService;
    private readonly IPhoneService _phoneService;

    [ObservableProperty] private Airline _airline;
    [ObservableProperty] private BaggageHandler _handler;
    [ObservableProperty] private string _airlinePhone;
    [ObservableProperty] private string _baggageHandler;

    public HandlerPageModel(IDeviceService deviceService,
        IEmailService emailService,
        IPageDialogService pageDialogService,
        IPhoneService phoneService,
        INavigationService navigationService,
        IOptimizelyService optimizelyService) : base(navigationService, optimizelyService)
    {
        _deviceService = deviceService;
        _emailService = emailService;
        _pageDialogService = pageDialogService;
        _phoneService = phoneService;
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        var handlerNavParameters = parameters.GetValue<HandlerNavParameters>(NavParamKey.LostLuggageBaggageHandler);

        // Without these parameters nothing is assigned and the bound properties keep their
        // defaults.
        if (handlerNavParameters != null)
        {
            Airline = handlerNavParameters.Airline;
            Handler = handlerNavParameters.BaggageHandler;
            iata = handlerNavParameters.Iata;
            // Uses the airline's local number when IsPresent reports one, otherwise its general
            // phone number.
            AirlinePhone = Airline.LocalNumber.IsPresent() ? Airline.LocalNumber : Airline.Phone;
            // Joins the airline name, a localized string and the handler name with no spaces added
            // between them.
            BaggageHandler = Airline.Name + Strings.HandlerPage_Handler + Handler.Name;
        }
    }
    
    [RelayCommand]
    private async Task OnCallPhoneNumber(string number)
    {
        TrackLostLuggageEvent(string.Empty, Airline.Name, AppCenterEventCategory.LostLuggagePhoneContact);

        // Removes every space and turns every plus into 00, so "+31 20 123" becomes "003120123".
        var parsedNumber = number.Replace(" ", "").Replace("+", "00");
        
        // The alert is shown only when Call reports that the call could not be started.
        if (!_phoneService.Call(parsedNumber))
        {
            await _pageDialogService.DisplayAlertAsync(Strings.HandlerPage_PhoneDialogTitle, Strings.HandlerPage_PhoneDialogDesc, Strings.General_Ok);
        }
    }

    [RelayCommand]
    private async Task OnSendEmail(string email)
    {
        TrackLostLuggageEvent(string.Empty, Airline.Name, AppCenterEventCategory.LostLuggageEmailContact);

        // The alert is shown only when SendEmail reports success.
        if (await _emailService.SendEmail(email))
        {
            await _pageDialogService.DisplayAlertAsync(Strings.HandlerPage_EmailDialogTitle, Strings.HandlerPage_EmailDialogDesc, Strings.General_Ok);
        }
    }
    
    [RelayCommand]
    private async Task OpenWebAdress(string webAddress)
    {
        TrackLostLuggageEvent(string.Empty, Airline.Name,AppCenterEventCategory.LostLuggageWebContact);
        await _deviceService.OpenUrlAsync(webAddress);
    }
    
    private void TrackLostLuggageEvent(string eventName, string airlinename, string contactType)
    {
        // Each caller passes an empty event name, and the last argument is always null.
        AppCenterAnalytics.TrackEventLostLuggage(eventName, iata, airlinename, contactType, null);
    }

    /// <summary>
    /// Read in Initialize under NavParamKey.LostLuggageBaggageHandler.
    /// </summary>
    internal class HandlerNavParameters
    {
        public Airline Airline { get; set; }
        public BaggageHandler BaggageHandler { get; set; }
        public string Iata { get; set; }
    }
}

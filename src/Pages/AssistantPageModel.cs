using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Pages.Base;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using Prism.Navigation;

namespace IxdaLix.Pages;

/// <summary>
/// The special assistance request: the traveller's name, flight and date and what help is needed,
/// sent by SMS to the assistance service; then its confirmation page.
/// </summary>
public partial class AssistantPageModel : BaseContentPageModel
{
    private readonly ISmsService _smsService;
    private Assistant assistant;
    private string iata;

    [ObservableProperty]
    private string _description;

    [ObservableProperty]
    private string _firstName;

    [ObservableProperty]
    private string _lastName;

    [ObservableProperty]
    private string _flightNr;

    [ObservableProperty]
    private DateTime _date = DateTime.Today;

    [ObservableProperty]
    private string _request;

    public AssistantPageModel(ISmsService smsService, INavigationService navigationService, IOptimizelyService optimizelyService)
        : base(navigationService, optimizelyService)
    {
        _smsService = smsService;
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        var dto = parameters.GetValue<AissitantPageDTO>(NavParamKey.AissitantPageDTO);
        if (dto is null) return;

        assistant = dto.AssistantService;
        iata = dto.Iata;
        Title = assistant?.Service?.Title;
        Description = assistant?.Service?.Description;
        AppCenterAnalytics.TrackEventAssistant($"Opened {iata}");
    }

    [RelayCommand]
    private async Task SendSms()
    {
        ErrorMessage = string.Empty;
        var body = $"{FirstName} {LastName}\n{FlightNr} {Date:dd.MM.yyyy} {iata}\n{Request}";

        if (!await _smsService.SendSms(body, assistant?.Service?.SmsNumber))
        {
            ErrorMessage = Strings.AssistantPage_SendSmsError;
            return;
        }

        AppCenterAnalytics.TrackEventAssistant($"SmsSent {iata}");
        await NavigateToAsync(PageName.AssistantSmsReturnPage, new NavigationParameters
        {
            { NavParamKey.SmsSentTextDTO, assistant?.SmsSentText }
        });
    }

    public class AissitantPageDTO
    {
        public Assistant AssistantService { get; set; }

        public string Iata { get; set; }
    }
}

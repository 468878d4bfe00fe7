using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using Prism.Navigation;
using Prism.Services;
using Strings = IxdaLix.Resources.Strings.Strings;

namespace IxdaLix.Pages;

/// <summary>
/// The consents of one group, each switched on or off at the consents API; a mandatory consent
/// can't be withdrawn here.
/// </summary>
public partial class ConsentGroupPageModel : BaseContentPageModel
{
    private readonly IConsentsService _consentsService;
    private readonly IDeviceService _deviceService;
    private readonly IPageDialogService _pageDialogService;

    [ObservableProperty]
    private string _groupTitle;

    [ObservableProperty]
    private List<Consent> _consents;

    public ConsentGroupPageModel(
        IConsentsService consentsService,
        IDeviceService deviceService,
        IPageDialogService pageDialogService,
        INavigationService navigationService,
        IOptimizelyService optimizelyService) : base(navigationService, optimizelyService)
    {
        _consentsService = consentsService;
        _deviceService = deviceService;
        _pageDialogService = pageDialogService;
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        var group = parameters.GetValue<ConsentsGrouped>(NavParamKey.Consents);
        GroupTitle = group?.Title;
        Consents = group?.Consents ?? new List<Consent>();
    }

    [RelayCommand]
    private async Task ToggleConsent(Consent consent)
    {
        if (consent.HasConsented && consent.IsMandatory)
        {
            await _pageDialogService.DisplayAlertAsync(Strings.Error_Obs, Strings.ProfilePage_MyConsent_ConsentDialogNotAcceptable, Strings.Dialogs_OK);
            return;
        }

        bool updated;
        try
        {
            updated = await _consentsService.UpdateConsent(!consent.HasConsented, consent.ConsentKey);
        }
        catch (Exception)
        {
            updated = false;
        }

        if (!updated)
        {
            await _pageDialogService.DisplayAlertAsync(Strings.Error_Oops, Strings.ProfilePage_MyConsent_UpdateFailed, Strings.Dialogs_OK);
            return;
        }

        consent.HasConsented = !consent.HasConsented;
    }

    [RelayCommand]
    private async Task OpenLink(Consent consent)
    {
        if (consent.Link.IsPresent())
        {
            await _deviceService.OpenUrlAsync(consent.Link);
        }
    }
}

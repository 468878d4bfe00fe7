using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using Prism.Navigation;
using Strings = IxdaLix.Resources.Strings.Strings;

namespace IxdaLix.Pages;

/// <summary>
/// The groups of the user's consents; a group opens ConsentGroupPage with its consents.
/// </summary>
public partial class MyConsentPageModel : BaseContentPageModel
{
    private readonly IConsentsService _consentsService;

    [ObservableProperty]
    private List<ConsentsGrouped> _groups;

    public MyConsentPageModel(
        IConsentsService consentsService,
        INavigationService navigationService,
        IOptimizelyService optimizelyService) : base(navigationService, optimizelyService)
    {
        _consentsService = consentsService;
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        LoadConsents().RunForget();
    }

    private async Task LoadConsents()
    {
        IsBusy = true;
        try
        {
            Groups = await _consentsService.GetUserConsents() ?? new List<ConsentsGrouped>();
            ErrorMessage = string.Empty;
        }
        catch (Exception)
        {
            ErrorMessage = Strings.Error_CouldNotFetchData;
        }
        finally
        {
            IsBusy = false;
        }
    }

    [RelayCommand]
    private async Task SelectGroup(ConsentsGrouped group) =>
        await NavigateToAsync(PageName.ConsentGroupPage, new NavigationParameters { { NavParamKey.Consents, group } });
}

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdaLix.Constants;
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using Prism.Navigation;

namespace IxdaLix.Pages;

/// <summary>
/// Category and allergen filters for the facilities list: it gets every tag and hands back only
/// the selected ones.
/// </summary>
public partial class FacilityFilterPageModel : BaseContentPageModel
{
    [ObservableProperty]
    private List<FacilityFilter> _facilityTags = new();

    [ObservableProperty]
    private List<FacilityFilter> _allergyTags = new();

    public FacilityFilterPageModel(INavigationService navigationService, IOptimizelyService optimizelyService)
        : base(navigationService, optimizelyService)
    {
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        var filters = parameters.GetValue<FacilitieFiltersDto>(NavParamKey.FacilityFilters);
        if (filters is null) return;

        FacilityTags = filters.FacilityTags;
        AllergyTags = filters.AllgeriesTags;
    }

    [RelayCommand]
    private void Select(FacilityFilter filter) => filter.Selected = !filter.Selected;

    [RelayCommand]
    private async Task ShowResult()
    {
        await GoBack(new NavigationParameters
        {
            {
                NavParamKey.FacilityFilters, new FacilitieFiltersDto
                {
                    FacilityTags = FacilityTags.Where(f => f.Selected).ToList(),
                    AllgeriesTags = AllergyTags.Where(f => f.Selected).ToList(),
                }
            }
        });
    }

    public class FacilitieFiltersDto
    {
        public List<FacilityFilter> FacilityTags { get; set; }

        public List<FacilityFilter> AllgeriesTags { get; set; }
    }
}

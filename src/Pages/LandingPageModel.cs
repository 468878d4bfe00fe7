using IxdaLix.Constants;
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using Prism.Navigation;

namespace IxdaLix.Pages
{
    public class LandingPageModel : BaseContentPageModel
    {
        /// <summary>
        /// The tabbed root with the airport, my travels and the profile, each in a navigation page.
        /// </summary>
        public static readonly string TabbedRootUri = $"/{nameof(TabbedRootPage)}"
            + $"?createTab={nameof(BaseNavigationPage)}|{nameof(OnAirportPage)}"
            + $"&createTab={nameof(BaseNavigationPage)}|{nameof(TravelsPage)}"
            + $"&createTab={nameof(BaseNavigationPage)}|{nameof(ProfileTabPage)}";

        public LandingPageModel(INavigationService navigationService, IOptimizelyService optimizelyService)
            : base(navigationService, optimizelyService)
        {
        }

        public override async Task InitializeAsync(INavigationParameters parameters) => await NavigateToAsync(TabbedRootUri);
    }
}
